/*
 * One road slice: a camera anchor plus entry and exit waypoints.
 */
using UnityEngine;

public class stageSlice : MonoBehaviour {

	public Transform camPos;
	public Transform waypoint_in;
	public Transform waypoint_out;
	public int positionInRoad;
}
