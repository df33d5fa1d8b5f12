/*
 * Attack state that hands movement to its behaviour object each frame and switches to whatever
 * state that behaviour returns. It plays a sound when entered.
 */
using UnityEngine;

public class AttackState : BaseState
{
    public override void Enter()
    {
        navigation.SetUp(enemy);
        // Integer Random.Range excludes its upper bound, so this gives 0 to 9: a one-in-ten chance
        // of the attack sound, otherwise a random scream.
        if(Random.Range(0, 10) == 0)
        {
            enemy.Say(enemy.attackSound, 1.0f);
        }
        else
        {
            enemy.Say(enemy.screams[Random.Range(0, enemy.screams.Count)], 1.0f);
        }
    }

    public override void Perform()
    {
        navigation.Perform();

        BaseState newState = navigation.AdvanceState();
        if(newState != null)
        {
            stateMachine.ChangeState(newState);
        }
        heardPlayer = false;
    }

    public override void Exit()
    {
        navigation.Teardown();
    }
}
