/*
 * Tests of the player's car in a simulated race: engine start and stall, gear shifting, brakes and
 * steering, driving aids, fuel, nitro, turbo, drive layout, tyre wear, suspension and the tuning
 * setters. Most tests build the race with Race.Solo, whose optional callback edits settings or the
 * car prefab before play. They drive the car through Input.SetKey, Input.SetAxis, Input.SetButton
 * and Race.Hold, and advance time with Host.Step. The checks read the public fields of the
 * drivetrain, the input component and the wheels after a fixed number of frames, so each threshold
 * is tied to its frame count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests
{
	/// <summary>
	/// The drivetrain is reached through the car's input component, the same path the tests use for
	/// speed and shift calls.
	/// </summary>
	static IRDSDrivetrain Drivetrain(IRDSCarControllerAI car)
	{
		return car.GetCarInputs().GetDrivetrain();
	}

	[Fact]
	public void TheStartKeyCranksTheEngineThenItIdles()
	{
		// With startEngineOnStart off, rpm stays 0 for 25 frames. One frame of Q sets startEngine.
		// It is still cranking with rpm 0 twenty frames later, has finished within the next 100
		// frames, and then idles within 5% above mimRPM. The last 100 frames check that the idle
		// holds.
		IRDSCarControllerAI car = Race.Solo(s => s.settings.startEngineOnStart = false);
		IRDSDrivetrain drivetrain = Drivetrain(car);
		Host.Step(25);
		Assert.Equal(0, drivetrain.rpm);
		Race.Hold(1, KeyCode.Q);
		Host.Step(20);
		Assert.True(drivetrain.startEngine);
		Assert.Equal(0, drivetrain.rpm);
		Host.Step(100);
		Assert.False(drivetrain.startEngine);
		Assert.InRange(drivetrain.rpm, drivetrain.mimRPM, drivetrain.mimRPM * 1.05f);
		Host.Step(100);
		Assert.InRange(drivetrain.rpm, drivetrain.mimRPM, drivetrain.mimRPM * 1.05f);
	}

	[Fact]
	public void ARunningEngineIgnoresTheStarterAndStallsOnAnEmptyTank()
	{
		IRDSDrivetrain drivetrain = Drivetrain(Race.Solo());
		Host.Step(100);
		// Calling StartEngine on an engine that is already running leaves startEngine false.
		drivetrain.StartEngine();
		Assert.False(drivetrain.startEngine);
		// Fuel is measured as the tank rigidbody's mass. Nearly emptying it stalls the engine
		// within 100 frames, with both rpm and mimRPM at zero.
		drivetrain.fuelTank.rigidbody.mass = 0.0005f;
		Host.Step(100);
		Assert.Equal(0, drivetrain.rpm);
		Assert.Equal(0, drivetrain.mimRPM);
	}

	[Fact]
	public void HoldingTheThrottleDrivesForwardAndShiftsUpThroughNeutral()
	{
		IRDSCarControllerAI car = Race.Solo();
		IRDSDrivetrain drivetrain = Drivetrain(car);
		IRDSCarControllInput input = car.GetCarInputs();
		// maxRPM divided by the final drive times the last gear ratio gives wheel rpm. Times the
		// circumference 2πr that is metres per minute, and ×60/1000 gives km/h. For example,
		// 6000/(4×0.8) = 1875 wheel rpm, and with r = 0.3 that is 1875 × 1.885 = 3534 m/min, or
		// about 212.1 km/h.
		float expectedTop = drivetrain.maxRPM / (drivetrain.finalDriveRatio * drivetrain.gearRatios[drivetrain.gearRatios.Length - 1]) * input.iRDSWheels[0].tireRadius * 2 * 3.1415927f * 60 / 1000;
		Assert.Equal(expectedTop, input.GetTopSpeed(), 3);
		Vector3 start = car.transform.position;
		Input.SetKey(KeyCode.UpArrow, true);
		// The log records a gear only when it differs from the last one logged, so it lists the
		// sequence of gears and not frames.
		List<int> gears = new List<int> { drivetrain.gear };
		int wanted = drivetrain.gearWanted;
		float lastRpm = drivetrain.rpm;
		for (int frame = 0; frame < 450; frame++)
		{
			Host.Step(1);
			// gearWanted may only rise when the rpm of the previous frame had reached maxRPM ×
			// shiftUpRpmPercent.
			if (drivetrain.gearWanted > wanted)
			{
				Assert.True(lastRpm >= drivetrain.maxRPM * drivetrain.shiftUpRpmPercent);
			}
			wanted = drivetrain.gearWanted;
			lastRpm = drivetrain.rpm;
			if (drivetrain.gear != gears[gears.Count - 1])
			{
				gears.Add(drivetrain.gear);
			}
		}
		// The car starts in gear 2, passes through gear 1 on the first shift, and then reaches a
		// gear above 2.
		Assert.Equal(new[] { 2, 1 }, gears.Take(2));
		Assert.True(gears[2] > 2);
		Assert.True(car.transform.position.z - start.z > 40);
		Assert.True(input.GetCarSpeed() > 15);
		Assert.True(drivetrain.rpm > drivetrain.mimRPM);
	}

	[Fact]
	public void LowRpmShiftsDownThroughNeutralToFirstGear()
	{
		IRDSDrivetrain drivetrain = Drivetrain(Race.Solo());
		Host.Step(100);
		// Forcing gear 4 while idling must step down one gear at a time, passing through 1 each
		// time (4, 1, 3, 1, 2), and stop with gear 2 wanted.
		drivetrain.gear = drivetrain.gearWanted = 4;
		List<int> gears = new List<int> { 4 };
		for (int frame = 0; frame < 200; frame++)
		{
			Host.Step(1);
			if (drivetrain.gear != gears[gears.Count - 1])
			{
				gears.Add(drivetrain.gear);
			}
		}
		Assert.Equal(new[] { 4, 1, 3, 1, 2 }, gears);
		Assert.Equal(2, drivetrain.gearWanted);
	}

	[Fact]
	public void ManualShiftsMoveOneGearAndStayInTheBox()
	{
		IRDSCarControllerAI car = Race.Solo(s => s.settings.automaticGearShifting = false);
		IRDSDrivetrain drivetrain = Drivetrain(car);
		Host.Step(60);
		// A manual shiftUp from gear 2 sets gearWanted to 3 at once. The engaged gear reads 1 ten
		// frames later and 3 by thirty frames. Nine more ups stop at the last ratio index, and
		// nine downs stop at 0.
		car.GetCarInputs().shiftUp();
		Assert.Equal(3, drivetrain.gearWanted);
		Host.Step(10);
		Assert.Equal(1, drivetrain.gear);
		Host.Step(20);
		Assert.Equal(3, drivetrain.gear);
		for (int i = 0; i < 9; i++)
		{
			car.GetCarInputs().shiftUp();
		}
		Assert.Equal(drivetrain.gearRatios.Length - 1, drivetrain.gearWanted);
		for (int i = 0; i < 9; i++)
		{
			car.GetCarInputs().shiftDown();
		}
		Assert.Equal(0, drivetrain.gearWanted);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WithoutTheAutomaticClutchTheCarDrivesAndAShiftNeedsTheClutchPressed(bool digital)
	{
		// Throttle comes from both the Vertical1 axis and the Up key, so 150 frames reach more
		// than 5 speed in either control mode. Pressing A without the clutch leaves gearWanted at
		// 2. With the Clutch axis at 1 and S held, the same press shifts to 3.
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			s.settings.controlDigital = digital;
			s.settings.automaticGearShifting = false;
			s.settings.automaticClutch = false;
		});
		IRDSDrivetrain drivetrain = Drivetrain(car);
		Input.SetAxis("Vertical1", 1);
		Race.Hold(150, KeyCode.UpArrow);
		Assert.True(car.GetCarInputs().GetCarSpeed() > 5);
		Race.Hold(3, KeyCode.A);
		Assert.Equal(2, drivetrain.gearWanted);
		Input.SetAxis("Clutch", 1);
		Input.SetKey(KeyCode.S, true);
		Host.Step(2);
		Race.Hold(3, KeyCode.A);
		Assert.Equal(3, drivetrain.gearWanted);
	}

	[Theory]
	[InlineData(KeyCode.DownArrow)]
	[InlineData(KeyCode.Space)]
	public void TheBrakeAndTheHandbrakeStopTheCarAndHoldIt(KeyCode brake)
	{
		IRDSCarControllerAI car = Race.Solo();
		// After 200 frames of throttle the speed is above 8. Three hundred frames of the brake or
		// the handbrake bring it below 0.5, and 50 more frames holding it keep the body's velocity
		// under 0.5.
		Race.Hold(200, KeyCode.UpArrow);
		Assert.True(car.GetCarSpeed() > 8);
		Race.Hold(300, brake);
		Assert.True(car.GetCarSpeed() < 0.5f);
		Input.SetKey(brake, true);
		Host.Step(50);
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.5f);
	}

	[Theory]
	[InlineData(KeyCode.LeftArrow, -1)]
	[InlineData(KeyCode.RightArrow, 1)]
	public void TheSteeringKeysTurnTheCarTheirWay(KeyCode key, int side)
	{
		IRDSCarControllerAI car = Race.Solo();
		Race.Hold(100, KeyCode.UpArrow);
		// After 100 frames of throttle, 100 more with a steering key must turn the car's forward
		// vector toward that side by more than 0.1 in x. The front wheel's maxSteeringAngle must
		// then equal either maxS or maxS × steeringFriction.
		Race.Hold(100, KeyCode.UpArrow, key);
		Assert.True(car.transform.forward.x * side > 0.1f);
		Input.SetKey(key, true);
		Host.Step(1);
		IRDSWheel front = car.GetIRDSWheels()[0];
		Assert.True(front.steeringAngle * side > 0);
		Assert.Contains(front.maxSteeringAngle, new[] { front.maxS, front.maxS * front.steeringFriction });
	}

	[Theory]
	[InlineData("abs", true)]
	[InlineData("abs", false)]
	[InlineData("tcl", true)]
	[InlineData("tcl", false)]
	[InlineData("esc", true)]
	[InlineData("esc", false)]
	[InlineData("steer", true)]
	[InlineData("steer", false)]
	public void EachDrivingAidActsUnlessSwitchedOff(string aid, bool on)
	{
		IRDSCarControllerAI car = Race.Solo();
		IRDSCarControllInput input = car.GetCarInputs();
		// When on is false, only the aid under test is switched off, and every other aid stays on.
		// 250 frames of throttle give traction control its chance to trigger. Then ABS gets the
		// brake, while ESC and steering help get the velocity rotated 12° about the vertical axis,
		// a sideslip the car is not pointing along. After 40 frames, acted must match on.
		input.absEnable = on || aid != "abs";
		input.tclEnable = on || aid != "tcl";
		input.escFactor = on || aid != "esc" ? 0.5f : 0;
		input.steerHelpFactor = on || aid != "steer" ? 0.5f : 0;
		bool acted = false;
		Input.SetKey(KeyCode.UpArrow, true);
		for (int frame = 0; frame < 250; frame++)
		{
			Host.Step(1);
			acted |= aid == "tcl" && input.tclTriggered;
		}
		Input.SetKey(KeyCode.UpArrow, false);
		if (aid == "abs")
		{
			Input.SetKey(KeyCode.DownArrow, true);
		}
		else if (aid != "tcl")
		{
			Rigidbody body = car.GetComponent<Rigidbody>();
			body.velocity = Quaternion.Euler(0, 12, 0) * body.velocity;
		}
		for (int frame = 0; frame < 40; frame++)
		{
			Host.Step(1);
			acted |= aid == "abs" && input.absTriggered;
			acted |= aid == "esc" && input.escTriggered;
			acted |= aid == "steer" && car.GetIRDSWheels()[0].steeringAngle != 0;
		}
		Assert.Equal(on, acted);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FuelDrainsWhileTheEngineWorksUnlessConsumptionIsOff(bool consume)
	{
		// After 150 frames of throttle the tank's mass is below 50 only when consumption is on.
		IRDSDrivetrain drivetrain = Drivetrain(Race.Solo(s => s.carPrefab.GetComponent<IRDSDrivetrain>().fuelConsume = consume));
		Race.Hold(150, KeyCode.UpArrow);
		Assert.Equal(consume, drivetrain.fuelTank.rigidbody.mass < 50);
	}

	[Theory]
	[InlineData(0.5f, 1.5f)]
	[InlineData(0.2f, 1.1f)]
	public void NitroRaisesTheTorqueByItsFactorUntilItRunsOut(float durability, float factor)
	{
		IRDSCarControllerAI car = Race.Solo(s => s.settings.activateNitro = true);
		IRDSDrivetrain drivetrain = Drivetrain(car);
		drivetrain.nitroBoostDurability = durability;
		Host.Step(150);
		car.GetCarInputs().activateNitro = true;
		// The reference torque curve peaks at 664 at 4000 rpm and is zero at 0 and 8000 rpm. Times
		// the angular speed 2π·rpm/60 it gives watts, and dividing by 745.6999 gives horsepower:
		// at 4000 rpm that is 664 × 418.88 ≈ 278136 W, or about 373 hp. The rpm read before the
		// step is used, so the power reported after the step must match the rpm it started from.
		Func<float, float> power = rpm => 664 * (1 - (rpm / 4000 - 1) * (rpm / 4000 - 1)) * 2 * Mathf.PI * rpm / 60 / 745.6999f;
		float before = drivetrain.rpm;
		Host.Step(1);
		Assert.Equal(power(before) * factor, drivetrain.GetCurrentPower(), 2);
		Assert.True(drivetrain.nitroFuel < 100);
		// A tiny amount of nitro runs out within two frames and is held at exactly zero. The power
		// after that falls back to the plain curve with no factor.
		drivetrain.nitroFuel = 0.001f;
		Host.Step(2);
		Assert.Equal(0, drivetrain.nitroFuel);
		before = drivetrain.rpm;
		Host.Step(1);
		Assert.Equal(power(before), drivetrain.GetCurrentPower(), 2);
	}

	[Fact]
	public void TurboPressureFollowsRpmAndRaisesPowerAndTorque()
	{
		IRDSDrivetrain drivetrain = Drivetrain(Race.Solo());
		Host.Step(100);
		// Turbo pressure is zero at idle. After 200 frames of throttle it lies between 1 and
		// growlPSI. The boost adds that pressure to 14.7 psi of atmosphere, so 7.35 psi gives 1.5,
		// and maxTorque and maxPower must equal their originals times that factor.
		Assert.Equal(0, drivetrain.turboAirPresure);
		Race.Hold(200, KeyCode.UpArrow);
		Assert.InRange(drivetrain.turboAirPresure, 1, drivetrain.growlPSI);
		float boost = (14.7f + drivetrain.turboAirPresure) / 14.7f;
		Assert.Equal(drivetrain.GetOriginalTorque() * boost, drivetrain.maxTorque, 2);
		Assert.Equal(drivetrain.GetOriginalPower() * boost, drivetrain.maxPower, 0);
	}

	[Fact]
	public void TheDrivetrainLayoutPicksTheDriveWheelsAndNamesThem()
	{
		IRDSDrivetrain drivetrain = Drivetrain(Race.Solo());
		// Layout 0 gives FWD with the FL and FR wheels, 2 gives AWD/4x4 with all four, and 1 gives
		// RWD with RL and RR. Layout 3 returns "Not Asigned!" but keeps the previous layout, and
		// an empty driveWheels array also reads as "Not Asigned!".
		Assert.Equal("FWD", drivetrain.SetDrivetrain(0));
		Assert.Equal(new[] { "FL", "FR" }, drivetrain.driveWheels.Select(w => w.wheelPosition));
		Assert.Equal("FWD", drivetrain.GetDrivetrain());
		Assert.Equal("AWD/4x4", drivetrain.SetDrivetrain(2));
		Assert.Equal(4, drivetrain.driveWheels.Length);
		Assert.Equal("AWD/4x4", drivetrain.GetDrivetrain());
		Assert.Equal("RWD", drivetrain.SetDrivetrain(1));
		Assert.Equal(new[] { "RL", "RR" }, drivetrain.driveWheels.Select(w => w.wheelPosition));
		Assert.Equal("Not Asigned!", drivetrain.SetDrivetrain(3));
		Assert.Equal("RWD", drivetrain.GetDrivetrain());
		drivetrain.driveWheels = new IRDSWheel[0];
		Assert.Equal("Not Asigned!", drivetrain.GetDrivetrain());
	}

	[Fact]
	public void WheelsALayoutDropsWhilePlayingLoseTheirDrive()
	{
		IRDSCarControllerAI car = Race.Solo();
		IRDSDrivetrain drivetrain = Drivetrain(car);
		// With the car driving in AWD, switching to RWD must, within 5 frames, bring each front
		// wheel's totalTorque, engineFrictionTorque and RRC to a sum of zero. The rear wheels keep
		// nonzero drive torque and engine friction.
		drivetrain.SetDrivetrain(2);
		Input.SetKey(KeyCode.UpArrow, true);
		Host.Step(100);
		IRDSWheel[] front = car.GetIRDSWheels().Where(w => w.wheelPosition[0] == 'F').ToArray();
		Assert.All(front, w => Assert.NotEqual(0, w.totalTorque));
		drivetrain.SetDrivetrain(1);
		Host.Step(5);
		Assert.All(front, w => Assert.Equal(0, w.totalTorque + w.engineFrictionTorque + w.RRC));
		Assert.All(drivetrain.driveWheels, w => Assert.NotEqual(0, w.totalTorque));
		Assert.All(drivetrain.driveWheels, w => Assert.NotEqual(0, w.engineFrictionTorque));
	}

	[Theory]
	[InlineData("track")]
	[InlineData("grass")]
	[InlineData("no wear")]
	public void SlidingOnTheTrackWarmsThenWearsTheTyresToTheFloor(string surface)
	{
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			// Every case turns traction control off and sets tyreHardness to 0.01. "grass" sets
			// the ground's dynamicFriction to 0.8, and "no wear" turns wear off. Only sliding on
			// the track should, within 150 frames, bring the rear tyre's temperature to 1 and cut
			// its grip coefficients and maxSlipBase to one tenth of their reference values. The
			// other cases leave the temperature at 0 and the grip untouched.
			s.carPrefab.GetComponent<IRDSCarControllInput>().tclEnable = false;
			foreach (IRDSWheel w in s.carPrefab.GetComponentsInChildren<IRDSWheel>())
			{
				w.tyreHardness = 0.01f;
				w.wear = surface != "no wear";
			}
			if (surface == "grass")
			{
				s.ground.GetComponent<BoxCollider>().material.dynamicFriction = 0.8f;
			}
		});
		IRDSWheel rear = car.GetIRDSWheels()[2];
		float grip = rear.fCoefficients[2];
		Race.Hold(150, KeyCode.UpArrow);
		if (surface == "track")
		{
			Assert.Equal(1, rear.tyreTemperature);
			Assert.Equal(rear.originalB2 * 0.1f, rear.fCoefficients[2], 2);
			Assert.Equal(rear.originala2 * 0.1f, rear.dCoefficients[2], 2);
			Assert.Equal(rear.maxSlipLower * 0.1f, rear.maxSlipBase, 4);
		}
		else
		{
			Assert.Equal(0, rear.tyreTemperature);
			Assert.Equal(grip, rear.fCoefficients[2]);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheSuspensionFollowsTheMassFractionAndIsRedoneWhilePlaying(bool centreOfMass)
	{
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			if (!centreOfMass)
			{
				s.carPrefab.GetComponent<IRDSCarControllInput>().COM = null;
			}
		});
		// Each of the four wheels carries a quarter of the car's mass, with or without a
		// centre-of-mass object.
		Assert.All(car.GetIRDSWheels(), w => Assert.Equal(0.25f, w.massInWheelFraction, 3));
		IRDSWheel wheel = car.GetIRDSWheels()[0];
		WheelCollider collider = wheel.GetComponent<WheelCollider>();
		// spring = mass × fraction × 9.81 × springForceRatio. For a 1200 kg car that is 1200 ×
		// 0.25 × 9.81 = 2943 N times the ratio, and the damper is that spring × dampingRatio / 10.
		float spring = car.GetComponent<Rigidbody>().mass * wheel.massInWheelFraction * 9.81f * wheel.springForceRatio;
		Assert.Equal(spring, collider.suspensionSpring.spring, 0);
		Assert.Equal(spring * wheel.suspensionDampingRatio / 10, collider.suspensionSpring.damper, 1);
		// Each setter rewrites the wheel collider at once. Doubling the fraction doubles the
		// spring, and ratio 1 then gives back the first spring, which only holds if the prefab's
		// ratio is 0.5.
		wheel.SetMassFraction(wheel.massInWheelFraction * 2);
		Assert.Equal(spring * 2, collider.suspensionSpring.spring, 0);
		wheel.SetDampingRatio(0.35f);
		Assert.Equal(spring * 2 * 0.35f / 10, collider.suspensionSpring.damper, 1);
		wheel.SetSuspensionTravel(0.3f);
		Assert.Equal(0.3f, collider.suspensionDistance);
		wheel.SetRadius(0.4f);
		Assert.Equal(0.4f, collider.radius);
		wheel.SetSpringForceRatio(1);
		Assert.Equal(spring, collider.suspensionSpring.spring, 0);
	}

	[Fact]
	public void CoefficientSettersTakeOnlyFullArraysAndResetTheWearReference()
	{
		IRDSWheel wheel = Race.Solo().GetIRDSWheels()[0];
		// A three-element array is ignored. A full array becomes the reference (originalB2 =
		// 2000), and the live value starts at 90% of it, 1800. For the lateral array, 1500 gives
		// 1350 live, with the 150 gap kept in tyreWarma2.
		float[] shortArray = { 1, 2, 3 };
		float[] longitudinal = (float[])wheel.fCoefficients.Clone();
		wheel.SetBCoefficients(shortArray);
		Assert.Equal(longitudinal, wheel.fCoefficients);
		longitudinal[2] = 2000;
		wheel.SetBCoefficients(longitudinal);
		Assert.Equal(2000, wheel.originalB2);
		Assert.Equal(1800, wheel.fCoefficients[2], 2);
		float[] lateral = (float[])wheel.dCoefficients.Clone();
		lateral[2] = 1500;
		wheel.SetACoefficients(lateral);
		Assert.Equal(1500, wheel.originala2);
		Assert.Equal(1350, wheel.dCoefficients[2], 2);
		Assert.Equal(150, wheel.tyreWarma2, 2);
		float[] aligning = (float[])wheel.cCoefficients.Clone();
		aligning[0] = 3;
		wheel.SetCCoefficients(aligning);
		Assert.Equal(3, wheel.cCoefficients[0]);
		// After cCoefficients[0] changes to 3, CalcMz must still give a number rather than NaN.
		Assert.False(float.IsNaN(wheel.CalcMz()));
	}

	[Fact]
	public void TuningSettersChangeTheBaseValuesWhilePlayingAndTheLiveOnesInEditMode()
	{
		// Before play, the setters called on the prefab change the fields directly. After play,
		// GetOriginalPower still gives the prefab's 250000.
		RaceScene scene = RaceScene.Build();
		IRDSDrivetrain prefab = scene.carPrefab.GetComponent<IRDSDrivetrain>();
		IRDSWheel prefabWheel = scene.carPrefab.GetComponentsInChildren<IRDSWheel>()[0];
		prefab.SetMaxPower(250000);
		prefab.SetMinRPM(900);
		prefabWheel.SetCamberAngle(-1);
		prefabWheel.SetMaxSteeringAngle(30);
		Assert.Equal(250000, prefab.maxPower);
		Assert.Equal(900, prefab.mimRPM);
		Assert.Equal(-1, prefabWheel.camberAngle);
		Assert.Equal(30, prefabWheel.maxSteeringAngle);
		scene.settings.numberOfAiCars = 0;
		Host.Play();
		Host.Step(100);
		IRDSDrivetrain drivetrain = Drivetrain(Race.Player());
		IRDSWheel wheel = Race.Player().GetIRDSWheels()[0];
		Assert.Equal(250000, drivetrain.GetOriginalPower());
		// The car is idling, so turbo pressure is zero, as the turbo test shows, and maxTorque and
		// maxPower can be compared unboosted. One frame after the setters run, the drivetrain and
		// wheel read the new values, and camber reads the same through GetCamberAngle and the
		// field.
		drivetrain.SetMaxTorque(500);
		drivetrain.SetMaxPower(200000);
		drivetrain.SetMinRPM(1000);
		wheel.SetCamberAngle(-2);
		wheel.SetMaxSteeringAngle(20);
		Host.Step(1);
		Assert.Equal(500, drivetrain.maxTorque);
		Assert.Equal(200000, drivetrain.maxPower);
		Assert.Equal(1000, drivetrain.mimRPM);
		Assert.Equal(-2, wheel.GetCamberAngle());
		Assert.Equal(-2, wheel.camberAngle);
		Assert.Equal(20, wheel.maxSteeringAngle);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void PlayerControlsDriveFromKeysOrAxesOnlyWithPlayerInput(bool digital, bool playerInput)
	{
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			s.settings.controlDigital = digital;
			s.settings.automaticGearShifting = false;
		});
		IRDSCarControllInput input = car.GetCarInputs();
		input.enablePlayerInput = playerInput;
		Host.Step(60);
		Input.SetKey(KeyCode.UpArrow, true);
		Input.SetKey(KeyCode.RightArrow, true);
		Input.SetAxis("Vertical1", 0.5f);
		Input.SetAxis("Horizontal", -0.3f);
		Host.Step(1);
		// Digital control takes the keys (throttle 1, right steer 1), and analog takes the axes
		// (0.5 and -0.3). Without player input both stay 0 and A does not shift. With input,
		// gearWanted rises to 3 and the ShiftDown button brings it back to 2; without input it
		// simply stays at 2.
		float throttle = playerInput ? (digital ? 1 : 0.5f) : 0;
		Assert.Equal(throttle, input.throttleInput);
		Assert.Equal(playerInput ? (digital ? 1 : -0.3f) : 0, input.steerInput);
		Race.Hold(3, KeyCode.A);
		Assert.Equal(playerInput ? 3 : 2, input.GetDrivetrain().gearWanted);
		Input.SetButton("ShiftDown", true);
		Host.Step(3);
		Assert.Equal(2, input.GetDrivetrain().gearWanted);
	}

	[Fact]
	public void TheControllersSlipIsTheWheelsAverage()
	{
		IRDSCarControllerAI car = Race.Solo();
		Host.Step(60);
		foreach (IRDSWheel wheel in car.GetIRDSWheels())
		{
			// Every wheel's slipVelo is set to 2, and FixedUpdate is sent straight to the car
			// twice. The slip the controller reports must then be their average, 2.
			wheel.slipVelo = 2;
		}
		car.gameObject.SendMessage("FixedUpdate");
		car.gameObject.SendMessage("FixedUpdate");
		Assert.Equal(2, car.GetCarInputs().GetSlipVelo(), 4);
	}

	[Fact]
	public void ThePeakSlipsComeFromTheTableEntryOfTheLoad()
	{
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			foreach (IRDSWheel w in s.carPrefab.GetComponentsInChildren<IRDSWheel>())
			{
				// springForceRatio 10 stiffens every wheel's spring before play. The spring value
				// read below is taken from the collider, so the lookup uses whatever spring that
				// ratio produced.
				w.springForceRatio = 10;
			}
		});
		Host.Step(60);
		IRDSWheel wheel = car.GetIRDSWheels()[0];
		float maxSpring = wheel.GetComponent<WheelCollider>().suspensionSpring.spring;
		// The load picks a fractional entry of slipA. For example, a normal force of 3150 against
		// a spring of 60000 gives 315000/60000 − 1 = 4.25, so k = 4 and the peak lies a quarter of
		// the way from slipA[4] to slipA[5]. The NotEqual check makes sure the two entries differ,
		// so a wrong interpolation would not pass.
		float position = wheel.GetNormalForce() * 100 / maxSpring - 1;
		int k = (int)position;
		float expected = Mathf.Lerp(wheel.slipA[k], wheel.slipA[k + 1], position - k);
		Assert.NotEqual(wheel.slipA[k], wheel.slipA[k + 1]);
		Assert.Equal(expected, wheel.maxAngleLower, 5);
	}
}
