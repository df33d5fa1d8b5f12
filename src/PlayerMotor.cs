using UnityEngine;

public class PlayerMotor : MonoBehaviour
{
    public float health = 100.0f;
    public float sanity = 100.0f;

    public void Damage(int damage, Vector3 source)
    {
        health -= damage;
    }
}
