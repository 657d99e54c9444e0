/*
 * Holds scene-wide race references and settings for other components to read: waypoints, placement
 * markers, car GUI, statistics, countdown text and counter, and car limits. It has no behaviour of
 * its own.
 */
using UnityEngine;

public class IRDSManager : MonoBehaviour
{
	public float scale;
	public bool showGUI = true;
	public int initialCountdown = 100;
	public IRDSWPManager wayPointsManager;
	//Static Cars
	public UnityEngine.Object[] staticCars;
	public IRDSPlaceMarkers placementMarkers;
	public BoxCollider[] carCollider;
	public IRDSCarGUI carGUI;
	public int carsInit  = 100;
	public int maxCarsInLocalGame  = 100;
	public bool manageCarsInRace = true;
	public IRDSStatistics carStatistics;
	public GUIText countDown;
	public IRDSInitialCounter carCountDown;
	public bool autoUnstuckRespawning = false;
	public GameObject uiObject;
}
