/*
 * Base for the behaviours a state runs. A state calls SetUp once with its Enemy, then Perform and
 * AdvanceState each frame, and Teardown on exit. The base Perform times footstep sounds from
 * whether the agent is moving and whether it is running. Reactions to hearing, touching or being
 * far from the player are virtual, so each behaviour can override them.
 */
using UnityEngine;

public abstract class BaseCriteria
{
    /// <summary>
    /// Assigned by SetUp and read by every other member, so SetUp must run first.
    /// </summary>
    protected Enemy enemy;

    public float tooFarFromPlayerDistance = 75.0f;
    public float teleportToPlayerDistance = 35.0f;
    /// <summary>
    /// Seconds counted toward the next footstep. PlayEnemyStep resets it, and so does any frame in
    /// which the agent is stopped.
    /// </summary>
    public float stepTimer = 0.0f;

    public abstract void SetUp(Enemy e);
    public virtual void Perform() 
    {
        if (!enemy.Agent.isStopped)
        {
            stepTimer += Time.deltaTime;
            // Running adds the frame time twice, so the 0.87 s threshold is reached in about 0.435
            // s, giving quicker steps.
            if (enemy.animator.GetBool("isRunning"))
            {
                stepTimer += Time.deltaTime;
            }

            if(stepTimer > 0.87f)
            {
                // Running steps play at 0.75 volume and walking steps at 0.4. Enemy.Step then
                // scales both by its volume field.
                if (enemy.animator.GetBool("isRunning"))
                {
                    PlayEnemyStep(0.75f);
                }
                else
                {
                    PlayEnemyStep(0.4f);
                }
            }
        }
        else
        {
            stepTimer = 0.0f;
        }


    }
    public abstract BaseState AdvanceState();
    public abstract void Teardown();

    public virtual void HeardPlayer() 
    { 
        enemy.Agent.SetDestination(enemy.Player.transform.position);
        enemy.Agent.speed = enemy.sprintSpeed;
        enemy.animator.SetBool("isRunning", true);
    }

    public virtual void AtHeardPlayerLocation() 
    { 
        enemy.Agent.speed = enemy.walkSpeed; 
    }

    public virtual void CollideWithPlayer() 
    {
        // Deals 100 damage from a point eyeHeight above the enemy. It then clears both movement
        // animations, zeroes the agent's velocity, stops the agent and turns the enemy to face the
        // player.
        enemy.Player.GetComponent<PlayerMotor>().Damage(100, enemy.gameObject.transform.position + Vector3.up * enemy.eyeHeight);
        enemy.animator.SetBool("isRunning", false);
        enemy.animator.SetBool("isWalking", false);
        enemy.Agent.velocity = Vector3.zero;
        enemy.Agent.isStopped = true;
        enemy.transform.LookAt(enemy.Player.transform.position);
    }

    /// <summary>
    /// Drops the enemy on a random circle 35 to 40 units around the player, raised by three units,
    /// then paths to the player.
    /// </summary>
    public virtual void TooFarFromPlayer()
    {
        float angle = Random.Range(0.0f, Mathf.PI * 2.0f);
        Vector3 newPosition = new Vector3(Mathf.Cos(angle), 0.0f, Mathf.Sin(angle));
        newPosition *=  Random.Range(teleportToPlayerDistance, teleportToPlayerDistance + 5.0f);
        enemy.transform.position = enemy.Player.transform.position + newPosition + Vector3.up * 3.0f;
        enemy.Agent.SetDestination(enemy.Player.transform.position);
    }

    protected virtual void PlayEnemyStep(float vol)
    {
        stepTimer = 0.0f;
        enemy.Step(enemy.footsteps[Random.Range(0, enemy.footsteps.Count)], vol);
    }
}
