/*
 * Runs a car's per-step driving logic on a Rigidbody. Awake collects the drivetrain, wheels and
 * sibling components and labels each wheel by quadrant. Start derives the wheel mass fractions,
 * the inertia tensor and the top speed from that setup. Each FixedUpdate turns the body velocity
 * into local space and speed, then carController filters throttle, shifts gears automatically and
 * pushes brake, handbrake and assisted steering to every wheel, followed by ESC braking. Filters
 * share bodyVelocity, carSpeed and the wheel indices, so they depend on that order; without a
 * drivetrain the control step never runs.
 */
using UnityEngine;

public class IRDSCarControllInput : MonoBehaviour {		//Main Car Class
	

	public IRDSWheel[] iRDSWheels;
	
	// Setting Value
	public float inputBrake;
	
	public Transform COM;
	
	public float steerInput;
	
	public float hBrakeInput;
	
	public float inputSteerP;
	
	/// <summary>
	/// Each flag is reset to false at the start of its filter on every step and set only when that
	/// filter changes the input.
	/// </summary>
	public bool absTriggered, escTriggered, tclTriggered, steerHelpTriggered;

	/// <summary>
	/// Steering offset that SteerHelp carries across physics steps, kept within -1..1.
	/// </summary>
	public float clampFactor;
	
	public bool carPilot;

	public float topSpeed;
	
	public float absSlipLimit = 0.45f;

	/// <summary>
	/// tractionFilter cuts throttle once the worst drive-wheel slip times (1 - this) exceeds 1, so
	/// 0.8 allows normalized slip up to 5; zero disables traction control.
	/// </summary>
	public float tclSlipLimit = 0.8f;

	/// <summary>
	/// Below this carSpeed tractionFilter returns the throttle unchanged.
	/// </summary>
	public float tclMinSpeed = 0.001f;

	/// <summary>
	/// Brake amount applied to one rear wheel by escFilter; zero disables ESC.
	/// </summary>
	public  float escFactor = 0.5f;

	/// <summary>
	/// Zero disables SteerHelp; it also scales the countersteer term and raises the slip threshold
	/// as it approaches 1.
	/// </summary>
	public float steerHelpFactor = 0.5f;

	/// <summary>
	/// Seconds over which throttle ramps from zero back to full after a shift, in automatic mode
	/// above gear 2.
	/// </summary>
	public float shiftThrottleDelay = 0.8f;

	public float inertiaFactor = 1;

	public float inputClutch;
	
	private bool goPits;
	
	public bool startEngine;
	
	/// <summary>
	/// Starts far in the past so the first start request is not held back by the crank and starting
	/// time window.
	/// </summary>
	public float lastEngineStart = - 100;
	
	public bool grassSound;
	
	public bool gravelSound;
	
	public IRDSSoundController soundController;
	
	public IRDSWing[] wings;
	
	public IRDSCarVisuals carVisuals;
	
	public IRDSAerodynamicResistance airResistance;
	
	public IRDSAntiRollBar[] antirollbars;
	
	public IRDSCarDamage carDamage;
	
	public IRDSPlayerControls playerControls;

	// Getting Vaule
	private bool onGround = true;
	private bool onTrack = true;
	public float throttleInput;
	private float slipVelo;
	
	private Transform myTransform;
	/// <summary>
	/// Max steering angle of the last wheel with a nonzero one; SteerHelp divides the drift angle
	/// by twice this.
	/// </summary>
	public float angle;
	public bool absEnable = true;
	public bool escEnable = true;
	public bool tclEnable = true;
	public bool steerHelpEnable = true;
	public Rigidbody body;
	
	private float tcslip;
	private float carSpeed;
	private IRDSDrivetrain drivetrain;
	private float currentCarAngle;

	/// <summary>
	/// Rigidbody velocity in the car's local space: z is forward, x is sideways.
	/// </summary>
	public Vector3 bodyVelocity;

	public bool auto1, auto2, auto3;
	
	/// <summary>
	/// Filled by findIRDSWheelsPosition; escFilter brakes through the rear two.
	/// </summary>
	private int FLindex, FRindex, RLindex, RRindex;
	public bool inputDigital;

	public bool enablePlayerInput;

	public bool isSteeringWheelDynamics;

	private float respawnTimer = 1.0f;

	/// <summary>
	/// Set by shiftUp and shiftDown and read by the throttle ramp after a shift.
	/// </summary>
	private float lastShiftTime;

	public bool activateNitro;
	public bool GetOnGround()
	{
		return onGround;
	}

	public bool GetOnTrack()
	{
		return onTrack; 
	}

	public float GetTopSpeed()
	{
		return topSpeed;
	}

	public float GetCarSpeed()
	{	
		return carSpeed;
	}

	public void SetCarSpeed(float speed)
	{
		carSpeed = speed;
	}

	public float GetTCLSlip()
	{
		return tclSlipLimit;
	}

	public void SetTCLSlip(float tclSlip)
	{
		tclSlipLimit = tclSlip;
		return;
	}

	public float GetABSSlip()
	{
		return absSlipLimit;
	}

	public void SetABSSlip(float absSlip)
	{
		absSlipLimit = absSlip;
		return;
	}

	public float GetTCLMinSPD()
	{
		return tclMinSpeed;
	}

	public void SetTCLMinSPD(float tclMinSPD)
	{
		tclMinSpeed = tclMinSPD;
		return;
	}

	public float GetescFactor()
	{
		return escFactor;
	}

	public void SetescFactor(float escfactor)
	{
		escFactor = escfactor;
		return;
	}

	public float GetSteerHelpFactor()
	{
		return steerHelpFactor;
	}

	public  void SetSteerHelpFactor(float SteerHelpfactor)
	{
		steerHelpFactor = SteerHelpfactor;
		return;
	}

	public void SetDigitalControl (bool digital)
	{
		inputDigital = digital;
	}

	public bool GetDigitalControl ()
	{
		return inputDigital;
	}
		 

	public float GetSlipVelo ()
	{
		return slipVelo;
	}

	public float GetBrakeInput ()
	{
		return inputBrake ;
	}

	public float GetMaxRpms ()
	{
		return drivetrain.maxRPM;
	}

	public float GetRpms ()
	{
		return drivetrain.rpm;
	}

	public float GetLastShiftTime()
	{
		return lastShiftTime;
	}

	public bool GetCarPilot()
	{
		return carPilot;
	}

	public void SetCarPilot(bool flag)
	{
		carPilot = flag;
	}

	/// <summary>
	/// Each input setter clamps to 0..1, except steering, which clamps to -1..1.
	/// </summary>
	public void setBrakeInput(float brake1)
	{
		inputBrake = Mathf.Clamp01(brake1);
		return;
	}

	public void setThrottleInput(float throttle)
	{
		throttleInput = Mathf.Clamp01(throttle);
		return;
	}

	public void setSteerInput (float SteerInput)
	{
		steerInput = Mathf.Clamp(SteerInput, -1, 1);
		return;
	}

	public void setHandBrakeInput(float Hbrake)
	{
		hBrakeInput = Mathf.Clamp01(Hbrake);
		return;
	}

	public void setClutchInput(float clutch)
	{
		inputClutch = Mathf.Clamp01(clutch);
		return;
	}

	public void StartEngine()
	{
		drivetrain.StartEngine();
		return;
	}

	public void SetRespawnTimer(float time)
	{
		respawnTimer = time;
		return;
	}

	public IRDSDrivetrain GetDrivetrain()
	{
		return drivetrain;
	}

	public IRDSWheel[] GetIRDSWheels()
	{
		return iRDSWheels;
	}

	public bool GetGoPits()
	{
		return goPits;
	}

	public void SetGoPits(bool _goPits)
	{
		goPits = _goPits;
	}

	public IRDSSoundController GetSoundController()
	{
		return soundController;
	}

	public IRDSWing[] GetWings()
	{
		return wings;
	}

	public IRDSCarVisuals GetCarVisuals()
	{
		return carVisuals;
	}

	public IRDSAerodynamicResistance GetAerodynamicResistance()
	{
		return airResistance;
	}

	public IRDSAntiRollBar[] GetAntiRollBars()
	{
		return antirollbars;
	}

	public IRDSCarDamage GetCarDamage()
	{
		return carDamage;
	}

	public IRDSPlayerControls GetPlayerControls()
	{
		return playerControls;
	}

	void Awake ()
	{
		drivetrain = GetComponent<IRDSDrivetrain>();
		body = GetComponent<Rigidbody>();
		myTransform = transform;
			
		// Wheels and the other components are looked up only when a drivetrain exists.
		if(drivetrain)
		{
			iRDSWheels = myTransform.GetComponentsInChildren<IRDSWheel>();
			// Labels must exist before Start, where CalcMassFraction matches wheels by them.
			findIRDSWheelsPosition();
			
			soundController = GetComponent<IRDSSoundController>();
			wings = GetComponents<IRDSWing>();
			carVisuals = GetComponent<IRDSCarVisuals>();
			airResistance = GetComponent<IRDSAerodynamicResistance>();
			antirollbars = GetComponents<IRDSAntiRollBar>();
			carDamage = GetComponent<IRDSCarDamage>();
			playerControls = GetComponent<IRDSPlayerControls>();
		}	
	}

	/// <summary>
	/// Load on an axle scales with the other axle's distance from the COM, so front wheels take the
	/// rear share. Example: front 1.5 and rear 1.0 give 0.6 and 0.4, so each front wheel gets 0.2
	/// and each rear wheel 0.3.
	/// </summary>
	void CalcMassFraction()
	{
		if(drivetrain)
		{
			float distFront = 0;
			float distRear = 0;
			// Without a COM transform the distances are measured from the car's own origin.
			Transform com = COM ? COM : transform;
			
			foreach(IRDSWheel wheel in iRDSWheels)
			{
				if(wheel.wheelPosition == "FR" || wheel.wheelPosition == "FL")
				{
					distFront = Mathf.Abs(com.InverseTransformPoint(wheel.transform.position).z);
				}
				
				if(wheel.wheelPosition == "RR" || wheel.wheelPosition == "RL")
				{
					distRear = Mathf.Abs(com.InverseTransformPoint(wheel.transform.position).z);
				}
			}
			
			var distTotal = distFront + distRear;
			distFront /= distTotal;
			distRear /= distTotal;
			
			foreach(IRDSWheel wheel in iRDSWheels)
			{
				if(wheel.wheelPosition == "FR" || wheel.wheelPosition == "FL")
				{
					wheel.massInWheelFraction = distRear / 2;
				}
				
				if(wheel.wheelPosition == "RR" || wheel.wheelPosition == "RL")
				{
					wheel.massInWheelFraction = distFront / 2;
				}
				
				// Each wheel recomputes its suspension after its mass fraction is set.
				wheel.SetSuspension();
			}

		}
	}

	void Start ()
	{
		CalcMassFraction();
		if(drivetrain)
		{
			// Automatic transmission always runs with an automatic clutch.
			if(drivetrain.automaticTransmission && !drivetrain.automaticClucth)
			{
				drivetrain.automaticClucth = true;
			}
		
			if(COM) 
			{
				// Each axis of the COM's local position is multiplied by the car's local scale.
				GetComponent<Rigidbody>().centerOfMass = new Vector3(COM.localPosition.x * transform.localScale.x, COM.localPosition.y * transform.localScale.y, COM.localPosition.z * transform.localScale.z);
			}	
			
			GetComponent<Rigidbody>().maxAngularVelocity = 10f;
			
			Vector3 carSize = CarSize();
			var mass = GetComponent<Rigidbody>().mass;
			// Solid-box formula 1/12 · m · (a² + b²) over two of the renderer bound dimensions.
			var tensorX = 1f/12f * mass * (carSize.x * carSize.x + carSize.z * carSize.z);
			var tensorY = 1f/12f * mass * (carSize.y * carSize.y + carSize.z * carSize.z);
			var tensorZ = 1f/12f * mass * (carSize.y * carSize.y + carSize.x * carSize.x);
			
			GetComponent<Rigidbody>().inertiaTensor = new Vector3(tensorY, tensorX, tensorZ);
			GetComponent<Rigidbody>().inertiaTensor *= inertiaFactor;
			GetComponent<Rigidbody>().useConeFriction = false;//using cone friction model caused lots of wobble and jitter
			
			foreach(IRDSWheel wheel in iRDSWheels)
			{
				angle = wheel.maxSteeringAngle != 0f ? wheel.maxSteeringAngle : angle;
			}
			
			// maxRPM over final drive times top gear gives wheel rpm; times 2πr gives metres per
			// minute; times 60/1000 gives km/h if tireRadius is in metres. Example: 7000 / (3.5 ·
			// 1.0) = 2000 rpm, and r = 0.3 gives about 226.
			topSpeed = drivetrain.maxRPM / (drivetrain.finalDriveRatio * drivetrain.gearRatios[drivetrain.gearRatios.Length - 1]) * iRDSWheels[0].tireRadius * 2 * Mathf.PI * 60 / 1000;
			}
			else
			{
				topSpeed = 10f;
			}
		}
	
	void FixedUpdate ()
	{
		//						Main Physics Loop
		if(startEngine && Time.time - lastEngineStart > drivetrain.engineCrankTime + drivetrain.engineStartingTime)
		{
			drivetrain.StartEngine();
			startEngine = false;
			lastEngineStart = Time.time;
		}

		if(body)
		{
			bodyVelocity = myTransform.InverseTransformDirection(body.velocity);
			// Absolute forward speed, so reversing also counts as positive.
			carSpeed = Mathf.Abs(bodyVelocity.z);
		}
		else
		{
			carSpeed = 0;
		}

		if(drivetrain)
		{
			carController();
		}
		
	}



	
	public void shiftUp()
	{
		lastShiftTime = Time.time;
		drivetrain.ShiftUp();
	}
	
	public void shiftDown()
	{
		lastShiftTime = Time.time;
		drivetrain.ShiftDown();
	}
	
	void carController(){

		float accelBackup = throttleInput;
		
		// Throttle is capped at the traction-filtered value, then moved 16% back toward the raw
		// input. Example: raw 1, filtered 0.5 gives 0.58.
		throttleInput = Mathf.Clamp(throttleInput, 0f, tractionFilter(throttleInput));

		//Align spline Accel visual with our calculted move
		throttleInput += (accelBackup - throttleInput) * 0.16f;
					
		if(drivetrain.automaticTransmission){	
			// Upshift needs rpm at the shift-up share of maxRPM, a gear other than 0 and below the
			// last ratio index, and ShiftSpeed elapsed since the drivetrain's last shift;
			// downshift needs a gear above 2.
			if(drivetrain.rpm >= drivetrain.maxRPM * drivetrain.shiftUpRpmPercent && drivetrain.gear != 0 && drivetrain.gear < drivetrain.gearRatios.Length - 1 && Time.time - drivetrain.lastTimeShifted > drivetrain.ShiftSpeed) {
				shiftUp();
			}
			else if (drivetrain.rpm <= drivetrain.maxRPM * drivetrain.shiftDownRpmPercent && drivetrain.gear > 2 && Time.time - drivetrain.lastTimeShifted > drivetrain.ShiftSpeed) {
				shiftDown();
			}
			
			// Goes from 0 at a shift to 1 after shiftThrottleDelay. Example: 0.4 s after a shift
			// with a 0.8 s delay, throttle is halved.
			var lastShiftDeltaTime = Mathf.Clamp01((Time.time - lastShiftTime) / shiftThrottleDelay);

			if(drivetrain.gear > 2 && drivetrain.automaticTransmission){ 
				throttleInput = throttleInput * lastShiftDeltaTime;
			}						
		}
		
		drivetrain.EngineStall = Mathf.Clamp01(throttleInput);
		drivetrain.useNitro = activateNitro;
		
		// Player clutch is passed on only when the automatic clutch is off.
		if(!drivetrain.automaticClucth)
			drivetrain.clutchInput = inputClutch;
			
		bool[] onTrackWheels = new bool[iRDSWheels.Length];
		
		int x = 0;
		
		// SteerHelp runs once per step, and every wheel gets the same assisted value.
		var helpedSteer = SteerHelp(steerInput);
		
		// onGround starts true and is cleared when any wheel reports zero normal force; slipVelo
		// is summed here and averaged after the loop.
		onGround = true;
		
		slipVelo = 0;
		foreach(IRDSWheel wheel in iRDSWheels)
		{
			wheel.BrakeK = inputBrake;
			wheel.HandBrakeK = hBrakeInput;
			wheel.steeringAngle = Mathf.Clamp(helpedSteer, -1,1);
			slipVelo += wheel.slipVelo;
			
			if(wheel.GetHit().collider != null)
			{
				// A wheel counts as on track only when its hit collider's material has dynamic
				// friction of exactly 1; no material or no hit leaves it false.
				onTrackWheels[x] = wheel.GetHit().collider.material ? wheel.GetHit().collider.material.dynamicFriction == 1f : false;
			}


			if(wheel.GetNormalForce()==0){
				onGround = false;			
			}	
			x++;
		} 

		// Runs after the wheel loop so its rear-wheel brake overrides inputBrake written there.
		escFilter();
		
		slipVelo /= iRDSWheels.Length;

		// Only the first four wheel entries decide onTrack.
		if(onTrackWheels[0] && onTrackWheels[1] && onTrackWheels[2] && onTrackWheels[3])
		{
			onTrack = true;
		}
		else
		{
			onTrack = false;
		}
	}

	/// <summary>
	/// Labels by sign of local position: negative x is left, positive z is front. A wheel with x or
	/// z exactly zero gets no label and no index.
	/// </summary>
	void findIRDSWheelsPosition()
	{
		int i = 0;
		
		foreach(IRDSWheel iRDSWheel in iRDSWheels)
		{
			var localX = myTransform.InverseTransformPoint(iRDSWheel.transform.position).x;	 
			var localZ = myTransform.InverseTransformPoint(iRDSWheel.transform.position).z ;	 
			if(localX < 0 && localZ > 0)
			{
				iRDSWheels[i].wheelPosition = "FL";
				FLindex = i;
			}
			else if(localX > 0 && localZ > 0)
			{
				iRDSWheels[i].wheelPosition = "FR";
				FRindex = i;
			}
			else if(localX < 0 && localZ < 0)
			{
				iRDSWheels[i].wheelPosition = "RL";
				RLindex = i;
			}
			else if(localX > 0 && localZ < 0)
			{
				iRDSWheels[i].wheelPosition = "RR";
				RRindex = i;
			}
			
			i++;
		}
	}

	void escFilter()
	{
		escTriggered = false;


		// Drift angle in degrees from lateral over forward velocity. Example: x = 1, z = 10 gives
		// about 5.7.
		currentCarAngle = Mathf.Atan2(bodyVelocity.x, bodyVelocity.z) * Mathf.Rad2Deg;

		if(escFactor == 0 || !escEnable) return;

		// Driving forward above speed 8 with more than 3 degrees of drift, one rear wheel brakes at
		// escFactor, capped at 2000 divided by the rim width in mm.
		if(carSpeed > 8 && bodyVelocity.z > 0)
		{
			if(currentCarAngle > 3)
			{
				// With a 200 mm rim the cap is 10, so typical escFactor values pass unchanged.
				iRDSWheels[RRindex].BrakeK = Mathf.Clamp(escFactor, 0f, 2000f / iRDSWheels[RRindex].rimWidth_MM);
				
				escTriggered = true;
			}
			
			if(currentCarAngle < -3)
			{
				iRDSWheels[RLindex].BrakeK = Mathf.Clamp(escFactor, 0f, 2000f / iRDSWheels[RLindex].rimWidth_MM);
				
				escTriggered = true;
			}
		}
	}

	/// <summary>
	/// Each drive wheel's slip is the larger of slip ratio and slip angle, each divided by its max
	/// base; the worst wheel decides. Example with limit 0.8: worst slip 6 gives 1.2, so accel
	/// becomes 0.8; slip 10 or more gives 0. It is bypassed below tclMinSpeed, when disabled or
	/// zero, and in gear 1.
	/// </summary>
	float tractionFilter(float accel)
	{
		tclTriggered = false;

		if(carSpeed < tclMinSpeed) return accel;
		
		if(tclSlipLimit == 0 || !tclEnable || drivetrain.gear == 1) return accel;
	
		tcslip = 0;
		var max = float.MinValue;
		foreach(IRDSWheel wheel in  drivetrain.driveWheels)
		{
			tcslip = Mathf.Max(Mathf.Abs(wheel.slipRatio / wheel.maxSlipBase), Mathf.Abs(wheel.slipAngle / wheel.maxAngleBase));
									
			if(tcslip > max)
			{
				max = tcslip;
			}
		}

		var tractionUsed = ( max * (1 - tclSlipLimit) );

		if(tractionUsed > 1)
		{	
			tclTriggered = true;		
			accel = Mathf.Clamp01(2 - tractionUsed);
		}

		return accel;
	}
	
	float SteerHelp(float steer)
	{
		steerHelpTriggered = false;
		
		if(steerHelpFactor == 0 || !steerHelpEnable || drivetrain.gear == 0) return Mathf.Clamp(steer, -1, 1);

		float slip = 0;
		
		int count = 0;

		foreach(IRDSWheel wheel in iRDSWheels)
		{
			if(wheel.maxSteeringAngle != 0)
			{
				// Only steerable wheels, those with a nonzero max angle, add to the averaged
				// signed slip.
				slip += wheel.slipAngle / wheel.maxAngleBase;
				count += 1;
			}
		}
		
		slip /= count;
		
		// Over the threshold, clampFactor moves 0.01 per step against the steer direction.
		// Otherwise it decays toward zero by 0.05 when slip exceeds 0.3, or by 0.1, and snaps to
		// zero inside ±0.1.
		bool overThreshold = slip * (1 - steerHelpFactor) > 1;

		if(overThreshold && steer > 0)
		{
			clampFactor -= 0.01f;
		}
		else if(overThreshold && steer < 0)
		{
			clampFactor += 0.01f;
		}
		else if(slip > 0.3f)
		{
			if(clampFactor > 0.1f)
			{
				clampFactor -= 0.05f;
			}
			else if(clampFactor < -0.1f)
			{
				clampFactor += 0.05f;
			}
		}
		else
		{
			if(clampFactor > 0.1f)
			{
				clampFactor -= 0.1f;
			}
			else if(clampFactor < -0.1f)
			{
				clampFactor += 0.1f;
			}
			else
			{
				clampFactor = 0f;
			}
		}

		clampFactor = Mathf.Clamp(clampFactor,-1,1);
		
		

		currentCarAngle = Mathf.Atan2(bodyVelocity.x, bodyVelocity.z) * Mathf.Rad2Deg;

		steer = steer + clampFactor;
				
		// Countersteer is added when drifting past 1° above speed 3 going forward. Example: angle
		// 30 and drift 15° add 0.25 times steerHelpFactor.
		if(Mathf.Abs(currentCarAngle) > 1f && carSpeed > 3 && bodyVelocity.z > 0)
		{
			steer += Mathf.Clamp(currentCarAngle / (angle * 2) , -1, 1) * steerHelpFactor;
		}

		return Mathf.Clamp(steer, -1, 1);
	}

	/// <summary>
	/// The car is briefly moved to the origin with identity rotation so renderer bounds line up
	/// with its axes, then restored. The bounds start as a zero-size box at the origin, so they
	/// always include it. Renderers using the named shader are left out.
	/// </summary>
	Vector3 CarSize()
	{
		Bounds b;
		
		Quaternion current = myTransform.rotation;
		Vector3 currentPos = myTransform.position;
		myTransform.rotation = Quaternion.identity;
		myTransform.position = Vector3.zero;
		
		b = new Bounds(myTransform.position, Vector3.zero);
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in renderers){
			if(rend.material.shader.name != "AngryBots/FX/Multiply") {
				b.Encapsulate(rend.bounds);
			}	
		}
		
		myTransform.rotation = current;
		myTransform.position = currentPos;
		
		return b.size;
	}
}
