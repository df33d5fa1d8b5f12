/*
 * Patrol behaviour in which the enemy stays hidden while roaming near the player along the
 * waypoints. When it sees the player it stops, drains the player's sanity every frame and, if it
 * is not being watched, becomes visible after a quarter second. Once the player sees it, it
 * sprints away, hides again after half a second, and heads back near the last known position when
 * the flee cooldown ends. Sanity falling below a random threshold moves it to the attack state.
 */
using UnityEngine;

public class DEPRICATEDPatrolInvisible : BaseCriteria
{
    /// <summary>
    /// These initialisers run when the object is constructed, so each instance draws its own
    /// cooldown, threshold and drain from these ranges.
    /// </summary>
    private readonly float fleeCooldown = Random.Range(5.0f, 10.0f);
    private readonly float sanityThreshold = Random.Range(100.0f, 200.0f);
    private readonly float sanityDamage = Random.Range(0.1f, 0.5f);

    protected float targetRadius = 10.0f;
    protected float pathCalcDelay = 0.0f;
    protected Transform currentTarget;
    /// <summary>
    /// Counts one-second ticks spent while the current target waypoint is near the player.
    /// </summary>
    protected int timeInSamePosition = 0;

    private float fleeTimer = 0.0f;
    private bool fleeing = false;
    private bool stalking = false;
    private PlayerMotor playerMotor;

    public override void SetUp(Enemy e)
    {
        enemy = e;
        currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
        enemy.Agent.SetDestination(currentTarget.position);
        enemy.animator.SetTrigger("StartWalking");
        enemy.animator.SetBool("isWalking", true);
        enemy.Agent.speed = enemy.walkSpeed;
        playerMotor = enemy.Player.GetComponent<PlayerMotor>();
        enemy.mesh.enabled = false;
        // Make invisible
    }

    public override void Perform()
    {
        pathCalcDelay += Time.deltaTime;
        fleeTimer += Time.deltaTime;

        if (enemy.CanSeePlayer() && !fleeing)
        {
            // fleeTimer doubles as the time spent watching the player. It restarts on the first
            // frame of a sighting.
            if (!stalking)
            {
                fleeTimer = 0.0f;
            }
            stalking = true;
            enemy.Agent.isStopped = true;
            enemy.animator.SetBool("isWalking", false);
            enemy.Agent.ResetPath();
            playerMotor.sanity -= sanityDamage;

            enemy.LastKnownPos = enemy.Player.transform.position;

            // The enemy appears only after 0.25 s of watching, and only while the player is not
            // looking at it.
            if (!enemy.SeenByPlayer() && fleeTimer > 0.25f)
            {
                enemy.mesh.enabled = true;
            }

            // Fleeing requires the mesh to be showing, so being looked at while still hidden does
            // not start a flee.
            if (enemy.SeenByPlayer() && !fleeing && enemy.mesh.enabled)
            {
                fleeTimer = 0.0f;
                fleeing = true;
                stalking = false;
                enemy.Agent.isStopped = false;
                enemy.Agent.speed = enemy.sprintSpeed;
                // Flees along the line from the player through the enemy, to twice the current
                // separation beyond the enemy, plus a random offset of length 2. For example, an
                // enemy 5 units east of the player heads for a point about 15 units east of the
                // player.
                enemy.Agent.SetDestination(
                    enemy.transform.position
                    + (enemy.transform.position - enemy.Player.transform.position) * 2
                    + Random.onUnitSphere * 2
                    );
                enemy.animator.SetTrigger("StartWalking");
                enemy.animator.SetBool("isWalking", true);
            }
        }
        else if(stalking && !enemy.CanSeePlayer())
        {
            stalking = false;
            enemy.Agent.isStopped = false;
            enemy.Agent.SetDestination(enemy.LastKnownPos);
            enemy.animator.SetTrigger("StartWalking");
            enemy.animator.SetBool("isWalking", true);
        }

        if (fleeing)
        {
            // fleeTimer has counted since the flee began. Past the cooldown, the enemy walks to
            // within 10 units of the last known position and returns to patrolling.
            if(fleeTimer > fleeCooldown)
            {
                enemy.Agent.speed = enemy.walkSpeed;
                enemy.Agent.SetDestination(enemy.LastKnownPos + Random.insideUnitSphere * 10.0f);
                timeInSamePosition = 0;
                fleeing = false;
            }
            else if(fleeTimer > 0.5f)
            {
                enemy.mesh.enabled = false;
            }
        }
        else
        {
            // Both patrol branches wait for pathCalcDelay to pass 1 s, but only this one resets
            // it. If no waypoint lies within 10 units of the player, FindClosestNode returns the
            // player's own transform, so the distance here is 0 and this branch runs.
            if (pathCalcDelay > 1.0f && Vector3.Distance(currentTarget.position, enemy.Player.transform.position) < targetRadius)
            {
                // Lingers for 5 ticks. On the next tick it moves to a random point within 10 units
                // of the player and restarts the count.
                if (timeInSamePosition < 5)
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
                else if (enemy.Agent.remainingDistance < enemy.Agent.stoppingDistance)
                {
                    enemy.Agent.SetDestination(enemy.transform.position + Random.insideUnitSphere * 10.0f);
                    enemy.animator.SetTrigger("StartWalking");
                    enemy.animator.SetBool("isWalking", true);
                }
                pathCalcDelay = 0.0f;
            }
            else if (pathCalcDelay > 1.0f)
            {
                // The target waypoint is no longer near the player, so it re-picks the one nearest
                // them and clears the linger count.
                currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
                timeInSamePosition = 0;
            }
        }
    }

    public override BaseState AdvanceState()
    {
        // Compares the player's live sanity with this instance's threshold, which is between 100
        // and 200, every frame.
        if(playerMotor.sanity < sanityThreshold)
        {
            return new AttackState();
        }

        return null;
    }

    public override void Teardown()
    {
        // Make visible
        enemy.mesh.enabled = true;
    }

    public override void HeardPlayer()
    {
        // Hearing the player redirects the enemy only when it cannot already see them and is not
        // fleeing.
        if (!enemy.CanSeePlayer() && !fleeing)
        {
            base.HeardPlayer();
        }
    }
    public override void CollideWithPlayer()
    {
        // Touching the player drains ten times the per-frame amount, replacing the base
        // damage-and-freeze reaction.
        playerMotor.sanity -= sanityDamage * 10.0f;
    }
}
