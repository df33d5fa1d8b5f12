using UnityEngine;

public class SearchState : BaseState
{
    public override void Enter()
    {
        // An enemy without a search criteria goes straight back to patrolling.
        if (navigation == null)
        {
            stateMachine.ChangeState(new PatrolState());
            return;
        }
        navigation.SetUp(enemy);
    }

    public override void Perform()
    {
        navigation.Perform();

        BaseState newState = navigation.AdvanceState();
        if (newState != null)
        {
            stateMachine.ChangeState(newState);
        }
    }

    public override void Exit()
    {
        if (navigation != null)
        {
            navigation.Teardown();
        }
    }
}
