/*
 * Patrol behaviour that closes in on the player over time. Once a second it checks whether its
 * target waypoint is near the player. If so, it lingers for aggression ticks, then heads to a
 * random point around the player whose spread, sensitivity, shrinks each time. After 10 times
 * aggression seconds near the player, it walks straight at them. Otherwise it re-picks the
 * waypoint nearest the player. Seeing the player switches to attack.
 */
using UnityEngine;

public class PatrolAdvanced : BaseCriteria
{
    /// <summary>
    /// The number of one-second ticks to linger. Each lunge lowers it by 0 or 1, so the waits get
    /// shorter.
    /// </summary>
    protected int aggression = 10;
    /// <summary>
    /// Radius of the random destinations. Each lunge lowers it by a random amount from 0 to 2.
    /// </summary>
    protected float sensitivity = 10.0f;

    protected float targetRadius = 10.0f;
    protected float pathCalcDelay = 0.0f;
    protected Transform currentTarget;
    protected int timeInSamePosition = 0;

    /// <summary>
    /// Seconds spent near the player since the last waypoint re-pick or direct chase.
    /// </summary>
    protected float searchTimer = 0.0f;

    public override void SetUp(Enemy e)
    {
        enemy = e;
        currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
        enemy.Agent.SetDestination(currentTarget.position);
        enemy.animator.SetTrigger("StartWalking");
        enemy.animator.SetBool("isWalking", true);
        enemy.Agent.speed = enemy.walkSpeed;
    }

    public override void Perform()
    {
        base.Perform();
        pathCalcDelay += Time.deltaTime;
        searchTimer += Time.deltaTime;

        if (pathCalcDelay > 1.0f)
        {
            pathCalcDelay = 0.0f;

            // When no waypoint is within 10 units of the player, FindClosestNode returns the
            // player's own transform, which passes this check at distance 0.
            if(Vector3.Distance(currentTarget.position, enemy.Player.transform.position) < targetRadius) {
                if (timeInSamePosition < aggression)
                {
                    timeInSamePosition++;
                }
                else 
                {
                    // Example: aggression 10 and sensitivity 10 may become 9 and 8.7. The next
                    // lunge then comes after 9 ticks and lands within 8.7 units of the player.
                    aggression -= Random.Range(0, 2);
                    sensitivity -= Random.Range(0.0f, 2.0f);
                    timeInSamePosition = 0;
                    enemy.Agent.SetDestination(enemy.Player.transform.position + Random.insideUnitSphere * sensitivity);
                    enemy.animator.SetTrigger("StartWalking");
                    enemy.animator.SetBool("isWalking", true);
                }

                // With aggression 10 this fires after more than 100 seconds. A lunge set earlier
                // in the same tick is replaced by a direct path to the player.
                if (searchTimer > 10 * aggression)
                {
                    enemy.Agent.SetDestination(enemy.Player.transform.position);
                    searchTimer = 0.0f;
                }
                else if (enemy.Agent.remainingDistance < enemy.Agent.stoppingDistance)
                {
                    // Once the current destination is reached, the enemy wanders to a random point
                    // within sensitivity units of itself.
                    enemy.Agent.SetDestination(enemy.transform.position + Random.insideUnitSphere * sensitivity);
                    enemy.animator.SetTrigger("StartWalking");
                    enemy.animator.SetBool("isWalking", true);
                }
            } 
            else 
            {
                currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
                timeInSamePosition = 0;
                searchTimer = 0.0f;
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
