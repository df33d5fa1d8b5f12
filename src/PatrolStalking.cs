using UnityEngine;

/// <summary>
/// Stops and watches the player it sees, flees when the player looks at it, and attacks once the time
/// it has watched reaches attackCooldown.
/// </summary>
public class PatrolStalking : BaseCriteria
{
    private readonly float fleeCooldown = Random.Range(5.0f, 10.0f);
    /// <summary>
    /// Not readonly because each flight redraws it.
    /// </summary>
    private float attackCooldown = Random.Range(2.0f, 10.0f);

    protected float targetRadius = 10.0f;
    protected float pathCalcDelay = 0.0f;
    protected Transform currentTarget;
    protected int timeInSamePosition = 0;

    protected float fleeTimer = 0.0f;
    protected bool stalking = false;
    private bool fleeing = false;
    private float attackTimer = 0.0f;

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
        fleeTimer += Time.deltaTime;

        if (enemy.CanSeePlayer() && !fleeing)
        {
            Stalk();
        }
        else if (stalking)
        {
            // Lost sight of the player: walk once to where it was last seen.
            stalking = false;
            enemy.Agent.isStopped = false;
            enemy.Agent.SetDestination(enemy.LastKnownPos);
            enemy.animator.SetTrigger("StartWalking");
            enemy.animator.SetBool("isWalking", true);
        }
        else if (fleeing)
        {
            if (fleeTimer > fleeCooldown)
            {
                enemy.Agent.speed = enemy.walkSpeed;
                enemy.Agent.SetDestination(enemy.LastKnownPos + Random.insideUnitSphere * 10.0f);
                timeInSamePosition = 0;
                fleeing = false;
            }
            else
            {
                WhileFleeing();
            }
        }
        else if (pathCalcDelay > 1.0f)
        {
            pathCalcDelay = 0.0f;

            if (Vector3.Distance(currentTarget.position, enemy.Player.transform.position) < targetRadius)
            {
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
            }
            else
            {
                currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
                timeInSamePosition = 0;
            }
        }
    }

    /// <summary>
    /// Stands still watching the player, and flees when the player looks at it.
    /// </summary>
    public virtual void Stalk()
    {
        stalking = true;
        enemy.Agent.isStopped = true;
        enemy.animator.SetBool("isWalking", false);
        enemy.Agent.ResetPath();

        // Accumulates time seen; a flight resets it.
        attackTimer += Time.deltaTime;

        enemy.LastKnownPos = enemy.Player.transform.position;

        if (enemy.SeenByPlayer())
        {
            StartFleeing();
        }
    }

    public virtual void StartFleeing()
    {
        attackTimer = 0.0f;
        // Draws from 2 to the current cooldown, so each flight can shorten the wait, never
        // lengthen it.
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
    }

    /// <summary>
    /// Runs every frame of a flight until fleeCooldown ends it: keeps the node nearest the player.
    /// </summary>
    public virtual void WhileFleeing()
    {
        currentTarget = enemy.path.FindClosestNode(enemy.Player.transform);
    }

    public override BaseState AdvanceState()
    {
        // Attacks once time seen reaches the current cooldown.
        if (attackTimer >= attackCooldown)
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
        // Ignores noise while it sees the player or flees.
        if (!enemy.CanSeePlayer() && !fleeing)
        {
            base.HeardPlayer();
        }
    }
}
