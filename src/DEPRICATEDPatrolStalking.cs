/*
 * Patrol behaviour that roams the waypoints near the player and freezes to watch when it sees
 * them. Watching time builds up in attackTimer. If the player looks back, the timer resets, the
 * next attack cooldown is shortened and the enemy sprints away, returning to patrol after the flee
 * cooldown. AdvanceState switches to attack once the watching time reaches the cooldown.
 */
using UnityEngine;

public class DEPRICATEDPatrolStalking : BaseCriteria
{
    private readonly float fleeCooldown = Random.Range(5.0f, 10.0f);
    /// <summary>
    /// Not readonly: each time the enemy is spotted, the cooldown is redrawn between 2 and its
    /// current value, so it can only shrink. For example, 8 may become 5, and after that it stays
    /// at most 5.
    /// </summary>
    private float attackCooldown = Random.Range(2.0f, 10.0f);

    protected float targetRadius = 10.0f;
    protected float pathCalcDelay = 0.0f;
    protected Transform currentTarget;
    protected int timeInSamePosition = 0;

    private float fleeTimer = 0.0f;
    private bool fleeing = false;
    private float attackTimer = 0.0f;
    private bool stalking = false;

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
        pathCalcDelay += Time.deltaTime;
        fleeTimer += Time.deltaTime;

        if (enemy.CanSeePlayer() && !fleeing)
        {
            stalking = true;
            enemy.Agent.isStopped = true;
            enemy.animator.SetBool("isWalking", false);
            enemy.Agent.ResetPath();

            // Builds up only on frames where the enemy sees the player and is not fleeing. Losing
            // sight does not clear it.
            attackTimer += Time.deltaTime;
            
            enemy.LastKnownPos = enemy.Player.transform.position;

            if (enemy.SeenByPlayer() && !fleeing)
            {
                attackTimer = 0.0f;
                attackCooldown = Random.Range(2.0f, attackCooldown);
                fleeTimer = 0.0f;
                fleeing = true;
                stalking = false;
                enemy.Agent.isStopped = false;
                enemy.Agent.speed = enemy.sprintSpeed;
                enemy.Agent.SetDestination(
                    enemy.transform.position
                    + (enemy.transform.position - enemy.Player.transform.position) * 2
                    + Random.onUnitSphere * 2
                    );
                enemy.animator.SetTrigger("StartWalking");
                enemy.animator.SetBool("isWalking", true);
                return;
            }
        }
        else
        {
            // The player was just lost after watching, so the enemy walks to where they were last
            // seen.
            if (stalking && !enemy.CanSeePlayer())
            {
                stalking = false;
                enemy.Agent.isStopped = false;
                enemy.Agent.SetDestination(enemy.LastKnownPos);
                enemy.animator.SetTrigger("StartWalking");
                enemy.animator.SetBool("isWalking", true);
                return;
            }

            // Flee recovery sits inside this branch. It is checked only when pathCalcDelay exceeds
            // 1 s and the target waypoint is within targetRadius of the player. A fleeing enemy
            // also lands here even when it can see the player, because the first branch requires
            // not fleeing.
            if (pathCalcDelay > 1.0f && Vector3.Distance(currentTarget.position, enemy.Player.transform.position) < targetRadius)
            {
                if(fleeing)
                {
                    // The cooldown is measured from the moment fleeing began. After it, the enemy
                    // walks to a random point within 10 units of the last known position.
                    if(fleeTimer > fleeCooldown)
                    {
                        enemy.Agent.speed = enemy.walkSpeed;
                        enemy.Agent.SetDestination(enemy.LastKnownPos + Random.insideUnitSphere * 10.0f);
                        timeInSamePosition = 0;
                        fleeing = false;
                    }
                }
                else if(timeInSamePosition < 5)
                {
                    timeInSamePosition++;
                }
                else if (timeInSamePosition == 5)
                {
                    timeInSamePosition = 0;
                    enemy.Agent.SetDestination(enemy.Player.transform.position + Random.insideUnitSphere * 10.0f);
                    enemy.animator.SetTrigger("StartWalking");
                    enemy.animator.SetBool("isWalking", true);
                }
                else if(enemy.Agent.remainingDistance < enemy.Agent.stoppingDistance)
                {
                    enemy.Agent.SetDestination(enemy.transform.position + Random.insideUnitSphere * 10.0f);
                    enemy.animator.SetTrigger("StartWalking");
                    enemy.animator.SetBool("isWalking", true);
                }
                pathCalcDelay = 0.0f;
            }
            else if (pathCalcDelay > 1.0f)
            {
                // FindClosestNode returns the player's own transform when no waypoint is within 10
                // units, and that transform then passes the near-player check.
                currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
                timeInSamePosition = 0;
            }
        }
    }

    public override BaseState AdvanceState()
    {
        // attackTimer is reset only when the player spots the enemy, so it is the total watching
        // time since the last time it was seen.
        if(attackTimer >= attackCooldown)
        {
            return new AttackState();
        }

        return null;
    }

    public override void Teardown()
    {
    }

    public override void HeardPlayer()
    {
        // Hearing the player redirects the enemy only when it cannot see them and is not fleeing.
        if (!enemy.CanSeePlayer() && !fleeing)
        {
            base.HeardPlayer();
        }
    }
}
