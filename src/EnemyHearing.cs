/*
 * Trigger zone that tells every collider tagged Enemy staying inside it that it heard the player,
 * on each physics step.
 */
using UnityEngine;

public class EnemyHearing : MonoBehaviour
{
    private void OnTriggerStay(Collider collider)
    {
        if (collider.CompareTag("Enemy"))
        {
            collider.GetComponent<Enemy>().HeardPlayer();
        }
    }
}
