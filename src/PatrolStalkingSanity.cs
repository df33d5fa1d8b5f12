using UnityEngine;

/// <summary>
/// Stalks like PatrolStalking, draining the player's sanity while it watches, and attacks once
/// sanity is below a random threshold.
/// </summary>
public class PatrolStalkingSanity : PatrolStalking
{
    private readonly float sanityThreshold = Random.Range(0.0f, 100.0f);
    private readonly float sanityDamage = Random.Range(0.1f, 0.5f);

    private PlayerMotor playerMotor;

    public override void SetUp(Enemy e)
    {
        base.SetUp(e);
        playerMotor = enemy.Player.GetComponent<PlayerMotor>();
    }

    public override void Stalk()
    {
        // Drains every frame the player is seen.
        playerMotor.sanity -= sanityDamage;
        base.Stalk();
    }

    public override BaseState AdvanceState()
    {
        if (playerMotor.sanity < sanityThreshold)
        {
            return new AttackState();
        }

        return null;
    }

    public override void CollideWithPlayer()
    {
        // Contact drains ten times the per-frame amount instead of dealing damage.
        playerMotor.sanity -= sanityDamage * 10.0f;
    }
}
