using UnityEngine;

/// <summary>
/// Marks a child of the car where IRDSCarVisuals places a backfire emitter.
/// </summary>
public class IRDSBackFireFinder : MonoBehaviour
{
}
