using UnityEngine;

public class PatrolState : BaseState
{
    public override void Enter()
    {
        navigation.SetUp(enemy);
    }

    public override void Perform()
    {
        navigation.Perform();

        // Once the enemy reaches the spot where it heard the player, the criteria is told once.
        if (heardPlayer && enemy.Agent.remainingDistance < enemy.Agent.stoppingDistance)
        {
            navigation.AtHeardPlayerLocation();
            heardPlayer = false;
        }

        BaseState newState = navigation.AdvanceState();
        if (newState != null)
        {
            stateMachine.ChangeState(newState);
        }
    }

    public override void Exit()
    {
        navigation.Teardown();
        // Stalking criteria stop the agent while they watch.
        enemy.Agent.isStopped = false;
    }
}
