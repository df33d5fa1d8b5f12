/*
 * Simplest patrol. It walks the waypoint list in order, loops back to the start and pauses two
 * seconds at each stop. It moves to the attack state when it sees the player.
 */
using UnityEngine;

public class PatrolBase : BaseCriteria
{
    private float waitTimer = 0.0f;
    /// <summary>
    /// Incremented before use, so the first waypoint chosen is index 1. With three waypoints the
    /// order is 1, 2, 0, 1 and so on.
    /// </summary>
    private int waypointIndex;

    public override void SetUp(Enemy e)
    {
        enemy = e;
    }

    public override void Perform()
    {
        base.Perform();

        if (enemy.Agent.remainingDistance < 0.2f)
        {
            waitTimer += Time.deltaTime;
            enemy.animator.SetBool("isWalking", false);
            if (waitTimer > 2.0f)
            {
                waypointIndex++;
                // Wraps the index back to 0 past the end. This needs at least one waypoint.
                waypointIndex %= enemy.path.waypoints.Count;
                enemy.Agent.SetDestination(enemy.path.waypoints[waypointIndex].position);
                waitTimer = 0.0f;
                enemy.animator.SetTrigger("StartWalking");
                enemy.animator.SetBool("isWalking", true);
            }
        }
    }

    public override BaseState AdvanceState()
    {
        if (enemy.CanSeePlayer())
        {
            return new AttackState();
        }

        return null;
    }

    public override void Teardown()
    {
    }
}
