using UnityEngine;

/// <summary>
/// An AI driver sheet entry: the car prefab name, the driver's name and the car colour.
/// </summary>
[System.Serializable]
public class AICarsDrivers
{
	public string car;
	public string driverName;
	public Color carColor;
}
