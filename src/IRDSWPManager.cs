using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Track waypoints; with playTimeStaging the cars queue from the waypoint at stagingPointNumber on.
/// </summary>
public class IRDSWPManager : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform>();
	public bool playTimeStaging;
	public int stagingPointNumber;
}
