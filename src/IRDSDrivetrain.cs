using UnityEngine;

/// <summary>
/// Engine and drivetrain for one car. It needs a child named "FuelTank" with a Rigidbody; without
/// one, FixedUpdate does no engine work at all.
/// </summary>
public class IRDSDrivetrain : MonoBehaviour
{
	// **** Our IRDSEngine Variables **** 
	public bool  fuelConsume = true;
	public float  finalDriveRatio = 3.23f;
	public float  mimRPM = 800f;												// The cars Mimimum RPM
	public float  maxRPM = 6400f;												// The cars Max RPM	
	public float  maxTorque = 664f;												// The cars Maximum Tork
	public float  torqueRPM = 4000f;											// The RPM at which the IRDSEngine should output its max Tork,
	public float  growlPSI = 15f;
	public float  turboRPM = 7000f;
	public float  maxPower = 317000f;												// The cars Maximum Horse Power
	public float  powerRPM = 5000f;												// The RPM at which the IRDSEngine should output its max Power 
	public float  engineInertia = 0.3f;
	public float  engineBaseFriction = 25f;										// The normal Engine Friction
	public float  engineRPMFriction = 0.02f;									// The RPM depandant Engine Friction
	public Vector3  engineOrientation = Vector3.forward;						// The Engine Torque Direction
	public float  differentialLockCoefficient = 0;
	public float shiftUpRpmPercent = 1f;
	public float shiftDownRpmPercent = 0.5f;
	public bool automaticTransmission = true;
	/// <summary>
	/// Index 0 is reverse, 1 is neutral and 2 is first gear, so the default gear of 2 starts in
	/// first.
	/// </summary>
	public float[] gearRatios;			// The cars Gear Ratio in the form [Reverse, Neutral, 1st Gear, 2nd Gear, etc..]
	public int gear = 2;
	public bool automaticClucth = true;
	public float ShiftSpeed = 0.3f;
	public float engineStartingTime = 0.5f;
	public float engineCrankTime = 0.6f;
	/// <summary>
	/// Scales the nitro and fuel-mass drain per unit of output for each fixed step.
	/// </summary>
	private const float FuelDrainRate =  																			0.000069298833651761206762086388821f;
	public float fuelConsumptionMultiplier = 1f;
	public float nitroFuel = 100;
	public float nitroBoostDurability = 0.5f;
	public bool useNitro = true;
	//**** The IRDSEngine Variables ****
	public float rpm;
	public float turboAirPresure;
	public float maxTurboAirPresure;
	private float originalMinRPM;
	public float originalPower;
	private float originalTorque;
	public IRDSWheel[] driveWheels;
	private const float LitresPerGallon = 3.7854118f;
	public Transform fuelTank;
	public float clutchInput;
	//** Smoothing
	private float customRpm;
	private float RelRpm;
	public float V8EngineStall;
	public float EngineStall;
	public float HorsePowert;
	public float HorsePowerMit;
	public float outputValue;
	private Rigidbody body;
	public int gearWanted;
	public float lastTimeShifted;
	public float lastStartEngineTime;
	public bool startEngine;
	float Sqr(float x)
	{
		return x * x;
	}
	//Returns IRDSEngine RPM for GUI
	public float GetRPM()
	{
		return rpm;
	}

	//Returns Currant Power
	public float GetCurrentPower()
	{
		return HorsePowerMit;
	}

	public float GetOriginalPower()
	{
		return originalPower;
	}

	//Returns Currant Gear
	public int GetGear()
	{
		return gear;
	}

	//Returns The Maximum Power
	public float GetMaxPower()
	{
		return maxPower;
	}

	//Returns the RPM at which the IRDSEngine outputs it's Max Power
	public float GetPowerRPM()
	{
		return powerRPM;
	}
	
	//Gets Air Presure from Turbo
	public float GetPSI()
	{
		return growlPSI;
	}
	
	//Returns Array (Rasio) of the Gears  in the form [Reverse, Neutral, 1st Gear, 2nd Gear, etc..]
	public float[] GetGearRatios()
	{
		return gearRatios;
	}
	
	//Returns Currant Final Drive Rasio
	public float GetFinalDriveRatio()
	{
		return finalDriveRatio;
	}
	
	//Returns The IRDSEngines Maximum RPM
	public float GetMaxRPM()
	{
		return maxRPM;
	}
	
	//Returns The IRDSEngines Maximum Tork
	public float GetMaxTorque()
	{
		return maxTorque;
	}

	public float GetOriginalTorque()
	{
		return originalTorque;
	}
	
	//Returns The IRDSEngines Mimimum RPM
	public float GetMinRPM()
	{
		return mimRPM;
	}

	public float GetOriginalMinRPM()
	{
		return originalMinRPM;
	}

	//Get Engine Normal Friction
	public float GetEngineBaseFriction()
	{
		return engineBaseFriction;
	}

	//Returns The RPM depandant Engine Friction
	public float GetEngineRPMFriction()
	{
		return engineRPMFriction;
	}
	
	//Returns The Engine Torque Direction
	public Vector3 GetEngineOrientation()
	{
		return engineOrientation;
	}
	
	//Returns The Differential Lock Coefficient
	public float GetDifferentialLockCoefficient()
	{
		return differentialLockCoefficient;
	}
	public float GetEngineInertia()
	{
		return engineInertia;
	}

	public float GetTurboAirPresure()
	{
		return turboAirPresure;
	}

	public float GetTurboRPM()
	{
		return turboRPM;
	}

	public bool GetFuelConsume()
	{
		return fuelConsume;
	}
	//Sets a normal Engine Firction
	public void SetEngineBaseFriction(float Value)
	{
		engineBaseFriction = Value;
	}
	
	//Sets a normal RPM Firction	
	public void SetEngineRPMFriction(float Value)
	{
		engineRPMFriction = Value;
	}
	
	//Sets the Engine Torgue Direction
	public void SetEngineOrientation(Vector3 Value)
	{
		engineOrientation = Value;
	}
	
	//Sets The Differential Lock Coefficient
	public void SetDifferentialLockCoefficient(float Value)
	{
		differentialLockCoefficient = Mathf.Clamp(Value, 0, 100);	
	}
	public void SetEngineInertia(float Value)
	{
		engineInertia = Value;
	}
	
	//Sets the Turbo RPM
	public void SetTurboRPM(float Value)
	{
		turboRPM = Value;
	}

	public void SetFuelConsume(bool flag)
	{
		fuelConsume = flag;
	}
	//Sets The RPM at which the IRDSEngine Outputs its Max Tork
	public void SetTorqueRPM(float Value)
	{
		torqueRPM = Value;
	}
	
	//Sets the Minimum IRDSEngine RPM
	public void SetMinRPM(float Value)
	{
		// While playing, FixedUpdate rebuilds mimRPM from originalMinRPM every step, so the base
		// value is the one that has to change. Before play, Start copies mimRPM into the base
		// value.
		if(Application.isPlaying)
			originalMinRPM = Value;
		else
			mimRPM = Value;
	}
	
	//Sets the Maximum IRDSEngine RPM
	public void SetMaxRPM(float Value)
	{
		maxRPM = Value;
	}
	
	//Set the Final Drive Rasio
	public void SetFinalDriveRatio(float Value)
	{
		finalDriveRatio = Value;
	}
	
	//Sets a new Gear Ratios 
	public void SetGearRatios(float[] Value)
	{
		gearRatios = Value;
	}
	
	//Sets the Turbo Air Presure
	public void SetTurboPSI(float Value)
	{
		growlPSI = Value;
	}
	
	//Sets the RPM at which the IRDSEngine outputs its Max Powe
	public void SetPowerRPM(float Value)
	{
		powerRPM = Value;
	}
	
	//Sets a The Maximum IRDSEngine Power
	public void SetMaxPower(float Value)
	{
		// While playing, maxPower is recomputed every step as originalPower times the turbo
		// factor, so only the base value lasts.
		if(Application.isPlaying)
			originalPower = Value;
		else
			maxPower = Value;
	}
	
	//Sets a new Gear
	public void SetGear(int Value)
	{
		gear = Value;
	}
	
	//Sets a The Maximum IRDSEngine Tork
	public void SetMaxTorque(float Value)
	{
		// Same rule as SetMaxPower: while playing, maxTorque is rebuilt from originalTorque every
		// step.
		if(Application.isPlaying)
			originalTorque = Value;
		else
			maxTorque = Value;
	}
	
	//Returns Automatic Transmission Mode
	public bool GetAutomatic()
	{
		return automaticTransmission;
	}
	
	//Sets Automatic Transmission Mode
	public void SetAutomatic(bool Value)
	{
		automaticTransmission = Value;
	}
	
	float CalcEngineTorque()
	{
		float curTorque;
		// Below torqueRPM the curve is an inverted parabola that peaks at maxTorque. For example,
		// rpm 2000 with torqueRPM 4000 gives 664 * (1 - 0.25) = 498.
		if(rpm < torqueRPM)
		{
			curTorque = maxTorque * (-Sqr(rpm / torqueRPM - 1) + 1);
		}
		else
		{
			// This is the torque that gives maxPower at powerRPM. For example, 317000 / (5000 * 2π
			// / 60 = 523.6) ≈ 605.
			float horsepowerTorque = maxPower / ((powerRPM * 2 * Mathf.PI / 60));
			// This fits a parabola through maxTorque at torqueRPM and horsepowerTorque at
			// powerRPM. The denominator is -(powerRPM - torqueRPM)², so the two RPMs must differ.
			float scale = (maxTorque - horsepowerTorque) / (2 * torqueRPM * powerRPM - Sqr(powerRPM) - Sqr(torqueRPM));
			float toq = scale * Sqr(rpm - torqueRPM) + maxTorque;
			curTorque = toq > 0 ? toq : 0;
		}
		//Limit IRDSEngine RPM
		if(rpm > maxRPM)
		{
			// Above maxRPM the engine gives no torque.
			curTorque = 0;
			curTorque *= maxRPM / (rpm * 100);
			if(curTorque < 0)
			{
				curTorque = 0;
			}
		}
		//Gas Check
		if(rpm <= 10)
		{
			// An rpm of 10 or less counts as not running.
			curTorque = 0;
		}
		//****** Start Of Nitro ****************************
		if(useNitro && nitroFuel > 0)
		{
		// The boost is 3 × durability, but never below 1.1. The default of 0.5 gives 1.5×. Drain
		// grows with the boosted torque.
		curTorque *= Mathf.Clamp(3*nitroBoostDurability , 1.1f, 
		                         float.MaxValue);
		nitroFuel -= curTorque * FuelDrainRate * 
			Time.fixedDeltaTime * Mathf.Clamp(nitroBoostDurability, 0.1f,
		                                                float.MaxValue) * 10;
		}
		//*******End Of Nitro**************************

		//Consume Fuel
		HorsePowerMit = curTorque * 2 * Mathf.PI * rpm / 60/ 745.6999f;

		// The fuel tank's Rigidbody mass stands for the fuel left. It only drains while the mass
		// is at least 0.1.
		if(fuelTank != null && fuelTank.rigidbody.mass >= 0.1f && fuelConsume)
		fuelTank.rigidbody.mass -= HorsePowerMit * FuelDrainRate * 
			Time.fixedDeltaTime * fuelConsumptionMultiplier;

		//End Of Fuel Consumption
		
		if(nitroFuel < 0)
		{
		nitroFuel = 0;
		}
		
		return curTorque;
	}

	void Awake()
	{
	fuelTank = transform.FindChild("FuelTank");
	}
	void Start()
	{
		body = rigidbody;
		// These base values are snapshotted once. FixedUpdate derives the live maxPower, maxTorque
		// and mimRPM from them each step.
		originalPower = maxPower;
		originalTorque = maxTorque;
		originalMinRPM = mimRPM;
		differentialLockCoefficient = Mathf.Clamp01(differentialLockCoefficient);
	}
	/// <summary>
	/// Any collision takes a kinematic car back into physics.
	/// </summary>
	void OnCollisionEnter()
	{
		if(body.isKinematic)
			body.isKinematic = false;
	
	}
	void FixedUpdate()
	{
		CheckStartEngine();
		if(fuelTank != null)
		{
			//Stall IRDSEngine
			EngineStall = Mathf.Clamp01(EngineStall);

			// Running out of fuel, or an rpm below 10, stalls the engine. Rpm, idle and
			// EngineStall all drop to zero.
			if(fuelTank.rigidbody.mass >= 0.001f && rpm >= 10)
			mimRPM = originalMinRPM;
			else
			{
				EngineStall = 0;
				rpm = 0;
				mimRPM = 0;
			}

			// RelRpm follows EngineStall by 0.05 per step, so going from 0 to 1 takes 20 steps.
			if(RelRpm < EngineStall)
			RelRpm += 0.05f;
			else
			RelRpm -= 0.05f;
		
			RelRpm = Mathf.Clamp01(RelRpm);

			//Turbo Growl
			turboAirPresure =  Mathf.Lerp(0, CalcTurbo() , RelRpm);

			//Max Turbo PSI
			if(maxTurboAirPresure < turboAirPresure)
			{
				maxTurboAirPresure = turboAirPresure;
			}
			//Max IRDSEngine RPM
			if(HorsePowert < rpm)
			{
				HorsePowert = rpm;
			}
		
			//Apply Power To wheels
			float totalPower = (14.7f + turboAirPresure) / 14.7f;
			//Boost
			maxPower = originalPower * totalPower; 
			maxTorque = originalTorque * totalPower;
				
			// A ratio of 0, as in neutral, sends the step down the free-revving branch below.
			float gearRatio = gearRatios[gear] * finalDriveRatio;
			// Reflected inertia grows with the square of the overall ratio.
			float drivetrainInertia = engineInertia * Sqr(gearRatio);
			float frictionTorque = (engineBaseFriction + rpm * engineRPMFriction);
			// Engine torque is scaled by the larger of EngineStall and V8EngineStall, and both are
			// kept in 0..1.
			float torque = (CalcEngineTorque() + Mathf.Abs(frictionTorque)) * (EngineStall>V8EngineStall?EngineStall:V8EngineStall);
			
			outputValue = 0;
			//Set Shifting Clutch For both Mode
			if(automaticClucth)
			{
				// The automatic clutch engages by 0.05 per step. It drops to zero near idle, at
				// 1.1 × mimRPM or below, so the engine cannot be dragged under idle.
				clutchInput += 0.05f;
				if(rpm <= mimRPM* 1.1f)
				clutchInput = 0;
				clutchInput = Mathf.Clamp01(clutchInput);
			}

			// A clutch below 0.3 counts as disengaged.
			if(gearRatio == 0 || clutchInput < 0.3f)
			{
				//Neutral
				float wheelTorque = (torque - frictionTorque) / engineInertia;
				// customRpm is in rad/s, and 9.549296 = 60 / 2π converts it to rpm. Over maxRPM,
				// it is pulled back to 90% of maxRPM.
				if((customRpm * 9.549296f) > maxRPM)
				{
					customRpm = (maxRPM /9.549296f) * 0.9f;
				}
					
				customRpm += wheelTorque *  Time.deltaTime;
				
				// Wheel drive inputs are cleared so the wheels do not keep the last engaged step's
				// torque.
				foreach	(IRDSWheel wheel in driveWheels)
				{
					wheel.engineFrictionTorque = 0;
					wheel.RRC = 0;
					wheel.totalTorque = 0;
				}
				//Spin IRDSEngine
				Vector3 torqueVector = -engineOrientation * torque;
				if(!float.IsNaN(torqueVector.sqrMagnitude))
				body.AddTorque(torqueVector);
			}
			else
			{
				// At near standstill with zero EngineStall, no drive torque reaches the wheels.
				if( body.velocity.sqrMagnitude <= 1f && EngineStall == 0)
				torque = 0;

				// driveWheels must already be filled, for example by SetDrivetrain.
				float wheelProportion = 1f / driveWheels.Length;
				float averageVelocity = 0;
				foreach(IRDSWheel wheel in driveWheels)
				averageVelocity += wheel.angularVelocity * wheelProportion;
				foreach	(IRDSWheel wheel in driveWheels)
				{
					// Locking pulls each wheel toward the mean wheel speed, more strongly at
					// higher coefficients.
					float locking = (averageVelocity - wheel.angularVelocity) * differentialLockCoefficient;
					wheel.engineFrictionTorque = drivetrainInertia * wheelProportion;
					wheel.RRC = frictionTorque * Mathf.Abs(gearRatio) * wheelProportion;
					wheel.totalTorque = torque * gearRatio * wheelProportion + locking * clutchInput;
					//IRDSEngine Power Meter
					outputValue += wheel.totalTorque * wheelProportion;
				}
				float rpmVelocity =0;
				// The engine speed follows the wheel speed times the ratio, damped over about
				// three frames.
				customRpm = Mathf.SmoothDamp(customRpm, averageVelocity * gearRatio, ref rpmVelocity, Time.deltaTime * 3f);
			}
			// A negative ratio, as in reverse, flips the sign of the power meter.
			outputValue *= Mathf.Sign(gearRatio);
		
			rpm = customRpm * 9.549296f;
			// In first gear or reverse, idle is raised by EngineStall × maxRPM / 3. At 1 with 6400
			// that adds about 2133 rpm. The fuel check at the top of the step resets it.
			if(gear == 2 || gear == 0)
			mimRPM += EngineStall * maxRPM / 3f;

			if(rpm < 10 && !automaticClucth)
			rpm = 0;
			else
			V8EngineStall = (1 - (rpm / mimRPM)+ Random.Range(0f, 0.01f))*10;

			if(float.IsNaN(V8EngineStall))
			V8EngineStall = 0;
			//Smooththing For CLutch
			V8EngineStall = Mathf.Clamp(V8EngineStall, 0, 1);
			
			//RPM Smoothing 
			if(rpm < mimRPM && automaticClucth ||  rpm < mimRPM && 
			   !automaticClucth && EngineStall > 0.5f)
				rpm =(mimRPM);

			// Shifting runs after rpm is settled for this step.
			DoGearShifting();
		}
		
	}

	//Start Engine
	public void CheckStartEngine()
	{
		if(startEngine)
		{
			// For the first engineCrankTime seconds, random torque shakes the body. After that,
			// for engineStartingTime seconds, customRpm gains 10 rad/s per step, up to 2.5 × the
			// base idle. For example, 800 gives a cap of 2000 rpm.
			if(Time.time-lastStartEngineTime < engineCrankTime)
			{
				Vector3 torqueVector = -engineOrientation * Random.Range(-maxTorque*10,maxTorque*10);
				if(!float.IsNaN(torqueVector.sqrMagnitude))
				body.AddTorque(torqueVector);
			}else
			{
				if(Time.time-lastStartEngineTime < engineStartingTime+ engineCrankTime)
				{
					customRpm += 10 ;
					customRpm = Mathf.Clamp(customRpm, 0, ((originalMinRPM * 2.5f) / 9.549296f));
					V8EngineStall += 0.25f;
				}else
				startEngine = false;
			}
		}
	}

	public void StartEngine()
	{
		// The engine can only be started when it is below 100 rpm.
		if(rpm < 100)
		{
			startEngine = true;
			lastStartEngineTime = Time.time;
		}
	}
	public void changeGearToTarget(int wantedGear, float shiftSpeed)
	{
		// This only sets the target. DoGearShifting moves gear toward it.
		gearWanted = wantedGear;
	}
	void DoGearShifting()
	{
		// Every shift passes through neutral (index 1) first, so a change takes at least 2 ×
		// ShiftSpeed seconds, 0.6 s at the default.
		if((Time.time - lastTimeShifted) > ShiftSpeed && gear != gearWanted)
		{
			//Start Change IRDSGear	
			if(gear != 1)
			{
				gear = 1;
				lastTimeShifted = Time.time;
			}
			else
			{
				//End Change IRDSGear	
				if(gear != gearWanted)
				{
					gear = gearWanted;
					lastTimeShifted = Time.time;
				}
			}
		}
	}
	//Shift Gear Up
	public void ShiftUp()
	{
		if (gearWanted < gearRatios.Length - 1)
		{
			// With a manual clutch, the target only changes while the clutch is below 0.3.
			if(automaticClucth || clutchInput < 0.3f)
			{
				gearWanted += 1;
			}
		}
	}

	//Shift Gear Down
	public void ShiftDown()
	{
		// Index 0, reverse, is the lowest target.
		if (gearWanted > 0)
		{
			if(automaticClucth || clutchInput < 0.3f)
			{
				gearWanted -= 1;
			}
		}
	}

	float CalcTurbo()
	{
		float pressure;
		if(rpm < turboRPM)
		{
			// Boost follows the same rising parabola as torque, reaching growlPSI at turboRPM and
			// holding it above that.
			pressure = growlPSI * (-Sqr(rpm / turboRPM - 1) + 1);
		}
		else
		{
			pressure = growlPSI > 0 ? growlPSI : 0;
		}
		//Limit IRDSEngine RPM
		if(rpm > maxRPM)
		{
			pressure = growlPSI;
			if(pressure < 0)
			{
				pressure = 0;
			}
		}
		//Gas Check
		if(rpm < 0)
		{
			pressure = 0;
		}
		return pressure;
	}

	/// <summary>
	/// pos 0 drives the front wheels, 1 the rear and 2 all wheels. Any other value leaves
	/// driveWheels as it was and returns the unassigned label.
	/// </summary>
	public string SetDrivetrain(int pos)
	{
		string drivetrain = "Not Asigned!";
		int counterRear = 0;
		int counterFront = 0;
		IRDSCarControllInput carController = GetComponent<IRDSCarControllInput>();

		// Without a controller, driveWheels is left untouched.
		if(!carController)
		return drivetrain;

		foreach(IRDSWheel wheel in carController.iRDSWheels)
		{
			if(wheel.wheelPosition =="FR" || wheel.wheelPosition=="FL")
				counterFront ++;

			if(wheel.wheelPosition =="RR" || wheel.wheelPosition=="RL")
				counterRear ++;
		}
		switch(pos)
		{
		case 0:
			driveWheels = new IRDSWheel[counterFront];
			drivetrain = "FWD";
			break;
		case 1:
			driveWheels = new IRDSWheel[counterRear];
			drivetrain = "RWD";
			break;
		case 2:
			driveWheels = new IRDSWheel[counterRear + counterFront];
			drivetrain = "AWD/4x4";
			break;
		}

		int x=0;
		foreach(IRDSWheel wheel in carController.iRDSWheels)
		{
			switch(pos)
			{
			case 0:
				if(wheel.wheelPosition =="FR" || wheel.wheelPosition=="FL")
				{
					driveWheels[x] = wheel;
					x++;
				}
				break;
			case 1:
				if(wheel.wheelPosition =="RR" || wheel.wheelPosition=="RL")
				{
					driveWheels[x] = wheel;
					x++;
				}
				break;
			case 2:
				{
					// All-wheel drive takes every wheel in the controller's order, whatever its
					// position.
					driveWheels[x] = wheel;
					x++;
				}
				break;
			}
		}
		// Wheels the new layout drops keep none of the drive values FixedUpdate last wrote into them.
		foreach(IRDSWheel wheel in carController.iRDSWheels)
		{
			if(System.Array.IndexOf(driveWheels, wheel) < 0)
			{
				wheel.engineFrictionTorque = 0;
				wheel.RRC = 0;
				wheel.totalTorque = 0;
			}
		}

		return drivetrain;
	}
	//Get Drivetrain
	public string GetDrivetrain()
	{
		// The label is worked out from the positions in driveWheels. An empty set gives the
		// unassigned label.
		int counterRear = 0;
		int counterFront = 0;
		foreach(IRDSWheel wheel in driveWheels)
		{
			if(wheel.wheelPosition =="FR" || wheel.wheelPosition=="FL")
				counterFront ++;
		
			if(wheel.wheelPosition =="RR" || wheel.wheelPosition=="RL")
				counterRear ++;
		}
		if(counterFront > 0 && counterRear == 0)
		return "FWD";
		else if(counterFront == 0 & counterRear > 0)
		return "RWD";
		else if(counterFront > 0 && counterRear > 0)
		return "AWD/4x4";
		return "Not Asigned!";
	}
}
