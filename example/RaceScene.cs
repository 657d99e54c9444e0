/*
 * Builds a whole race scene in code. It registers the backfire object and the car prefab under
 * resource paths so they can be loaded later. Build starts a new scene and lays a ground box. It
 * adds a straight row of waypoints and parents the grid slots under placeCars.FO. It then adds
 * statistics, camera, skid marks, level settings, HUD and countdown, and builds and registers the
 * car last. BuildCar, Part, Child, HudText and HudTexture only create objects. The public fields
 * keep handles to the components Build made.
 */
using UnityEngine;

/// <summary>
/// Builds one race scene as the Unity editor would hold it: track, grid, race objects, HUD and a
/// car prefab under Resources "Cars/Coupe". Art is blank placeholders.
/// </summary>
public class RaceScene
{
	/// <summary>
	/// One name links three places: settings.selectedCar, the prefab's object name, and the
	/// resource path "Cars/Coupe".
	/// </summary>
	public const string carName = "Coupe";
	public GameObject ground;
	public IRDSPlaceCars placeCars;
	public IRDSWPManager waypointManager;
	public IRDSLevelLoadVariables settings;
	public IRDSStatistics statistics;
	public IRDSCarCamera carCamera;
	public IRDSSkidmarks skidmarks;
	public IRDSCarGUI carGUI;
	public IRDSInitialCounter countdown;
	public GameObject carPrefab;
	/// <summary>
	/// Looked up once for each RaceScene. The same shader is used for the body, bumper and brake
	/// lights, and as the only entry of settings.carShader.
	/// </summary>
	public Shader paint = Shader.Find("Car/Paint");

	/// <summary>
	/// A new scene in edit mode with gridSlots slots on the grid.
	/// </summary>
	public static RaceScene Build(int gridSlots = 6)
	{
		Host.NewScene();
		RaceScene scene = new RaceScene();
		scene.ground = new GameObject("Track");
		// The box is 1 high and centred at y = -0.5, so its top face is at y = 0, the height of
		// the waypoints. At 400 by 1000 it spans x from -200 to 200 and z from -500 to 500.
		scene.ground.transform.position = new Vector3(0, -0.5f, 0);
		BoxCollider track = scene.ground.AddComponent<BoxCollider>();
		track.size = new Vector3(400, 1, 1000);
		track.material = new PhysicMaterial("Track");
		track.material.dynamicFriction = 1;

		GameObject race = new GameObject("Race");
		scene.waypointManager = race.AddComponent<IRDSWPManager>();
		// gridSlots + 6 waypoints, 20 apart along z. With the default 6 slots, WP0 to WP11 run
		// from z = 0 to z = 220. They stay on the track while 20 * (gridSlots + 5) is at most 500,
		// so up to 20 slots.
		for (int i = 0; i < gridSlots + 6; i++)
		{
			GameObject waypoint = new GameObject("WP" + i);
			waypoint.transform.position = new Vector3(0, 0, 20 * i);
			scene.waypointManager.waypoints.Add(waypoint.transform);
		}
		scene.placeCars = race.AddComponent<IRDSPlaceCars>();
		scene.placeCars.FO = new GameObject("FO").transform;
		// Each slot is a child of placeCars.FO. Slots sit 4 apart along x on the line z = 0, so 6
		// slots span x from 0 to 20.
		for (int i = 0; i < gridSlots; i++)
		{
			Transform slot = new GameObject("Slot" + i).transform;
			slot.position = new Vector3(4 * i, 0.36f, 0);
			slot.parent = scene.placeCars.FO;
		}
		scene.statistics = new GameObject("Statistics").AddComponent<IRDSStatistics>();
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>();
		scene.carCamera = cameraObject.AddComponent<IRDSCarCamera>();
		GameObject marks = new GameObject("Skidmarks");
		marks.AddComponent<MeshFilter>();
		// IRDSSkidmarks.Awake gives its marks mesh to this object's MeshFilter and looks for child
		// emitters named Smoke, Grass and Powder.
		marks.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Skidmarks"));
		scene.skidmarks = marks.AddComponent<IRDSSkidmarks>();
		foreach (string effect in new string[] { "Smoke", "Grass", "Powder", "Sparks" })
		{
			GameObject emitter = new GameObject(effect);
			// IRDSSkidmarks passes the emitter's maxEnergy as the life of every particle it emits,
			// so each lasts 1.
			emitter.AddComponent<ParticleEmitter>().maxEnergy = 1;
			emitter.transform.parent = scene.skidmarks.transform;
		}
		scene.BuildSettings();
		scene.BuildHUD();
		// The GUIText starts at size 0; the counter carries its own fontSize of 120.
		scene.countdown = HudText("Countdown", 0).gameObject.AddComponent<IRDSInitialCounter>();
		scene.countdown.fontSize = 120;
		scene.countdown.fontColor = Color.yellow;
		scene.countdown.activateGameObject = true;
		GameObject backFire = new GameObject("BackFireParticles");
		backFire.AddComponent<ParticleSystem>();
		Host.RegisterResource("Efectos/BackFireParticles", backFire);
		// The prefab is a live object in this scene as well as the registered resource.
		scene.carPrefab = scene.BuildCar(carName);
		Host.RegisterResource("Cars/" + carName, scene.carPrefab);
		return scene;
	}

	void BuildSettings()
	{
		settings = new GameObject("LevelSettings").AddComponent<IRDSLevelLoadVariables>();
		settings.playerName = "Player";
		// Five driver names and five AI colours, for three AI cars.
		settings.driversNames = new string[] { "Ana", "Ben", "Carla", "Dev", "Eli" };
		settings.selectedCar = carName;
		settings.numberOfAiCars = 3;
		settings.levelOfAICarsMin = 0;
		settings.levelOfAICarsMax = 2;
		settings.selectedCarColor = new Color32[] { new Color32(255, 0, 0, 255) };
		settings.carAiColors = new Color32[] { new Color32(0, 0, 255, 255), new Color32(0, 255, 0, 255), new Color32(255, 255, 0, 255), new Color32(255, 0, 255, 255), new Color32(0, 255, 255, 255) };
		settings.carShader = new Shader[] { paint };
		settings.shaderColorPropertyName = new string[] { "_Color" };
		settings.laps = 3;
		settings.controlDigital = true;
		settings.automaticGearShifting = true;
		settings.startEngineOnStart = true;
		// Two skill levels: Level(0.2f) gives every range 0.2 to 0.4, and Level(0.6f) gives 0.6 to
		// 0.8.
		settings.driverSettings = new DriversSettings[] { Level(0.2f), Level(0.6f) };
	}

	/// <summary>
	/// An AI skill level whose ranges all run from low to low + 0.2.
	/// </summary>
	static DriversSettings Level(float low)
	{
		DriversSettings level = new DriversSettings();
		// GetFields returns the public instance fields, and every one in DriversSettings is a
		// float. Adding a public field of any other type makes SetValue throw.
		foreach (System.Reflection.FieldInfo field in typeof(DriversSettings).GetFields())
		{
			// Only the last suffix counts. overtakeOffsetIncrementMaxMin ends in "Min" and gets
			// low. overtakeOffsetIncrementMinMax ends in "Max" and gets low + 0.2.
			field.SetValue(level, field.Name.EndsWith("Min") ? low : low + 0.2f);
		}
		return level;
	}

	void BuildHUD()
	{
		GameObject hud = new GameObject("HUD");
		carGUI = hud.AddComponent<IRDSCarGUI>();
		// The sizes 40 and 30 match carGUI.fontSize and speedfontSize set below.
		carGUI.gearGUIText = HudText("Gear", 40);
		carGUI.speedGUIText = HudText("Speed", 30);
		// A chained assignment: each flag in the chain is set to true.
		carGUI.gearGui = carGUI.digitalSpeed = carGUI.analogTachoBar = carGUI.tireGui = true;
		carGUI.analogBarFuel = carGUI.analogSpeed = carGUI.analogTachoGauge = carGUI.analogFuelGauge = carGUI.turboGui = true;
		carGUI.tachoBarGUITexture = HudTexture("TachoBar");
		carGUI.tachoBGGUITexture = HudTexture("TachoBackground");
		carGUI.analogAcceloGaugeBackground = HudTexture("RpmDial");
		carGUI.analogSpeedoGaugeBackground = HudTexture("SpeedDial");
		carGUI.turboGaugeGUITexture = HudTexture("TurboDial");
		carGUI.fuelBarGUITexture = HudTexture("FuelBar");
		carGUI.fuelBGGUITexture = HudTexture("FuelBackground");
		carGUI.gasTGaugeDialGUITexture = HudTexture("FuelDial");
		carGUI.tireGUITexture = new GUITexture[] { HudTexture("TyreFL"), HudTexture("TyreFR"), HudTexture("TyreRL"), HudTexture("TyreRR") };
		carGUI.tireTexture = new Texture2D(32, 64);
		carGUI.tireSize = 1;
		// All four needles share one texture object.
		carGUI.needleSpeedoTex = carGUI.needleAcceleroTex = carGUI.needleTurboTex = carGUI.needleFuelGaugeTex = new Texture2D(8, 64);
		// Every needle sweeps from -120 to 120, a 240 degree range.
		carGUI.stopSpeedoAngle = carGUI.stopAcceleroAngle = carGUI.stopTurboAngle = carGUI.stopFuelGaugeAngle = -120;
		carGUI.topSpeedoAngle = carGUI.topAcceleroAngle = carGUI.topTurboAngle = carGUI.topFuelGaugeAngle = 120;
		carGUI.dialSpeedoWidth = carGUI.dialSpeedoHeight = carGUI.dialAcceleroWidth = carGUI.dialAcceleroHeight = 200;
		carGUI.needleCenterSpeedo = carGUI.needleCenterAccelero = carGUI.needleCenterTurbo = carGUI.needleCenterFuelGauge = new Vector2(2, 2);
		carGUI.dialRpmWidth = 300;
		carGUI.dialRpmHeight = 30;
		carGUI.dialFuelWidth = 20;
		carGUI.dialFuelHeight = 100;
		carGUI.fontSize = 40;
		carGUI.speedfontSize = 30;
		carGUI.gearOffSetX = 0.9f;
		carGUI.gearOffSetY = 0.1f;
		carGUI.speedOffSetX = 0.8f;
		carGUI.speedOffSetY = 0.1f;
	}

	static GUIText HudText(string name, int size)
	{
		// Each call makes a new top-level object named after the element.
		GUIText text = new GameObject(name).AddComponent<GUIText>();
		text.fontSize = size;
		return text;
	}

	static GUITexture HudTexture(string name)
	{
		GUITexture texture = new GameObject(name).AddComponent<GUITexture>();
		texture.texture = new Texture2D(64, 64);
		return texture;
	}

	/// <summary>
	/// A car prefab: body, centre of mass, fuel tank, four wheels, damage, visuals, sounds,
	/// controls, race entry, navigator and wing.
	/// </summary>
	public GameObject BuildCar(string name)
	{
		GameObject car = new GameObject(name);
		Part(car, "Body", Vector3.zero, new Vector3(1.8f, 0.6f, 4.2f), paint);
		// The collider has the same size as the Body mesh, a box reaching z = ±2.1.
		car.AddComponent<BoxCollider>().size = new Vector3(1.8f, 0.6f, 4.2f);
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.mass = 1200;
		IRDSCarControllInput input = car.AddComponent<IRDSCarControllInput>();
		// The centre of mass sits 0.1 below the body's centre.
		input.COM = Child(car, "COM", new Vector3(0, -0.1f, 0)).transform;
		input.tclSlipLimit = 0.5f;
		IRDSDrivetrain drivetrain = car.AddComponent<IRDSDrivetrain>();
		// Index 0 is the negative ratio and index 1 is zero. Indices 2 to 6 are positive and fall
		// from 3.5 to 0.9, so gearWanted 2 selects 3.5.
		drivetrain.gearRatios = new float[] { -3.5f, 0, 3.5f, 2.2f, 1.5f, 1.1f, 0.9f };
		drivetrain.gearWanted = 2;
		Rigidbody fuel = Child(car, "FuelTank", Vector3.zero).AddComponent<Rigidbody>();
		// Kinematic, so the tank's body does not move on its own under physics.
		fuel.isKinematic = true;
		fuel.mass = 50;
		string[] positions = { "FL", "FR", "RL", "RR" };
		input.iRDSWheels = new IRDSWheel[4];
		for (int i = 0; i < 4; i++)
		{
			// Even i puts the wheel on the left (x = -0.8) and i < 2 puts it at the front (z =
			// 1.3). For i = 3 (RR) that gives (0.8, 0, -1.3).
			GameObject wheelObject = Child(car, "Wheel" + positions[i], new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.3f : -1.3f));
			IRDSWheel wheel = wheelObject.AddComponent<IRDSWheel>();
			wheel.wheelPosition = positions[i];
			// Only the front pair steers, and only the rear pair has handbrake torque.
			wheel.maxSteeringAngle = i < 2 ? 28 : 0;
			wheel.handBrakeFrictionTorque = i < 2 ? 0 : 3000;
			wheel.tireModel = Child(wheelObject, "Tyre" + positions[i], Vector3.zero);
			wheel.caliperModel = Child(wheelObject, "Caliper" + positions[i], Vector3.zero);
			// iRDSWheels keeps the order FL, FR, RL, RR of positions.
			input.iRDSWheels[i] = wheel;
			wheelObject.AddComponent<IRDSWheelSize>();
		}
		drivetrain.SetDrivetrain(1);
		IRDSCarDamage damage = car.AddComponent<IRDSCarDamage>();
		GameObject bumper = Part(car, "Bumper", new Vector3(0, 0, 2.1f), new Vector3(1.6f, 0.2f, 0.2f), paint);
		// The collider uses the bumper's own box mesh.
		bumper.AddComponent<MeshCollider>().sharedMesh = bumper.GetComponent<MeshFilter>().sharedMesh;
		damage.optionalTransformList = new Transform[] { bumper.transform };
		IRDSCarVisuals visuals = car.AddComponent<IRDSCarVisuals>();
		visuals.handle = Child(car, "SteeringWheel", new Vector3(-0.4f, 0.4f, 0.5f));
		visuals.rotationAngle = 90;
		GameObject brakeLights = Part(car, "BrakeLights", new Vector3(0, 0.2f, -2.1f), new Vector3(1.6f, 0.1f, 0.05f), paint);
		// This replaces the single paint material Part set with two new ones: paint and an
		// emissive shader.
		brakeLights.GetComponent<Renderer>().sharedMaterials = new Material[] { new Material(paint), new Material(Shader.Find("Car/LightsEmmissive")) };
		Child(brakeLights, "Flare", Vector3.zero).AddComponent<LensFlare>();
		visuals.brakeLightsModel = new Transform[] { brakeLights.transform };
		// z = -2.2 is just behind the rear face of the body at -2.1.
		Child(car, "Exhaust", new Vector3(0.5f, -0.2f, -2.2f)).AddComponent<IRDSBackFireFinder>();
		IRDSSoundController sound = car.AddComponent<IRDSSoundController>();
		// Each AddComponent call adds a separate AudioSource, so the three sounds play
		// independently.
		sound.crashSound = car.AddComponent<AudioSource>();
		sound.backFireSound = car.AddComponent<AudioSource>();
		sound.scratchSound = car.AddComponent<AudioSource>();
		car.AddComponent<IRDSPlayerControls>();
		car.AddComponent<IRDSCarControllerAI>().maxTorque = 60;
		car.AddComponent<IRDSNavigateTWaypoints>().enabled = false;
		car.AddComponent<IRDSWing>().wingLiftCoefficient = -0.5f;
		return car;
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		// The parent is set first, so localPosition is measured in the parent's space.
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	/// <summary>
	/// A child with a blank box mesh of that size and a material of that shader.
	/// </summary>
	static GameObject Part(GameObject parent, string name, Vector3 localPosition, Vector3 size, Shader shader)
	{
		GameObject part = Child(parent, name, localPosition);
		Mesh mesh = new Mesh();
		Vector3[] corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
		{
			// Bits 0, 1 and 2 of i pick the sign on x, y and z. For example, i = 5 (binary 101)
			// gives (+x/2, -y/2, +z/2).
			corners[i] = new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2);
		}
		mesh.vertices = corners;
		// Twelve triangles, two for each face, over the eight shared corners; the mesh has no
		// normals or UVs.
		mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		// Bounds are computed after vertices and triangles are set, so they cover the full box.
		mesh.RecalculateBounds();
		part.AddComponent<MeshFilter>().sharedMesh = mesh;
		part.AddComponent<MeshRenderer>().sharedMaterial = new Material(shader);
		return part;
	}
}
