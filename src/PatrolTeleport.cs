using UnityEngine;

/// <summary>
/// Walks the waypoints like PatrolBase, and teleports near the player whenever it is farther than
/// tooFarFromPlayerDistance from them.
/// </summary>
public class PatrolTeleport : PatrolBase
{
    public override void Perform()
    {
        base.Perform();

        if (enemy.DistanceFromPlayer > tooFarFromPlayerDistance)
        {
            TooFarFromPlayer();
        }
    }
}
