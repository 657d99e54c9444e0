using UnityEngine;
using A; 

/// <summary>
/// Per-wheel tyre model. A WheelCollider added at startup supplies ground contact and the
/// suspension spring. Its own friction is switched off, so all tyre grip comes from the curves in
/// this class and is applied to the nearest parent Rigidbody.
/// </summary>
public class IRDSWheel : MonoBehaviour {

	Transform tireMesh;
	Transform camberTransform;
	Rigidbody parentRigidBody;
	IRDSCarControllInput carController;
		
	float tireSupportedWeightN;
	float staticLoad;
	
	public float tireRadius = 0.34f; // meters
	public float calcSpringForce;
	float damperForce = 5000f;

	public float suspensionTravel = 0.2f; 
	
	float springVelocity;	
	
	WheelHit wheelHit;

	public float suspensionDampingRatio = 0.7f;

	Vector3 normalF;
	Quaternion turnRot = Quaternion.identity;

	Vector3 force;
	Vector3 suspensionForce;
	Vector3 tireNormal;
	
	public Vector3 wheelVelo;
	WheelCollider wheelCol;
	Vector3 locVelo;
	Vector3 patchVelo;
	
	public float slipRatio;
	public float slipAngle;
	
	public float slipVelo;

	public float inertia = 2.2f;
	public float grip = 1f;
	public float[] dCoefficients = new float[] { 1.799f, 0, 1688, 4140, 6.026f, 0f, -0.3589f, 1, 0, -0.006111f, -0.03244f, 0, 0, 0, 0 };
	public float[] fCoefficients = new float[] { 1.65f, 0, 1688,  0,  229f,  0, 0, 0, -10, 0, 0, 0, 0, 0};
	public float[] cCoefficients;
	float maxSpring = 5000f;
	public float springForceRatio = 2f;
	public float grandSlipLong;
	public float grandSlipLat;

	public float totalTorque;
	public float brakeFrictionTorque = 4000f; // Newton meter
	public float frictionTorque = 10f; // Newton meter
	public float BrakeK; // brake power for seperate wheel
	public float HandBrakeK;
	public float handBrakeFrictionTorque; // Newton meter
	public float engineFrictionTorque; // feed by engine
	public float RRC;

	public float angularVelocity;
	public float wheelRotation;

	public float toeAngle; // degree

	
	public float camberAngle = 0f; // degree
	float tempCamber;
	public float camberSteeringFactor = 0.25f;

	public float maxSteeringAngle = 28f; // degree
	float tempSteeringAngle;
	public float maxS;
	public float steeringAngle;
	public float steeringFriction = 1.5f;
	public float staticFrictionCoefficient = 1f;

	public float massInWheelFraction = 0.25f;

	float tyreWearInc = 100f;
	public float tyreTemperature;
	public float[] slipR;
	public float[] slipA;
	public bool wear = true;
	public float tyreHardness = 10000f;
	public float wearFactor;
	public float compresionRatio;

	public float originalB2;
	public float originala2;
	float deltaLongFactor;
	public float tyreWarma2;
	public float deltaLongFac;
	public float maxSlipBase;
	public float maxAngleBase;
	public float maxSlipLower;
	public float maxAngleLower;

	public GameObject tireModel;
	public GameObject caliperModel;
	public string wheelPosition;

	public float torqueDist;

	/// <summary>
	/// Rim width in millimetres; caps the ESC brake at 2000 / width, and zero leaves it uncapped.
	/// </summary>
	public float rimWidth_MM;

	public bool Fake_One;
	public A.B wheelData;

	/// <summary>
	/// wheel hit.
	/// </summary>
	public WheelHit GetHit(){
		return wheelHit;	
	}

	/// <summary>
	/// get wheel rotation object.
	/// </summary>
	public Transform GetIRDSWheelTransform(){
		return tireMesh;	
	}

	/// <summary>
	/// get camber rotator.
	/// </summary>
	public Transform GetCamberTransform(){
		return camberTransform;	
	}

	/// <summary>
	/// return tire model.
	/// </summary>
	public GameObject GetTireModel(){
		return tireModel;	
	}

	/// <summary>
	/// return caliper model.
	/// </summary>
	public GameObject GetCaliperModel(){
		return caliperModel;	
	}
	
	/// <summary>
	/// set tire model.
	/// </summary>
	public void SetTireModel(GameObject Model){
		tireModel = Model;
	}
	
	/// <summary>
	/// set caliper model.
	/// </summary>
	public void SetCaliperModel(GameObject Model){
		caliperModel = Model;	
	}
	
	/// <summary>
	/// return tyre temperature.
	/// </summary>
	public float GetTyreTemp(){
		return tyreTemperature;
	}
	public float GetTyreWear(){
		return tyreWearInc;
	}
	public bool GetWear(){
		return wear;
	}
	public void SetWear(bool Wear){
		wear = Wear;	
	}
	public float GetTyreHardness(){
		return tyreHardness;
	}
	public void SetTyreHardness(float hardness){
		tyreHardness = hardness;	
	}
	
	/// <summary>
	/// tire mass supported force.
	/// </summary>
	public float GetNormalForce(){
		return tireSupportedWeightN;	
	}
	
	/// <summary>
	/// tire velocity.
	/// </summary>
	public Vector3 GetLocalVelo(){
		return patchVelo;	
	}
	
	/// <summary>
	/// wheel position.
	/// </summary>
	public string GetWheelPosition(){
		return wheelPosition;	
	}
	
	/// <summary>
	/// wheel grip.
	/// </summary>
	public float GetGrip(){
		return grip;	
	}
	
	/// <summary>
	/// set wheel grip.
	/// </summary>
	public void SetGrip(float Value){
		grip=Value;	
	}

	/// <summary>
	/// return longitudinal pacejka coefficients.
	/// </summary>
	public float[] GetBCoefficients(){
		return fCoefficients;
	}

	/// <summary>
	/// get lateral pacejka coefficients.
	/// </summary>
	public float[] GetACoefficients(){
		return dCoefficients;
	}

	/// <summary>
	/// get torq.
	/// </summary>
	public float[] GetCCoefficients(){
		return cCoefficients;
	}

	/// <summary>
	/// set longitudinal pacejka coefficients.
	/// </summary>
	public void SetBCoefficients(float[] coef){
		// The array is grown to at least 13 entries. Inputs shorter than 13 are ignored, and a
		// coef longer than fCoefficients makes Array.Copy throw.
		if(fCoefficients.Length < 13){
			System.Array.Resize( ref fCoefficients, 13);
		}
		
		if(coef.Length >= 13){
			System.Array.Copy(coef, fCoefficients, coef.Length );
		}
		
		// While playing, coef[2] becomes the unworn reference for wear and Start re-derives the
		// cold-tyre offsets from the values just copied.
		if(Application.isPlaying && coef.Length >= 13){
			originalB2 = coef[2];
			Start();	
		}
	}
	
	/// <summary>
	/// set lateral pacejka coefficients.
	/// </summary>
	public void SetACoefficients(float[] coef){
		// Same rules as SetBCoefficients, with 15 entries as the minimum.
		if(dCoefficients.Length < 15){
			System.Array.Resize( ref dCoefficients, 15);
		}
		
		if(coef.Length >= 15){
			System.Array.Copy(coef, dCoefficients, coef.Length );
		}
		
		if(Application.isPlaying && coef.Length >= 15){
			originala2 = coef[2];
			Start();	
		}
	}
	
	/// <summary>
	/// set torq model.
	/// </summary>
	public void SetCCoefficients(float[] coef){
		// Arrays under 18 entries are ignored. coef must not be longer than cCoefficients, or
		// Array.Copy throws.
		if(coef.Length >= 18){
			System.Array.Copy(coef, cCoefficients, coef.Length );
		}
	}

	/// <summary>
	/// wheel radius.
	/// </summary>
	public float GetRadius(){
		return tireRadius;	
	}
	
	/// <summary>
	/// set wheel radius.
	/// </summary>
	public void SetRadius(float Value){
		tireRadius = Value;
		if(Application.isPlaying){
			SetSuspension();
		}
	}
	
	public float GetSuspensionTravel(){
		return suspensionTravel;	
	}
	
	public void SetSuspensionTravel(float Value){
		suspensionTravel = Value;
		if(Application.isPlaying){
			SetSuspension();
		}	
	}
	
	public float GetDampingRatio(){
		return suspensionDampingRatio;	
	}
	
	public void SetDampingRatio(float Value){
		suspensionDampingRatio = Value;
		if(Application.isPlaying){
			SetSuspension();
		}	
	}
	
	/// <summary>
	/// wheel inertia.
	/// </summary>
	public float GetInertia(){
		return inertia;	
	}
	
	/// <summary>
	/// set wheel inertia.
	/// </summary>
	public void SetInertia(float Value){
		inertia = Value;	
	}

	/// <summary>
	/// get toe angle.
	/// </summary>
	public float GetToeAngle(){
		return toeAngle;	
	}

	/// <summary>
	/// set toe angle.
	/// </summary>
	public void SetToeAngle(float Value){
		toeAngle = Value;
	}

	/// <summary>
	/// return camber angle.
	/// </summary>
	public float GetCamberAngle(){
		// While playing, RoadForce rewrites camberAngle every step for steering, so the base
		// camber lives in tempCamber.
		if(Application.isPlaying){
			return tempCamber;
		} else {
			return camberAngle;
		}
	}
	
	/// <summary>
	/// current camber.
	/// </summary>
	public float GetCurrentCamberAngle(){
		// While playing, this includes the camber change from steering.
		return camberAngle;
	}
	/// <summary>
	/// set camber angle.
	/// </summary>
	public void SetCamberAngle(float Value){
		if(Application.isPlaying){
			tempCamber = Value; 	
		} else {
			camberAngle = Value;	
		}
	}
	
	/// <summary>
	/// return brake force torq.
	/// </summary>
	public float GetBrakeFrictionTorque(){
		return brakeFrictionTorque;	
	}
	
	/// <summary>
	/// set brake force torq.
	/// </summary>
	public void SetBrakeFrictionTorque(float Value){
		brakeFrictionTorque =Value;	
	}
	
	/// <summary>
	/// return hand torq.
	/// </summary>
	public float GetHandBrakeFrictionTorque(){
		return handBrakeFrictionTorque;	
	}
	
	/// <summary>
	/// set hand torq.
	/// </summary>
	public void SetHandBrakeFrictionTorque(float Value){
		handBrakeFrictionTorque = Value;	
	}
	
	/// <summary>
	/// return friction torq.
	/// </summary>
	public float GetFrictionTorque(){
		return frictionTorque;	
	}
	
	/// <summary>
	/// set friction torq.
	/// </summary>
	public void SetFrictionTorque(float Value){
		frictionTorque = Value;	
	}
	
	/// <summary>
	/// get max steering angle.
	/// </summary>
	public float GetMaxSteeringAngle(){
		// While playing, RoadForce scales maxSteeringAngle by steeringFriction, so the base limit
		// lives in maxS.
		if(Application.isPlaying){
			return maxS;
		} else {
			return maxSteeringAngle;
		}
	}
	
	/// <summary>
	/// set max steering angle.
	/// </summary>
	public void SetMaxSteeringAngle(float Value){
		if(Application.isPlaying){
			maxS = Value;
		} else {
			maxSteeringAngle = Value;
		}
	}

	/// <summary>
	/// mass supported by wheel.
	/// </summary>
	public float GetMassFraction(){
		return massInWheelFraction;	
	}
	
	/// <summary>
	/// set mass supported by wheel.
	/// </summary>
	public void SetMassFraction(float Value){
		massInWheelFraction = Value;
		if(Application.isPlaying){
			SetSuspension();
		}
	}

	/// <summary>
	/// get angular velocity.
	/// </summary>
	public float GetAngularVelocity(){
		return angularVelocity;
	}
	
	/// <summary>
	/// get slip ratio.
	/// </summary>
	public float GetSlipRatio(){
		return slipRatio;
	}

	/// <summary>
	/// get slip angle.
	/// </summary>
	public float GetSlipAngle(){
		return slipAngle;
	}
	
	/// <summary>
	/// get slip velocity.
	/// </summary>
	public float GetSlipVelo(){
		return slipVelo;
	}
	
	/// <summary>
	/// get compresion.
	/// </summary>
	public float GetCompression(){
		// Returns wearFactor, the suspension compression. It is 0 at full extension and 1 when the
		// hit point is one tyre radius below the wheel centre.
		return wearFactor;
	}

	public Vector3 GetWheelVelo (){
		return wheelVelo;
	}

	/// <summary>
	/// get spring force ratio.
	/// </summary>
	public float GetSpringForceRatio(){
		return springForceRatio;	
	}

	/// <summary>
	/// set spring force ratio.
	/// </summary>
	public void SetSpringForceRatio(float Value){
		springForceRatio = Value;
		if(Application.isPlaying){
			SetSuspension();	
		}
	}

	/// <summary>
	/// slip ratio.
	/// </summary>
	float SlipRatio(){
		// Slip ratio is (rim speed - ground speed) / |ground speed|, faded in linearly up to 6 m/s
		// so it stays small near standstill. Example: ground 3 m/s and rim 4 m/s give (4-3)/3 =
		// 0.33, times 0.5 = 0.17. Zero ground speed returns 0.
		float fadeSpeed = 6f;
		float velo = Mathf.Abs(locVelo.z);
		if(velo == 0)
			return 0;
			
		float clampSpeed = Mathf.Clamp01(velo/fadeSpeed);	
		float maxValue = Mathf.Max(velo, float.Epsilon);
		float resultVelocity = (locVelo.z - angularVelocity*tireRadius);
		float slip = -resultVelocity/maxValue;
		return slip * clampSpeed;
	}

	/// <summary>
	/// slip angle.
	/// </summary>
	float SlipAngle(){
		// This is the angle in radians between the steered heading and the ground velocity, so it
		// is never negative. The heading flips with the sign of angularVelocity, so reversing is
		// measured against the rear. It fades in with the square of speed/6 m/s, so at 3 m/s the
		// angle is quartered.
		float fadeSpeed = 6f;
		float clampSpeed = Mathf.Clamp01( wheelVelo.magnitude/fadeSpeed );

		Vector3 tempNormalF = turnRot * (Vector3.forward * Mathf.Sign(angularVelocity));
		float dotProduct = Vector3.Dot(tempNormalF, locVelo); 
		float velMagnitude = locVelo.magnitude;
		
		if(velMagnitude == 0 || float.IsNaN(velMagnitude))
			return 0;
			
		dotProduct /= ( tempNormalF.magnitude*velMagnitude );
		float velAngle = Mathf.Acos(dotProduct);

		// Rounding can push the cosine just outside [-1, 1], where Acos gives NaN.
		if(float.IsNaN(velAngle))
			return 0;
		
		return (velAngle*clampSpeed*clampSpeed); // for blend
	}



	/// <summary>
	/// longitudinal force.
	/// </summary>
	float CalcLongitudinalForce( float Fz , float slip) // Pacejka 2002
	{
		// Load is converted from newtons to kilonewtons and capped at 20 kN for the curve.
		Fz *= 0.001f; // convert to kN
	
		if (Fz > 20) Fz = 20;
		
		// Convert to percents.
		slip *= 100;
		
		float tempLongitudinalStiffness = fCoefficients[1] * Fz + fCoefficients[2];
		
		// Surface grip comes from the hit collider's physics material, or 1 when there is no
		// collider.
		float tempUsedMu = (wheelHit.collider != null) ? wheelHit.collider.material.dynamicFriction : 1f;
		float Cfz = tempLongitudinalStiffness * Fz * tempUsedMu;
		float DivX1;  //1/(B*C)
		float X2;  //X2 = Slip + HorizShift
		float X4; //Sets the envelope of the curve
		
		// Calculate internal values.
		DivX1 = ( fCoefficients[3] * Fz + fCoefficients[4] ) * Mathf.Exp( -fCoefficients[5] * Fz );
		DivX1 /= fCoefficients[0] * tempLongitudinalStiffness;
		
		X2 = slip + fCoefficients[9] * Fz + fCoefficients[10];
		
		X4 = fCoefficients[6] * Fz * Fz + fCoefficients[7] * Fz + fCoefficients[8];
		
		// Slip at 1 G
		float fz = staticLoad * 0.001f;
		grandSlipLong = ( fCoefficients[1] * fz + fCoefficients[2] ) * fz * tempUsedMu;
		grandSlipLong /= staticLoad * 1.3f;
		
		// Get longitudinal force.
		return Cfz * Mathf.Sin( fCoefficients[0] * Mathf.Atan( X2 * DivX1 + X4*( Mathf.Atan( X2 * DivX1) - X2 * DivX1 ) ) );
	}
	
	float CalcLateralForce( float Fz, float slipAngle, float camber ) // Pacejka 2002
	{
		Fz *= 0.001f; // convert to kN (Kilonewton)

		if (Fz > 20) Fz = 20;
		
		// Convert to degrees.
		slipAngle *= 57.2957795f;
		
		float muFactor = (wheelHit.collider != null) ? wheelHit.collider.material.dynamicFriction : 1f;
		
		float Fz2 = Fz * Fz;
		//Cfz is the cornering stiffness factor, SUM(B*C*D)
		float Cfz;
		
		float DivX1; //1/(B*C)
		float Sin; //Sine is taken accros the constants, SIN(2*ATAN(FZ/E))
		
		float X2; //X2 = X1 + HorizShift
		float X3; //X3 = X2*(B*C)
		float X4; //Slip value at peak grip, represented by term A
		float X5; //the determining factor behind Equation 4.3E (Camber Truncation)
		float X6; //D (load) truncation
		float X7; //D also includes *sin(ATAN(FZ))
		
		float Force = 0f; // lateral force. want Y
		
		// Sets the envelope of the curve: "peak lateral force value"
		Cfz = dCoefficients[0];
		X7 = ( dCoefficients[1] * Fz2 + dCoefficients[2] * Fz) * muFactor;
		
		// PseudoAtan stands in for Mathf.Atan here and in the force line below.
		Sin = dCoefficients[3] * Mathf.Sin( 2 * PseudoAtan(Fz / dCoefficients[4]) ) * ( 1 - dCoefficients[5] * Mathf.Abs( camber ) );		
		
		// Combine into internal values.
		DivX1 = Sin / ( Cfz * X7 );
		
		// Sets the horizontal shift: "cornering stiffness"
		X4 = dCoefficients[6] * Fz + dCoefficients[7];
		

		// With no horizontal shift, X2 equals the slip angle in degrees.
		X5 = 0;
		
		// The camber offset fades in with rim speed and reaches full size above 0.01 m/s.
		X6 = -dCoefficients[11] * Fz * Mathf.Abs( camber*Mathf.Clamp(Mathf.Abs(angularVelocity*tireRadius)*100, 0, 1) ) + dCoefficients[12] * Fz + dCoefficients[13];
		
		X2 = slipAngle + X5;
		
		X3 = DivX1 * X2;
		
		// Get force.
		Force = X7 * Mathf.Sin( Cfz * PseudoAtan( X3 - X4 * ( X3 - PseudoAtan( X3 ) ) ) ) + X6;
		
		// Find the slip value for 1G
		float fz = staticLoad * 0.001f;
		grandSlipLat = ( dCoefficients[1] * fz + dCoefficients[2] ) * fz * muFactor;
		grandSlipLat /= staticLoad * 1.3f;
		
		return Force;
	}
	
	/// <summary>
	/// Slip is given as a fraction of the current peak slip, so 1 evaluates the curve at its peak.
	/// </summary>
	float CalcLongitudinalForceUnit(float Fz, float slip){
		return CalcLongitudinalForce(Fz, slip*maxSlipBase);
	}
	/// <summary>
	/// Uses the live camberAngle, including the change from steering.
	/// </summary>
	float CalcLateralForceUnit(float Fz, float slipAngle){
		return CalcLateralForce(Fz, slipAngle*maxAngleBase, camberAngle);
	}

	/// <summary>
	/// for friction circle.
	/// </summary>
	Vector3 CombinedForce(float Fz, float slip, float slipAngle){
		float normSlip = slip/maxSlipBase; // slip relative to the peak slip ratio
		float normAngle = slipAngle/maxAngleBase; // slip relative to the peak slip angle
		float combinedSlip = Mathf.Sqrt(normSlip*normSlip + normAngle*normAngle);
		
		// The negated comparison also catches NaN, and zero length would divide by zero below.
		if(!(combinedSlip > float.Epsilon))
			return Vector3.zero;

		Vector2 tireForces = new Vector2(normAngle/combinedSlip *CalcLateralForceUnit(Fz, combinedSlip), normSlip/combinedSlip * CalcLongitudinalForceUnit(Fz, combinedSlip) );
		Vector3 direction = -patchVelo.normalized; 

		Vector3 ns = new Vector3(Mathf.Abs(tireForces.x) * Mathf.Sign(direction.x), 0, Mathf.Abs(tireForces.y)* Mathf.Sign(direction.z));
		if(float.IsNaN(ns.x) || float.IsNaN(ns.z)) return Vector3.zero;
		return ( tireForces.magnitude * direction );
	}

	/// <summary>
	/// initialize slip values during suspension travel.
	/// </summary>
	void InitSlipMaxima(){
		// Builds a table of peak slips for 100 loads from maxSpring/100 up to maxSpring; entry k
		// is found at load (k+1)*maxSpring/100. It must be rebuilt whenever maxSpring or the
		// curves change.
		slipR = new float[100];
		slipA = new float[100];
		
		float tempSpring = maxSpring/100;
		float Fn1 = 0;
		
		for(int k=0; k < 100; k++){
			Fn1 += tempSpring;
			
			Vector2 tempSlip = CalcMaxLongitudinalLateralSlips(Fn1);
			slipR[k] = tempSlip.y;
			slipA[k] = tempSlip.x;
		}
	}

	/// <summary>
	/// init wheel behavior.
	/// </summary>
	void Awake(){
		// A wheel without a parent never wears.
		if(!transform.parent){
			wear = false;
		}

		inertia = Mathf.Clamp(inertia, 2.2f, float.MaxValue);
		
		if(cCoefficients.Length    < 18)  {
			SetDefaultCCoefficients();
		}
		
		// An extra child acts as the camber rotator. The tyre model is moved under it, so
		// tireModel must be assigned.
		camberTransform = new GameObject().transform;
		camberTransform.parent = transform;
		camberTransform.localScale = Vector3.one;
		camberTransform.localPosition = Vector3.zero;
		camberTransform.localEulerAngles = Vector3.zero;
		
		tireModel.transform.parent = camberTransform;
		
		// Unworn references are taken before Start lowers index 2 for the cold tyre.
		originalB2 = fCoefficients[2];
		originala2 = dCoefficients[2];
		
		tireMesh = transform;
		Transform parent = transform;
		
		while(parent != null && parent.rigidbody == null){
			parent = parent.parent;	
		}
		
		if(parent != null){
			parentRigidBody = parent.rigidbody;
		}

		carController = parent.GetComponent<IRDSCarControllInput>();
		
		// Without a COM transform the height is taken from the car's own origin.
		IRDSCarControllInput carInput = transform.parent.GetComponent<IRDSCarControllInput>();
		torqueDist = Mathf.Clamp( transform.InverseTransformPoint((carInput.COM ? carInput.COM : carInput.transform).position).y, 0.05f, 1 );
			
		// The collider must exist before SetSuspension, which also needs parentRigidBody.
		wheelCol = gameObject.AddComponent<WheelCollider>();
		
		// Base values are kept because RoadForce overwrites maxSteeringAngle and camberAngle every
		// step.
		maxS = maxSteeringAngle;
		tempCamber = camberAngle;
		
		SetSuspension();
		// Light wheels get an inertia scaled from the radius. Example: radius 0.34 and inertia 2.2
		// give 0.34/2.2/0.095 = 1.63 > 1, so inertia becomes 2.8.
		inertia = tireRadius/inertia/0.095f>1 ? tireRadius*2.8f/0.34f : inertia;
		
		// One physics step with wear off fills the contact and peak-slip values before Start
		// copies them into the wear baselines. With wear off, the step does not heat or wear the
		// tyre.
		if(wear){
			wear = false;
			FixedUpdate();
			wear = true;
		}
	}

	/// <summary>
	/// init wheel params.
	/// </summary>
	public void SetSuspension(){
		// Suspension spring
		staticLoad = parentRigidBody.mass * massInWheelFraction * -Physics.gravity.y;
		// Example: a 1000 kg body, fraction 0.25 and gravity 9.81 give staticLoad 2452.5 N. Ratio
		// 2 gives maxSpring 4905, which is also the spring rate. The damper is 0.7 * 4905 =
		// 3433.5, and the collider gets a tenth of that.
		maxSpring = staticLoad * springForceRatio;
		
		// Damper
		damperForce = maxSpring * suspensionDampingRatio;

		wheelCol.radius = tireRadius;
		wheelCol.suspensionDistance = suspensionTravel;

		WheelFrictionCurve newFriction = wheelCol.forwardFriction;
		// Zero stiffness turns off WheelCollider friction, so only the forces computed here act.
		newFriction.stiffness = 0f;

		wheelCol.forwardFriction =  newFriction;
		wheelCol.sidewaysFriction = newFriction;

		JointSpring newSpring = wheelCol.suspensionSpring;
		newSpring.damper = damperForce/10;
		newSpring.spring = maxSpring;
		newSpring.targetPosition = 0;
		
		wheelCol.suspensionSpring = newSpring;

		InitSlipMaxima(); // maximum slip values for every force (spring modifying).
	}

	void Start(){
		if(!transform.parent){
			wear = false;
		}
		
		// A new tyre starts cold: index 2 of both curves and both peak slips drop by 10 %.
		// deltaLongFactor and tyreWarma2 keep the removed amounts so warming can restore them.
		// Each call lowers the values again.
		if(wear){
			fCoefficients[2] -= originalB2*0.1f;
			dCoefficients[2] -= originala2*0.1f;
			deltaLongFactor = (originalB2 - fCoefficients[2]);
			maxSlipLower = maxSlipBase;
			maxAngleLower = maxAngleBase;
			maxAngleBase -= maxAngleLower*0.1f;
			maxSlipBase -= maxSlipLower*0.1f;
			tyreWarma2  = originala2 - dCoefficients[2];
		}
	}
	
	/// <summary>
	/// calc suspension travel.
	/// </summary>
	Vector3 SuspensionForce(){
		return calcSpringForce*normalF;
	}
	
	/// <summary>
	/// linear velo, slip values.
	/// </summary>
	Vector3 RoadForce( Vector3 position ){

		// engineFrictionTorque adds to the wheel inertia here.
		float J = inertia + engineFrictionTorque;
		float rot = totalTorque*Time.deltaTime;
		// Only the service brake passes through absFilter, which can release it to zero.
		float brakeFriction = brakeFrictionTorque * absFilter(BrakeK) + handBrakeFrictionTorque * HandBrakeK + frictionTorque + RRC;
		// B2 is the speed that friction removes per step. Example: brake 4000 plus friction 10
		// N·m, a 0.02 s step and J 2.2 give 36.45 rad/s per step.
		float B2 = brakeFriction*Time.deltaTime/J;
		
		// Only FL, RL, FR and RR get toe and steering camber; any other string leaves both
		// unchanged. Left wheels add toe and right wheels subtract it, as a fraction of the max
		// angle, and a zero max angle skips the block. Negative steering on the left pair and
		// positive steering on the right pair use maxS*steeringFriction as the limit. Example,
		// left wheel: tempCamber -2, steering -0.5 and factor 0.25 give -2 + 5.5*0.5*0.25 = -1.31.
		switch(wheelPosition){
			case "FL":
			case "RL":
			if(maxSteeringAngle != 0){	
			steeringAngle += toeAngle/maxSteeringAngle;
				if (steeringAngle < 0){
					maxSteeringAngle = maxS*steeringFriction;
					camberAngle = tempCamber +  (Mathf.Abs(tempCamber)+3.5f)*-steeringAngle*camberSteeringFactor;
				} else {
					maxSteeringAngle = maxS;
					if(steeringAngle > 0){
						camberAngle = tempCamber +  (Mathf.Abs(tempCamber)+3.5f)*-steeringAngle*camberSteeringFactor;
					} else {
						camberAngle = tempCamber;
					}
				}
			}
			break;
			
			case "RR":
			case "FR":
			if(maxSteeringAngle != 0){
			steeringAngle -= toeAngle/maxSteeringAngle;
				if (steeringAngle > 0){
					maxSteeringAngle = maxS*steeringFriction;
					camberAngle = tempCamber +  (Mathf.Abs(tempCamber)+3.5f)*steeringAngle*camberSteeringFactor;
				} else {
					maxSteeringAngle = maxS;
					if (steeringAngle < 0){
						camberAngle = tempCamber +  (Mathf.Abs(tempCamber)+3.5f)*steeringAngle*camberSteeringFactor;
					} else {
						camberAngle = tempCamber;
					}
				}
			}
			break;
		}

		// Steered angle in degrees: the normalized steering times the lock limit.
		float steerDegrees = maxSteeringAngle*steeringAngle;
		turnRot = Quaternion.Euler (0f,steerDegrees,0f);

		// wheel velocity and slip
		wheelVelo = parentRigidBody.GetPointVelocity(position);
		// Ground velocity in the wheel frame, with the vertical part removed.
		locVelo = tireMesh.InverseTransformDirection(wheelVelo);
		locVelo = new Vector3( locVelo.x, 0f, locVelo.z );

		// raw velocity
		float rawVelo = wheelVelo.magnitude;

		// With no drive and no brake the wheel rolls with the ground, so the slip ratio stays near
		// zero. Friction drag fades in up to 3 m/s.
		if(totalTorque == 0 && BrakeK == 0 && HandBrakeK == 0){
			angularVelocity = locVelo.z/tireRadius;
			
			if(Mathf.Abs(angularVelocity) > B2){
				angularVelocity -= B2*Mathf.Sign(angularVelocity)*Mathf.Clamp01(rawVelo/3f);	
			}
		}
		// current velocity based on friction, current angle and angular velocity
		patchVelo = turnRot * -Vector3.forward * angularVelocity * tireRadius + locVelo;
		
		// slip ratio for a frame
		slipRatio = SlipRatio();
		
		// slip angle for a frame
		slipAngle = SlipAngle();
		// SlipAngle is never negative, so only the upper limit of 1.5 × the peak angle acts here.
		slipAngle = Mathf.Clamp( slipAngle, -maxAngleBase*1.5f, maxAngleBase*1.5f);

		// calculate road forces
		Vector3 roadForceIn = grip * CombinedForce(tireSupportedWeightN, slipRatio, slipAngle);

		// Angular impulse on the rim from the longitudinal road force.
		float tempReaction = roadForceIn.z * tireRadius * Time.deltaTime;
		
				
		angularVelocity += (rot - tempReaction)/J;
		
		// Friction can stop the wheel but never reverse it.
		if(Mathf.Abs(angularVelocity) > B2){
			angularVelocity -= B2*Mathf.Sign(angularVelocity);
		} else {
			angularVelocity = 0;
		}

		// current velocity
		slipVelo = patchVelo.magnitude;
		
		tempSteeringAngle = steerDegrees;
		return roadForceIn;
	}

	/// <summary>
	/// calc main tire hit, angular velo, slip values.
	/// </summary>
	void FixedUpdate ()
	{
		Vector3 position = transform.position;

		normalF = transform.up;

		Vector3 hitPoint = Vector3.zero;
		
		bool hit = wheelCol.GetGroundHit( out wheelHit );
		if(hit){
			hitPoint = wheelHit.point;
			tireNormal = wheelHit.normal;
			float lastWearFactor = wearFactor;
			
			// Example: radius 0.34, travel 0.2 and a hit 0.44 below the centre give 1 - 0.1/0.2 =
			// 0.5. Hits 0.54 or more below give 0.
			wearFactor = 1f - ( ( Vector3.Dot(position - wheelHit.point, transform.up ) - tireRadius ) / suspensionTravel);
			if(wearFactor < 0) wearFactor = 0;

			// Change in compression per second, positive while the suspension extends.
			compresionRatio = ( (lastWearFactor-wearFactor)/Time.deltaTime );
			
			suspensionForce = SuspensionForce();
			// The collider's contact force is the tyre load. Peak slips must be looked up for this
			// load before RoadForce uses them.
			tireSupportedWeightN = wheelHit.force;
			
			UpdateMaxSlips();
			
			force = RoadForce( position );
			Debug.DrawRay(tireMesh.position, patchVelo.normalized, Color.yellow);
			Debug.DrawRay(new Vector3( tireMesh.position.x, hitPoint.y, tireMesh.position.z ), tireMesh.right * force.x/1000, Color.white);
			Debug.DrawRay(new Vector3( tireMesh.position.x, hitPoint.y, tireMesh.position.z ), tireMesh.forward * force.z/1000, Color.blue);
			Debug.DrawLine(tireMesh.position, tireMesh.position + Vector3.up * tireSupportedWeightN/1000 , Color.red);
			Debug.DrawLine(tireMesh.position, tireMesh.position + wheelVelo, Color.grey);
			
			// force is in wheel space, with x lateral and z longitudinal.
			Vector3 realForce = tireMesh.TransformDirection(force);
		
			parentRigidBody.AddForceAtPosition(realForce, tireMesh.position);
			
			// moment compensation
			float torqM = (force.x*torqueDist);
			float torqF = (force.x*(torqueDist+tireRadius));
			float compensationTorque = torqF-torqM;
			
			parentRigidBody.AddTorque(tireMesh.forward*compensationTorque);

		
			parentRigidBody.AddForceAtPosition(suspensionForce, tireMesh.position);
			
			// Wear and temperature only change on materials whose dynamicFriction is exactly 1.
			if(wheelHit.collider.material 
			&& wheelHit.collider.material.dynamicFriction == 1f
			&& wear){
				// Temperature stays within 0..1. Example: slipVelo 4 and hardness 10000 add 1e-6
				// per step.
				tyreTemperature = Mathf.Clamp( tyreTemperature + Mathf.Abs(slipVelo/4)*(1/(tyreHardness*100)), 0f, 1f );
				// At most one of these two branches runs per step. While deltaLongFac is below
				// originalB2 the tyre warms, and index 2 rises from 90 % of the reference toward
				// full as temperature grows. Once it reaches the reference, wear removes
				// slipVelo/2/hardness per step, never going below 10 %. Peak slips follow the
				// coefficient ratio.
				if(deltaLongFac >= originalB2){
					tyreWearInc = Mathf.Abs(slipVelo/2)*(1/(tyreHardness));
					fCoefficients[2] = Mathf.Clamp(fCoefficients[2]-tyreWearInc, originalB2*0.1f, originalB2);
					maxSlipBase = maxSlipLower * ( fCoefficients[2] / originalB2 );
					dCoefficients[2] = Mathf.Clamp(dCoefficients[2]-tyreWearInc, originala2*0.1f, originala2);
					maxAngleBase = maxAngleLower * ( dCoefficients[2] / originala2 );
				}
				
				if(deltaLongFac < originalB2){
					// Example: reference 1688, temperature 0.5 and a 10 % deltaLongFactor give
					// 1519.2 + 84.4 = 1603.6.
					fCoefficients[2] = originalB2*0.9f + tyreTemperature * deltaLongFactor;
					deltaLongFac = fCoefficients[2];
					maxSlipBase = maxSlipLower * ( fCoefficients[2] / originalB2 );
					dCoefficients[2] = originala2*0.9f + tyreTemperature * tyreWarma2;
					maxAngleBase = maxAngleLower * ( dCoefficients[2] / originala2 );
				}
			}
			

	// static friction
			
			// Static friction applies only when body speed is at most sqrt(8) ≈ 2.83 m/s.
			float sqrSpeed = parentRigidBody.velocity.sqrMagnitude;
			if(sqrSpeed <= 8){
				/// static friction cylindr
				Vector3 axisCF = Vector3.Cross(tireMesh.forward, tireNormal);
				
				float magCF = Vector3.Dot(axisCF, Vector3.up);
				
				if(magCF < 0)
					magCF = -magCF;
				
				// Tilt of the ground normal from vertical, in radians.
				float angleCF = Mathf.Acos( Vector3.Dot( tireNormal, Vector3.up ) / tireNormal.magnitude * Vector3.up.magnitude );
				
				float factorCF = Mathf.Clamp01( (magCF*57.29578f) / Mathf.Clamp( (angleCF*57.29578f), float.MinValue, float.MaxValue ) );
				
				Vector3 velocityCF = tireMesh.TransformDirection( turnRot * Vector3.right );
				
				Vector3 velInnerCF = velocityCF - Vector3.Dot(velocityCF, tireNormal) * tireNormal;
				
				float currentVelocityCF = Vector3.Dot(-velInnerCF, Vector3.up);
				
				float massBasedFF = parentRigidBody.mass * -massInWheelFraction * Physics.gravity.y;
				
				// Sideways holding force: friction coefficient × sin(tilt) × wheel weight, along
				// the in-plane sideways direction of the steered wheel.
				Vector3 forceCF = (staticFrictionCoefficient * Mathf.Sin(angleCF) * massBasedFF * -velInnerCF * Mathf.Sign(currentVelocityCF)) * factorCF;
				
				// float.MinValue is the most negative float, so this check only rules out NaN.
				if(factorCF > float.MinValue){
				parentRigidBody.AddForceAtPosition( forceCF, hitPoint );
				}
				
				Debug.DrawRay(tireMesh.position, forceCF/1000, Color.blue);
				
			// Below sqrt(3) ≈ 1.73 m/s, with a brake held and no drive, a second force holds the
			// car along the wheel's heading.
			if(sqrSpeed < 3 && (HandBrakeK != 0 || BrakeK != 0) && totalTorque == 0){
			/// hard stop cylind
				Vector3 axisFR = Vector3.Cross(tireMesh.right, tireNormal);
				float magFR = Vector3.Dot(axisFR, Vector3.up);
				if(magFR < 0)
					magFR = -magFR;
				
				float angleFR = Mathf.Acos( Vector3.Dot( axisFR, Vector3.up ) / axisFR.magnitude * Vector3.up.magnitude );
				float factorFR = Mathf.Clamp01( (magFR*57.29578f) / Mathf.Clamp( (angleFR*57.29578f), float.MinValue, float.MaxValue ) );
				
				Vector3 velocityFR = tireMesh.TransformDirection( turnRot * Vector3.forward );
				
				Vector3 velInnerFR = velocityFR - Vector3.Dot(velocityFR, tireNormal) * tireNormal * Vector3.Dot(axisFR, Vector3.up);
				
				float currentVelocityFR = Vector3.Dot(-velInnerFR, Vector3.up);
				
				float massBasedFR = parentRigidBody.mass * -massInWheelFraction * Physics.gravity.y;
				
				Vector3 forceFR = (staticFrictionCoefficient * Mathf.Sin(angleFR) * massBasedFR * -velInnerFR * Mathf.Sign(currentVelocityFR)) * factorFR;
				if(factorFR > float.MinValue){
				parentRigidBody.AddForceAtPosition( forceFR, hitPoint );
				}
				Debug.DrawRay( tireMesh.position, forceFR.normalized, Color.green);
			}
			
			}

		} else {
			// Airborne: there are no ground forces. Drive torque spins the wheel up, and friction
			// slows it without reversing it.
			compresionRatio = 0;
			wearFactor = 0;
			suspensionForce = Vector3.zero;
			force = Vector3.zero;

			float J = inertia+ engineFrictionTorque;
			float B1 = totalTorque *Time.deltaTime/J;
			float brakeFriction = brakeFrictionTorque * absFilter(BrakeK) + handBrakeFrictionTorque * HandBrakeK + frictionTorque + RRC;
			float B2 = brakeFriction *Time.deltaTime/J;

			angularVelocity += B1;
			if( Mathf.Abs(angularVelocity) > B2){
				angularVelocity -= B2*Mathf.Sign(angularVelocity);
			} else {
				angularVelocity = 0;
			}
			slipRatio = 0.0f;
			slipVelo = 0.0f;
		}

		// Accumulated in radians.
		wheelRotation += angularVelocity*Time.deltaTime;
	}
	
	/// <summary>
	/// brake assistants.
	/// </summary>
	float absFilter( float brake){
		// absTriggered is cleared on every call. Above a car speed of 6, the brake is released to
		// zero when the normalized slip ratio × (1 - absSlipLimit) exceeds 1. Example: absSlipLimit
		// 0.5 and slip at 2.5 times the peak give 1.25, so the brake is cut. An absSlipLimit of 0
		// disables this.
		carController.absTriggered = false;
		if(carController.absSlipLimit == 0 || !carController.absEnable || brake == 0){
			return brake;
		} else {
			if( Mathf.Abs(slipRatio/maxSlipBase) * (1-carController.absSlipLimit) > 1 && carController.GetCarSpeed() > 6 && brake > 0 ){
				carController.absTriggered = true;
				return 0;
			}
		}
		
		return brake;
	}

	/// <summary>
	/// Self-aligning moment, using the same load conversion. The peak term uses grip rather than
	/// surface friction, and the result is negated.
	/// </summary>
	public float CalcMz(){
		float Fz = tireSupportedWeightN*0.001f; 
		float slipAngleDeg = slipAngle*57.2957795f; // converted to degrees
	
		//Begin variables for calculating the self aligning moment.
		float retVal1;
		float retVal2;
		float retVal3;
		float retVal4;
		float retVal5;
		float retVal6;
		float retVal7;

		// Define Fz2 as Fz squared.
		float Fz2 = Fz*Fz;

		// Intermediary variables in the evaluation of the magic formula.
		retVal1 = cCoefficients[0];

		retVal2 = (cCoefficients[1]*Fz2 + cCoefficients[2]*Fz)*grip;
    
		retVal7 = (cCoefficients[7]*Fz2 + cCoefficients[8]*Fz +  cCoefficients[9])*( 1 - cCoefficients[10]*Mathf.Abs(camberAngle) );
    
		retVal3 = (cCoefficients[3]*Fz2 + cCoefficients[4]*Fz)*( 1 - cCoefficients[6]*Mathf.Abs(camberAngle) )*Mathf.Exp(-cCoefficients[5]*Fz) / (retVal1*retVal2);

		retVal4 = cCoefficients[11]*camberAngle + cCoefficients[12]*Fz + cCoefficients[13];
    
		retVal5 = ( cCoefficients[14]*Fz2 + cCoefficients[15]*Fz )*camberAngle + cCoefficients[16]*Fz + cCoefficients[17];
    
		retVal6 = retVal2*Mathf.Sin( retVal1*PseudoAtan(retVal3*(1 - retVal7)*(slipAngleDeg + retVal4) + retVal7*PseudoAtan(retVal3*(slipAngleDeg + retVal4))) ) + retVal5;

		//returns in Newton Meters
		return retVal6 * -1;
	}
	
	/// <summary>
	/// Rational approximation of atan; it is odd and tends to ±π/2. Example: x = 1 gives 2.1/2.719
	/// = 0.772, against 0.785.
	/// </summary>
	float PseudoAtan(float x){
		float absX = Mathf.Abs(x);
		return x * ( 1 + 1.1f*absX ) / ( 1 + 2 * ( 1.6f*absX + 1.1f*x*x )  / Mathf.PI );
	}

	/// <summary>
	/// default self aligning moment coefficients.
	/// </summary>
	void SetDefaultCCoefficients() {
		System.Array.Resize(ref cCoefficients, 18);
		cCoefficients[0]      = 2.2f;
		cCoefficients[1]      = -3.9f;
		cCoefficients[2]      = -3.9f;
		cCoefficients[3]      = -1.26f;
		cCoefficients[4]      = -8.2f;
		cCoefficients[5]      = 0.025f;
		cCoefficients[6]      = 0.0f;
		cCoefficients[7]      = 0.044f;
		cCoefficients[8]      = -0.58f;
		cCoefficients[9]      = 0.18f;
		cCoefficients[10]     = 0.043f;
		cCoefficients[11]     = 0.048f;
		cCoefficients[12]     = -0.0035f;
		cCoefficients[13]     = -0.18f;
		cCoefficients[14]     = 0.14f;
		cCoefficients[15]     = -1.029f;
		cCoefficients[16]     = 0.27f;
		cCoefficients[17]     = -1.1f;
	}
	
	/// <summary>
	/// max
	/// </summary>
	Vector2 CalcMaxLongitudinalLateralSlips(float Fz) {
		// Fz is in newtons. Each scan steps the slip by 0.001 until the force stops rising, then
		// returns the previous step: lateral in radians, longitudinal as a ratio. The lateral scan
		// only stops after a positive peak, and neither scan has an upper limit, so the curves
		// need a peak.
		float tempMax = 0;
		Vector2 tempSlip = Vector2.zero;
		float step = 0.001f;
		
		//tempSlip. first is lateral, second is longitudinal.
		for (float i = 0.001f; true ; i+=step) {
			float temp = CalcLateralForce(Fz, i, camberAngle);
			if (tempMax < temp) tempMax = temp;
			else if (tempMax > 0) {
				tempSlip.x = i-step;
				break;
			}
		}
		
		tempMax = 0;
		
		for (float i = 0.001f; true; i+=step) {
			float temp = CalcLongitudinalForce (Fz, i);
			if (tempMax < temp) tempMax = temp;
			else {
				tempSlip.y = i-step;
				break;
			}
		}
		return tempSlip;
	}
	
	/// <summary>
	/// update max value.
	/// </summary>
	void UpdateMaxSlips(){
		// Entry k holds load (k+1) × maxSpring / 100, so index = load × 100 / maxSpring - 1,
		// interpolated toward the next entry. Example: maxSpring 4905 and load 2452.5 N give 49.
		// Loads up to maxSpring/100 use entry 0, and loads at or past maxSpring use the last entry.
		int index = (int)(tireSupportedWeightN*slipA.Length/maxSpring - 1); // get the current index
		if(index < 0){ // first one
			maxSlipBase = slipR[0];
			maxAngleBase = slipA[0];
		} else if(index > slipA.Length - 2) { // last one
			maxSlipBase = slipR[slipA.Length - 1];
			maxAngleBase = slipA[slipA.Length - 1];
		} else {
			float left = (index+1)*maxSpring/slipA.Length;
			float right = (index+2)*maxSpring/slipA.Length;
			// blend between 2 values (linear interpolation
			maxSlipBase = Mathf.Lerp(slipR[index], slipR[index+1], (tireSupportedWeightN-left)/(right-left));
			maxAngleBase = Mathf.Lerp(slipA[index], slipA[index+1], (tireSupportedWeightN-left)/(right-left));
		}
		// update raw value for friction circle
		maxSlipLower = maxSlipBase;
		maxAngleLower = maxAngleBase;
	}
}
