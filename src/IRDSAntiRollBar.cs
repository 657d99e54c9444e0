using UnityEngine;

/// <summary>
/// An anti-roll bar of a car; a car may hold several.
/// </summary>
public class IRDSAntiRollBar : MonoBehaviour
{
}
