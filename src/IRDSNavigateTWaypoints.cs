using UnityEngine;

/// <summary>
/// Lets a car follow the track waypoints; IRDSPlaceCars enables it on every spawned car.
/// </summary>
public class IRDSNavigateTWaypoints : MonoBehaviour
{
}
