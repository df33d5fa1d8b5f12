using UnityEngine;

public class PlayerLook : MonoBehaviour
{
    public Camera cam;
}
