using UnityEngine;

/// <summary>
/// Name, driving options, controls and colour of a player other than the first.
/// </summary>
[System.Serializable]
public class IRDSOtherPlayers
{
	public string playerName;
	public bool controlDigital;
	public bool pitsAutoPilot;
	public bool autoBrake;
	public bool autoSteering;
	public bool autoThrottle;
	public bool disableDamage;
	public bool automaticGearShifting;
	public bool automaticClutch;
	public bool startEngineOnStart;
	public IRDSControlAsigment controlAsigments;
	public Color32[] selectedCarColor;
}
