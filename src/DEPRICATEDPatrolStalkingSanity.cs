/*
 * Patrol behaviour that roams near the player by waypoint, stops to watch when it sees them and
 * drains the player's sanity on every watching frame. Being seen makes it sprint away. It returns
 * to patrol after the flee cooldown, though that check runs only while its target waypoint is near
 * the player. Sanity dropping below a random threshold sends it to the attack state.
 */
using UnityEngine;

public class DEPRICATEDPatrolStalkingSanity : BaseCriteria
{
    /// <summary>
    /// Each instance draws its own random values when the object is created.
    /// </summary>
    private readonly float fleeCooldown = Random.Range(5.0f, 10.0f);
    /// <summary>
    /// The threshold lies between 0 and 100, and sanity must fall beneath it to start an attack.
    /// </summary>
    private readonly float sanityThreshold = Random.Range(0.0f, 100.0f);
    private readonly float sanityDamage = Random.Range(0.1f, 0.5f);

    protected float targetRadius = 10.0f;
    protected float pathCalcDelay = 0.0f;
    protected Transform currentTarget;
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
            // The drain is applied per frame, so the loss depends on frame rate. At 0.3 per frame
            // and 60 frames a second, sanity falls by 18 each second.
            playerMotor.sanity -= sanityDamage;

            enemy.LastKnownPos = enemy.Player.transform.position;

            // Being looked at while watching starts a flee at sprint speed.
            if (enemy.SeenByPlayer() && !fleeing)
            {
                fleeTimer = 0.0f;
                fleeing = true;
                stalking = false;
                enemy.Agent.isStopped = false;
                enemy.Agent.speed = enemy.sprintSpeed;
                // The flee target is twice the current separation beyond the enemy, on the side
                // away from the player, plus a random offset of length 2.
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
            // Losing sight after watching sends the enemy to the last known position.
            if (stalking && !enemy.CanSeePlayer())
            {
                stalking = false;
                enemy.Agent.isStopped = false;
                enemy.Agent.SetDestination(enemy.LastKnownPos);
                enemy.animator.SetTrigger("StartWalking");
                enemy.animator.SetBool("isWalking", true);
                return;
            }

            // Flee recovery and lingering both require pathCalcDelay above 1 s and the target
            // waypoint within targetRadius of the player.
            if (pathCalcDelay > 1.0f && Vector3.Distance(currentTarget.position, enemy.Player.transform.position) < targetRadius)
            {
                if (fleeing)
                {
                    if (fleeTimer > fleeCooldown)
                    {
                        enemy.Agent.speed = enemy.walkSpeed;
                        enemy.Agent.SetDestination(enemy.LastKnownPos + Random.insideUnitSphere * 10.0f);
                        timeInSamePosition = 0;
                        fleeing = false;
                    }
                }
                else if (timeInSamePosition < 5)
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
                // Re-picking clears the linger count. pathCalcDelay is not reset here, so this
                // check repeats every frame until the target is near the player.
                currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
                timeInSamePosition = 0;
            }
        }
    }

    public override BaseState AdvanceState()
    {
        // Compares the player's live sanity with this instance's threshold every frame.
        if (playerMotor.sanity < sanityThreshold)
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

    public override void CollideWithPlayer()
    {
        // Touching the player drains ten times the per-frame amount, replacing the base
        // damage-and-freeze reaction.
        playerMotor.sanity -= sanityDamage * 10.0f;
    }
}
