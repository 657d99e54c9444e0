using UnityEngine;

/// <summary>
/// Air resistance of a car, found by IRDSCarControllInput on the same object.
/// </summary>
public class IRDSAerodynamicResistance : MonoBehaviour
{
}
