using UnityEngine;

/// <summary>
/// Walks to the last known position, then looks around it, moving to a random point within 10
/// units every 3 s; attacks on sight and patrols again after 10 s of searching.
/// </summary>
public class SearchBase : BaseCriteria
{
    private bool searching = false;
    private float searchTimer = 0.0f;
    private float lookTimer = 0.0f;

    public override void SetUp(Enemy e)
    {
        enemy = e;
        searching = false;
        searchTimer = 0.0f;
        lookTimer = 0.0f;
        enemy.Agent.speed = enemy.walkSpeed;
        enemy.Agent.SetDestination(enemy.LastKnownPos);
        enemy.animator.SetTrigger("StartWalking");
        enemy.animator.SetBool("isWalking", true);
    }

    public override void Perform()
    {
        base.Perform();

        if (!searching)
        {
            searching = enemy.Agent.remainingDistance < enemy.Agent.stoppingDistance;
            return;
        }

        searchTimer += Time.deltaTime;
        lookTimer += Time.deltaTime;
        if (lookTimer > 3.0f)
        {
            lookTimer = 0.0f;
            enemy.Agent.SetDestination(enemy.LastKnownPos + Random.insideUnitSphere * 10.0f);
        }
    }

    public override BaseState AdvanceState()
    {
        if (enemy.CanSeePlayer())
        {
            return new AttackState();
        }
        if (searchTimer > 10.0f)
        {
            return new PatrolState();
        }

        return null;
    }

    public override void Teardown()
    {
        enemy.animator.SetBool("isWalking", false);
    }
}
