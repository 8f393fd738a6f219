/*
 * Serializable pairing of a path id with its waypoint set.
 */
using UnityEngine;

[System.Serializable]
public class PathWaveData{
	public int pathID;
	public WaypointsManager PathWaypoints;
}
