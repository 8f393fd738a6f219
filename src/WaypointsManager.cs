using System.Collections.Generic;
using UnityEngine;

public class WaypointsManager : MonoBehaviour
{
    public bool invertPath;
    public bool showDebugPath;

    List<Transform> waypoints = new List<Transform>();
    public Color lineColor = Color.red;

    void Awake()
    {
        // Names each transform with a number
        int nameID = 0;
        // Children are read in hierarchy order and named 0, 1, 2, and so on. The names keep their
        // original order even when the path is reversed.
        for (int i = 0, len = transform.GetChildCount(); i < len; i++)
        {
            Transform theTransform = transform.GetChild(i);
            theTransform.gameObject.name = nameID.ToString(); // Names the transform
            waypoints.Add(theTransform); // Adds each transform to the list. This is useful later on to invert the path.
            
            nameID++;
        }

        if (invertPath)
        {
            // If True from the game view, this Invert Path Code fully reverses the waypoint transformations.
            waypoints.Reverse();
        }
		
		
    }

	

    public Transform GetNextWaypointByID(int indexPosition)
    {    
        // No bounds check. The index must be in 0 to ReturnPathLength()-1.
        return waypoints[indexPosition];
    }

    public int ReturnPathLength()
    {
        return waypoints.Count;
    }

    /// <summary>
    /// Reverses the current order each call, so calling it twice restores the original direction,
    /// while invertPath stays true.
    /// </summary>
    public void ReversePath()
    {
        invertPath = true;
        waypoints.Reverse();
    }
}
