/*
 * Attack behaviour that sprints at the player's live position every frame, whether or not the
 * enemy can see them, and never asks to leave the attack state.
 */
using UnityEngine;

public class AttackOmniscient : BaseCriteria
{
    private Transform playerLocation;

    public override void SetUp(Enemy e)
    {
        enemy = e;
        enemy.Agent.speed = enemy.sprintSpeed;
        enemy.animator.SetBool("isRunning", true);
        // Stores the player's Transform rather than a position, so each Perform reads where the
        // player is now.
        playerLocation = enemy.Player.transform;
    }

    public override void Perform()
    {
        base.Perform();
        enemy.Agent.SetDestination(playerLocation.position);
    }

    public override BaseState AdvanceState()
    {
        return null;
    }

    public override void Teardown()
    {
        enemy.Agent.speed = enemy.walkSpeed;
        enemy.animator.SetBool("isRunning", false);
    }
}
