/*
 * Variant of the sanity-stalking patrol that keeps the mesh hidden. The enemy shows only while
 * watching unobserved and hides again shortly after fleeing begins.
 */
using UnityEngine;

public class PatrolInvisible : PatrolStalkingSanity
{

    public override void SetUp(Enemy e)
    {
        base.SetUp(e);
        enemy.mesh.enabled = false;
        // Make invisible
    }

    public override void Stalk()
    {
        // fleeTimer restarts on the first watching frame, so the mesh appears 0.25 s into a
        // sighting while the player is not looking.
        if (!stalking)
        {
            fleeTimer = 0.0f;
        }


        if (!enemy.SeenByPlayer() && fleeTimer > 0.25f)
        {
            enemy.mesh.enabled = true;
        }

        base.Stalk();
    }

    public override void StartFleeing()
    {
        // Fleeing is skipped while the enemy is hidden, so it must appear first.
        if(enemy.mesh.enabled)
        {
            base.StartFleeing();
        }
    }

    public override void WhileFleeing()
    {
        if (fleeTimer > 0.5f)
        {
            enemy.mesh.enabled = false;
        }
    }


    public override void Teardown()
    {
        // Make visible
        enemy.mesh.enabled = true;
    }
}
