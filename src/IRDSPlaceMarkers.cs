using UnityEngine;

/// <summary>
/// Scene object that holds the race placement markers.
/// </summary>
public class IRDSPlaceMarkers : MonoBehaviour
{
}
