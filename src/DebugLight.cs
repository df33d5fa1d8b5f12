/*
 * Switches its own game object off as soon as the scene starts, so it is inactive during play.
 */
using UnityEngine;

public class DebugLight : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }
}
