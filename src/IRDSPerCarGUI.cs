using UnityEngine;

/// <summary>
/// A car's own HUD layout, used by IRDSCarGUI unless useGlobalCarHUD is set.
/// </summary>
public class IRDSPerCarGUI : MonoBehaviour
{
	public bool useGlobalCarHUD;
	public IRDSCarHUDSettings carHud;
}
