using UnityEngine;

/// <summary>
/// Walks the waypoints like PatrolBase, but attacks only when it sees the player while the player is
/// not looking at it.
/// </summary>
public class PatrolShy : PatrolBase
{
    public override BaseState AdvanceState()
    {
        if (enemy.CanSeePlayer() && !enemy.SeenByPlayer())
        {
            return new AttackState();
        }

        return null;
    }
}
