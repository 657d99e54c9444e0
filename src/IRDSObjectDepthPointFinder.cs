using UnityEngine;

/// <summary>
/// Marks the "Depth" child that IRDSPlaceCars puts ahead of each car for the camera.
/// </summary>
public class IRDSObjectDepthPointFinder : MonoBehaviour
{
}
