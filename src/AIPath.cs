/*
 * Holds a list of waypoint transforms and finds the one nearest a given target. The patrol
 * behaviours call FindClosestNode to choose which point to head for.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPath : MonoBehaviour
{
    public List<Transform> waypoints = new List<Transform>();
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public Transform FindClosestNode(Transform target)
    {
        // The list must have at least one waypoint, because indexing an empty list throws.
        Transform node = waypoints[0];
        float currentDist = 9999.0f;

        foreach (Transform waypoint in waypoints)
        {
            if (Vector3.Distance(target.position, waypoint.position) < currentDist)
            {
                currentDist = Vector3.Distance(target.position, waypoint.position);
                node = waypoint;
            }
        }

        // If even the nearest waypoint is more than 10 units away, the target itself is returned.
        // For example, a nearest waypoint at 12 units gives back the target.
        if (currentDist > 10.0f)
        {
            node = target;
        }


        return node;
    }
}
