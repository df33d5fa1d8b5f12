/*
 * Chase behaviour for the attack state. Each frame the player is visible, it refreshes the last
 * known position and sprints toward it. Once that point is reached with the player out of sight,
 * it hands over to a search state.
 */
using UnityEngine;

public class AttackBase : BaseCriteria
{
    public override void SetUp(Enemy e)
    {
        enemy = e;
        // Sprints while attacking; Teardown walks again.
        enemy.Agent.speed = enemy.sprintSpeed;
        enemy.animator.SetBool("isRunning", true);
    }

    public override void Perform()
    {
        base.Perform();

        if (enemy.CanSeePlayer())
        {
            enemy.LastKnownPos = enemy.Player.transform.position;
            enemy.Agent.SetDestination(enemy.LastKnownPos);
        }
    }

    public override BaseState AdvanceState()
    {
        // A remainingDistance below stoppingDistance means the agent has arrived at the last known
        // position. Only then, and with no sight of the player, does it stop chasing.
        if (enemy.Agent.remainingDistance < enemy.Agent.stoppingDistance && !enemy.CanSeePlayer())
        {
            enemy.animator.SetBool("isRunning", false);
            return new SearchState();
        }

        return null;
    }

    public override void Teardown()
    {
        enemy.Agent.speed = enemy.walkSpeed;
        enemy.animator.SetBool("isRunning", false);
    }
}
