/*
 * Checks the dashboard that IRDSCarGUI shows for the followed car, IRDSStatistics.GN: its texts,
 * bars, tyre colours and dial needles. It also checks the countdown text, how long level settings
 * live after a scene unload, and the wheel gizmo. Several tests set GN by hand to hide or switch
 * the followed car, step frames, and compare HUD values against the car's drivetrain figures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	/// <summary>
	/// The needles drawn in the next frame.
	/// </summary>
	static GUIDrawing[] Needles()
	{
		// Clearing first keeps drawings from earlier frames out of the result.
		GUI.drawn.Clear();
		Host.Step(1);
		return GUI.drawn.ToArray();
	}

	[Fact]
	public void TheDashboardShowsOnceACarIsFollowedAndReadsItsFigures()
	{
		// With statistics disabled and GN cleared, no car is followed, so the dashboard stays
		// hidden and draws no needles.
		RaceScene scene = Race.Start(s => s.statistics.enabled = false);
		IRDSCarGUI hud = scene.carGUI;
		IRDSStatistics.GN = null;
		Host.Step(5);
		Assert.False(hud.gearGUIText.enabled);
		Assert.False(hud.tachoBarGUITexture.enabled);
		Assert.Empty(Needles());
		IRDSCarControllerAI car = Race.Cars().Single(c => c.GetCarInputs().enablePlayerInput);
		IRDSStatistics.GN = car;
		// Hold releases the throttle at its end, so the key is pressed again to keep accelerating
		// through the measured frame.
		Race.Hold(100, KeyCode.UpArrow);
		Input.SetKey(KeyCode.UpArrow, true);
		float lastSpeed = car.GetCarSpeed();
		GUIDrawing[] needles = Needles();
		IRDSDrivetrain drivetrain = car.GetCarInputs().GetDrivetrain();
		Assert.True(hud.gearGUIText.enabled && hud.speedGUIText.enabled && hud.turboGaugeGUITexture.enabled);
		// The gear text shows gear - 1, so gear 3 reads "2".
		Assert.Equal((drivetrain.gear - 1).ToString(), hud.gearGUIText.text);
		// Speed in m/s times 3.6 is km/h, rounded; 25 m/s shows "90".
		Assert.Equal(Mathf.RoundToInt(lastSpeed * 3.6f).ToString(), hud.speedGUIText.text);
		Assert.Equal(hud.dialRpmWidth * drivetrain.rpm / drivetrain.maxRPM, hud.tachoBarGUITexture.pixelInset.width, 2);
		Assert.Equal(hud.dialFuelHeight * drivetrain.fuelTank.rigidbody.mass / car.maxTorque, hud.fuelBarGUITexture.pixelInset.height, 2);
		// Cold tyres are expected to show pure blue.
		Assert.All(hud.tireGUITexture, t => Assert.True(t.color.b > 0.99f && t.color.r == 0));
		Assert.Equal(4, needles.Length);
		// Each needle lerps from -120 to 120 degrees by its fraction: turbo pressure, speed over
		// top speed, rpm, then fuel. A half-full fraction points at 0.
		Assert.Equal(Mathf.Lerp(-120, 120, drivetrain.turboAirPresure / drivetrain.growlPSI), needles[0].angle, 1);
		Assert.Equal(Mathf.Lerp(-120, 120, car.GetCarSpeed() * 3.6f / car.GetTopSpeed()), needles[1].angle, 1);
		Assert.Equal(Mathf.Lerp(-120, 120, drivetrain.rpm / drivetrain.maxRPM), needles[2].angle, 1);
		Assert.Equal(Mathf.Lerp(-120, 120, drivetrain.fuelTank.rigidbody.mass / car.maxTorque), needles[3].angle, 1);
		Screen.SetResolution(3000, 2000, false);
		Host.Step(1);
		// At 3000x2000 the tacho bar is twice as wide for the same rpm.
		Assert.Equal(2 * hud.dialRpmWidth * drivetrain.rpm / drivetrain.maxRPM, hud.tachoBarGUITexture.pixelInset.width, 1);
	}

	[Fact]
	public void TheGearTextNamesReverseNeutralAndTheGears()
	{
		RaceScene scene = Race.Start(s => s.settings.automaticGearShifting = false);
		IRDSDrivetrain drivetrain = Race.Player().GetCarInputs().GetDrivetrain();
		foreach (int gear in new[] { 0, 1, 2, 5 })
		{
			drivetrain.gear = drivetrain.gearWanted = gear;
			Host.Step(1);
			// Gear 0 reads R, gear 1 reads N, and gear 5 reads 4.
			Assert.Equal(gear == 0 ? "R" : gear == 1 ? "N" : (gear - 1).ToString(), scene.carGUI.gearGUIText.text);
		}
	}

	[Fact]
	public void ACarWithoutBoostOrFuelScaleGetsNoTurboDialOrFuelNeedle()
	{
		RaceScene scene = Race.Start(s =>
		{
			s.carPrefab.GetComponent<IRDSDrivetrain>().growlPSI = 0;
			s.carPrefab.GetComponent<IRDSCarControllerAI>().maxTorque = 0;
		});
		Assert.False(scene.carGUI.turboGaugeGUITexture.enabled);
		// With growlPSI and maxTorque both 0, the turbo dial and fuel needle are dropped, leaving
		// 2 needles.
		Assert.Equal(2, Needles().Length);
	}

	[Fact]
	public void TyresTurnFromBlueToGreenAsTheyWarmThenToRedAsTheyWear()
	{
		RaceScene scene = Race.Start();
		IRDSWheel[] wheels = Race.Player().GetIRDSWheels();
		foreach (IRDSWheel wheel in wheels)
		{
			// Wear is turned off so the temperatures and coefficients set below stay as they are.
			wheel.wear = false;
		}
		wheels[0].tyreTemperature = 0.25f;
		wheels[3].tyreTemperature = 1;
		wheels[3].fCoefficients[2] = wheels[3].originalB2 * 0.25f;
		Host.Step(1);
		// Temperature 0.25 gives green 0.25 and blue 0.75. Wheel 3 is fully warm but keeps a
		// quarter of its original grip coefficient, giving red 0.75 and green 0.25. Alpha is
		// always 0.5.
		Assert.Equal(new Color(0, 0.25f, 0.75f, 0.5f), scene.carGUI.tireGUITexture[0].color);
		Assert.Equal(new Color(0.75f, 0.25f, 0, 0.5f), scene.carGUI.tireGUITexture[3].color);
	}

	[Fact]
	public void NothingUpdatesWhilePaused()
	{
		RaceScene scene = Race.Start(s => s.settings.automaticGearShifting = false);
		Host.Step(5);
		IRDSDrivetrain drivetrain = Race.Player().GetCarInputs().GetDrivetrain();
		Time.timeScale = 0;
		drivetrain.gear = drivetrain.gearWanted = 0;
		// At time scale 0 no needles are drawn, and the text keeps the old "1" although the gear
		// is now 0. One frame after resuming it reads R.
		Assert.Empty(Needles());
		Assert.Equal("1", scene.carGUI.gearGUIText.text);
		Time.timeScale = 1;
		Host.Step(1);
		Assert.Equal("R", scene.carGUI.gearGUIText.text);
	}

	[Fact]
	public void AFollowedCarWithItsOwnLayoutGetsItAndOthersTheSavedOne()
	{
		RaceScene scene = Race.Start();
		IRDSCarGUI hud = scene.carGUI;
		IRDSCarControllerAI player = Race.Player();
		IRDSCarControllerAI other = Race.Cars().First(c => c != player);
		IRDSPerCarGUI own = other.gameObject.AddComponent<IRDSPerCarGUI>();
		// A per-car layout with useGlobalCarHUD left off replaces the dashboard layout while that
		// car is followed.
		own.carHud.gearGui = false;
		own.carHud.digitalSpeed = true;
		own.carHud.speedfontSize = 50;
		own.carHud.topRpm = 9000;
		IRDSStatistics.GN = other;
		Host.Step(1);
		Assert.False(hud.gearGUIText.enabled);
		Assert.Equal(50, hud.speedGUIText.fontSize);
		Assert.Equal(9000, hud.topRpm);
		own.useGlobalCarHUD = true;
		IRDSStatistics.GN = player;
		Host.Step(1);
		Assert.True(hud.gearGUIText.enabled);
		// Once the flag is on and the player is followed, the global font size 30 and the player's
		// own rpm and speed tops return.
		Assert.Equal(30, hud.speedGUIText.fontSize);
		Assert.Equal(player.GetMaxRpms(), hud.topRpm);
		Assert.Equal(player.GetTopSpeed(), hud.topSpeed);
	}

	[Fact]
	public void InEditModeTheLayoutFollowsTheSceneViewSize()
	{
		RaceScene scene = RaceScene.Build();
		IRDSCarGUI hud = scene.carGUI;
		// The scene is built but not played, so the layout takes the scene-view size: the gear
		// text sits at 0.9 and 0.1 of 3000x2000.
		hud.EditorUpdate(new Vector2(3000, 2000));
		hud.createGearGUI();
		hud.createAccelGui();
		Assert.Equal(new Vector2(0.9f * 3000, 0.1f * 2000), hud.gearGUIText.pixelOffset);
		Assert.Equal(80, hud.gearGUIText.fontSize);
		Assert.Equal(new Rect(0, 0, 600, 60), hud.tachoBarGUITexture.pixelInset);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheCountdownTextShowsScaledToTheScreenWhenActivated(bool activate)
	{
		RaceScene scene = RaceScene.Build();
		IRDSInitialCounter countdown = scene.countdown;
		countdown.activateGameObject = activate;
		countdown.applyModifications(new Vector2(500, 800));
		Assert.Equal(60, countdown.guiText.fontSize);
		Screen.SetResolution(3000, 2000, false);
		Host.Play();
		Host.Step(1);
		Assert.Equal(activate, countdown.guiText.enabled);
		// A size of 500x800 gives font size 60. After play at 3000x2000, an activated countdown
		// shows at 240 in yellow; otherwise it stays hidden at 60 in white.
		Assert.Equal(activate ? 240 : 60, countdown.guiText.fontSize);
		Assert.Equal(activate ? Color.yellow : Color.white, countdown.guiText.material.color);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LevelSettingsOutliveTheSceneOnlyWithDestroyOff(bool destroy)
	{
		RaceScene scene = Race.Start(s => s.settings.destroy = destroy);
		Host.UnloadScene();
		// After unload, the settings object survives only when destroy is false, while the player
		// car and the HUD are gone in both cases.
		Assert.Equal(!destroy, (bool)scene.settings);
		Assert.False(Race.Player());
		Assert.False(scene.carGUI);
	}

	[Fact]
	public void TheWheelSizeGizmoIsAYellowSphereOfTheTyreRadius()
	{
		RaceScene scene = RaceScene.Build();
		GameObject car = Object.Instantiate(scene.carPrefab) as GameObject;
		Host.DrawGizmos();
		IRDSWheel[] wheels = car.GetComponentsInChildren<IRDSWheel>();
		// Each wheel gets one yellow wire sphere of radius 0.34 at its own position, in wheel
		// order.
		Assert.Equal(wheels.Select(w => w.transform.position), Gizmos.wireSpheres.Select(g => g.center));
		Assert.All(Gizmos.wireSpheres, g => Assert.Equal(0.34f, g.radius));
		Assert.All(Gizmos.wireSpheres, g => Assert.Equal(Color.yellow, g.color));
	}
}
