using UnityEngine;

/// <summary>
/// Walks the waypoints like PatrolBase, and attacks a player it sees or smells within smellDistance,
/// through walls and behind it.
/// </summary>
public class PatrolSmell : PatrolBase
{
    public float smellDistance = 5.0f;

    public override BaseState AdvanceState()
    {
        if (enemy.CanSeePlayer())
        {
            return new AttackState();
        }

        if (enemy.DistanceFromPlayer < smellDistance)
        {
            // AttackBase only steers while it sees the player, so point it at the smell.
            enemy.LastKnownPos = enemy.Player.transform.position;
            enemy.Agent.SetDestination(enemy.LastKnownPos);
            return new AttackState();
        }

        return null;
    }
}
