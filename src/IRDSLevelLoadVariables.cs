/*
 * Holds the race setup as serialized fields, ready before a level loads: track, car, AI count and
 * level range, colours, driver assists, respawn timing, nitro and control assignments. Awake keeps
 * the object alive across scene loads unless destroy is set.
 */
using UnityEngine;
public class IRDSLevelLoadVariables : MonoBehaviour {

		//Main
		public string[] driversNames;
		public string trackToRace = "";
		public string playerName;
		public string selectedCar = "";
		public int numberOfAiCars;
		public int levelOfAICarsMin;
		public int levelOfAICarsMax;
		public Color32[] selectedCarColor;
		public Color32[] carAiColors;
		public bool threeWideStyle;
		public int laps;
		public bool controlDigital;
		public bool automaticGearShifting;
		public bool initialPreviewOnRace = true;
		public bool pitsAutoPilot;
		public bool disableDamage;
		public bool autoSteering;
		public bool autoBrake;
		public bool autoThrottle;
		public bool AIcarDemo;
		public Shader[] carShader;
		public string[] shaderColorPropertyName;
		public string[] carsFolders;
		public bool activateNitro;
		public bool respwanActive = true;
		public bool respawnAtWP = true;
		public float respawnTime = 3;
		public float unstuckTime = 2;
		[SerializeField]public DriversSettings[] driverSettings;
		public bool automaticClutch = true;
		public bool assignCarsToAIDrivers;
		public bool startEngineOnStart = true;
		[SerializeField]public AICarsDrivers[] carsDrivers;
		[SerializeField]public IRDSControlAsigment controlAsigments;
		public int fuelComsumptionMultiplier = 1;
		public string preferredCameraView = "";
		[SerializeField]public IRDSOtherPlayers[] otherPlayers;
		//Ensures that always remain active
		public bool destroy = true;
		public bool randomAIDrivers = true;

		void Awake()
		{
			// This runs in Awake, so the object is marked before the next scene load can unload
			// it.
			getDestroyed(destroy);
		}
		void getDestroyed(bool destroyOBJ)
		{
			// Only a false flag keeps the object. With the default of true, it is unloaded along
			// with its scene like any other object.
			if(!destroyOBJ)
			DontDestroyOnLoad(transform.gameObject);
		}
}
