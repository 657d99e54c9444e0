/*
 * Drives a car HUD made of GUIText and GUITexture elements laid out in pixels, plus needles drawn
 * with immediate-mode GUI. Layout scales every size by screen width over 1500 and positions each
 * element as a fraction of the space left after its own size is taken off the screen. Start builds
 * the layout hidden and snapshots the inspector settings into originalHUDSettings. Once
 * IRDSStatistics.GN is set, Update shows the enabled elements and, whenever that controller
 * changes, loads per-car or saved settings, rebuilds the layout and caches the drivetrain and
 * limits. Each frame Update refreshes the values that OnGUI's needles then read, and nothing
 * updates while Time.timeScale is 0.
 */
using UnityEngine;

public class IRDSCarGUI : MonoBehaviour {

	/// <summary>
	/// Reassigned from IRDSStatistics.GN every frame in Update; OnGUI draws nothing until it is
	/// set.
	/// </summary>
	IRDSCarControllerAI carAI;
	/// <summary>
	/// Cached only when the car changes, so every per-frame read of gear, rpm, turbo and fuel goes
	/// through the drivetrain captured at that moment.
	/// </summary>
	IRDSDrivetrain irdsDrive;
	
	//Gear
	public int fontSize;
	/// <summary>
	/// Multiplied by gearScreenWidth and gearScreenHeight in createGearGUI to give the text's pixel
	/// offset from the bottom-left corner.
	/// </summary>
	public float gearOffSetX = 762.0f;
	public float gearOffSetY = 510.0f;
	public Color gearColor;
	public GUIText gearGUIText;
	/// <summary>
	/// Full screen size, with no element size taken off, because the text's size is not known when
	/// the offset is computed.
	/// </summary>
	float gearScreenWidth, gearScreenHeight;
	public bool gearGui=false;

		
	//Speed
	public int speedfontSize;
	public bool digitalSpeed = false;
	public bool analogSpeed = false;
	public float speedOffSetX = 762.0f;
	public float speedOffSetY = 510.0f;
	public Color speedColor;
	public GUIText speedGUIText;
	float digitalSpeedScreenWidth, digitalSpeedScreenHeight;
	/// <summary>
	/// Speed scaled by 3.6 each frame; shared by the digital text and the analog speed needle.
	/// </summary>
	float speedo;
		
	//Turbo Gauge
	public bool turboGui = false;
	/// <summary>
	/// Screen size minus the scaled dial size, so a dialTurboPos component from 0 to 1 keeps the
	/// whole dial on screen. For example a 1500 px screen and a 300 px dial at scale 1 give 1200,
	/// and x 0.5 puts the left edge at 600.
	/// </summary>
	float turboGaugeDialscreenWidth , turboGaugeDialscreenHeight;
	public Texture2D needleTurboTex;
	public Vector2 dialTurboPos;
	/// <summary>
	/// The needle angle at a value of zero; topTurboAngle is the angle at the full value, and
	/// gaugeDisplay interpolates between them.
	/// </summary>
	public float stopTurboAngle;
	public float topTurboAngle;
	public float dialTurboWidth;
	public float dialTurboHeight;
	public float needleTurboWidth;
	public float needleTurboHeight;
	/// <summary>
	/// Divisor that sets where the needle's pivot sits inside its texture: 2 puts the pivot at the
	/// middle, 4 a quarter of the way in.
	/// </summary>
	public Vector2 needleCenterTurbo;
	public GUITexture turboGaugeGUITexture;
		
	//speedoDial
	public Texture2D needleSpeedoTex;
	public Vector2 dialSpeedoPos;
	public float stopSpeedoAngle;
	public float topSpeedoAngle;
	public float dialSpeedoWidth;
	public float dialSpeedoHeight;
	public float needleSpeedoWidth;
	public float needleSpeedoHeight;
	public Vector2 needleCenterSpeedo;
	/// <summary>
	/// Zero means "read from the car" when the car changes; any other value is kept as the full
	/// scale of the speed needle.
	/// </summary>
	public float topSpeed = 0;
	public GUITexture analogSpeedoGaugeBackground;
	float speedoGaugeDialscreenWidth, speedoGaugeDialscreenHeight;

	//acceloDial
	public bool analogTachoGauge = false;
	public Texture2D needleAcceleroTex;
	public Vector2 dialAcceleroPos;
	public float stopAcceleroAngle;
	public float topAcceleroAngle;
	public float dialAcceleroWidth;
	public float dialAcceleroHeight;
	public float needleAcceleroWidth;
	public float needleAcceleroHeight;
	public Vector2 needleCenterAccelero;
	public GUITexture analogAcceloGaugeBackground;
	float rpmGaugeDialscreenWidth, rpmGaugeDialscreenHeight;

	//TiresGUI
	public Texture2D tireTexture;
	public Vector2 tirePos;
	/// <summary>
	/// Multiplier on the tire texture's own pixel size, applied before the screen scale.
	/// </summary>
	public float tireSize;
	/// <summary>
	/// Screen width divided by 1500, the scale for every HUD size. A 750 px wide screen gives 0.5,
	/// so a 200 px dial is drawn 100 px wide.
	/// </summary>
	float proportionalSize;
	float tireScreenWidth;
	float tireScreenHeight;
	/// <summary>
	/// Used as the z of each tire element's position, which sets its draw order among the GUI
	/// elements.
	/// </summary>
	public int tireDepth;
	public bool tireGui = false;
	/// <summary>
	/// Indexed 0 to 3 as front-left, front-right, rear-left and rear-right in both CreateTiresGui
	/// and getTire.
	/// </summary>
	public GUITexture[] tireGUITexture;
	
	//gasTank
	public bool analogBarFuel = false;
	float fuelBarDialscreenWidth , fuelBarDialscreenHeight;
	public Vector2 dialFuelPos;
	/// <summary>
	/// Full value for the fuel bar and fuel needle, set from carAI.maxTorque when the car changes;
	/// the fuel needle is skipped while it is 0.
	/// </summary>
	public float maxMass;
	/// <summary>
	/// Current value read each frame from the fuel tank rigidbody's mass and divided by maxMass for
	/// both fuel displays.
	/// </summary>
	public float mass;
	public float dialFuelWidth;
	public float dialFuelHeight;
	public GUITexture fuelBarGUITexture;
	public GUITexture fuelBGGUITexture;
		
    //tachometerBar
	public bool analogTachoBar = false;
	float rpmBarDialscreenWidth , rpmBarDialscreenHeight;
	public Vector2 dialPos;
	public float dialRpmWidth;
	public float dialRpmHeight;
	public GUITexture tachoBarGUITexture;
	/// <summary>
	/// Like topSpeed, zero means it is taken from carAI.GetMaxRpms when the car changes; it sets
	/// the tacho needle's full scale.
	/// </summary>
	public float topRpm = 0;
	public float rpm;
    public GUITexture tachoBGGUITexture;
	
	//gasTGaugeDial
	public bool analogFuelGauge = false;
	float fuelGaugeDialscreenWidth , fuelGaugeDialscreenHeight;
	public Texture2D needleFuelGaugeTex;
	public Vector2 dialFuelGaugePos;
	public float stopFuelGaugeAngle;
	public float topFuelGaugeAngle;
	public float dialFuelGaugeWidth;
	public float dialFuelGaugeHeight;
	public float needleFuelGaugeWidth;
	public float needleFuelGaugeHeight;
	public Vector2 needleCenterFuelGauge;
	public GUITexture gasTGaugeDialGUITexture;
	
	/// <summary>
	/// Working colours for the four tire elements, seeded blue in CreateTiresGui and recomputed in
	/// getTire.
	/// </summary>
	Color[] tireColor;

	/// <summary>
	/// Set once, on the first frame IRDSStatistics.GN is set, and never cleared.
	/// </summary>
	bool guiActivated;

	/// <summary>
	/// The controller the current layout was built for; comparing its instance ID with carAI's
	/// detects a car change.
	/// </summary>
	public IRDSCarControllerAI carInstance;

	/// <summary>
	/// Snapshot of the inspector settings taken at Start and restored whenever a car has no per-car
	/// HUD or uses the global one.
	/// </summary>
	public IRDSCarHUDSettings originalHUDSettings;



	// Use this for initialization
	public void Start () {
		// resetHUD must run before SaveOriginalSettings so the saved screen width and height
		// values are the ones just computed, not zero.
		resetHUD ();
		SaveOriginalSettings ();
		
	}

	/// <summary>
	/// Recomputes scale and on-screen extents from the current Screen size, rebuilds the placement
	/// of each element, then hides them all. Callers that want the HUD visible must call
	/// activateGUI afterwards, as Update does.
	/// </summary>
	void resetHUD(){
		proportionalSize = Screen.width / 1500.0f;

		// Each extent is the screen size minus the element's scaled size. For example 1500 by 900
		// with a 300 by 100 bar at scale 1 gives 1200 by 800, so dialPos (0.5, 0.1) places the bar
		// at 600, 80 from the bottom-left.
		rpmBarDialscreenWidth = Screen.width - dialRpmWidth * proportionalSize;
		rpmBarDialscreenHeight = Screen.height - dialRpmHeight * proportionalSize;
		rpmGaugeDialscreenWidth = Screen.width - dialAcceleroWidth * proportionalSize;
		rpmGaugeDialscreenHeight = Screen.height - dialAcceleroHeight * proportionalSize;
		speedoGaugeDialscreenWidth = Screen.width - dialSpeedoWidth * proportionalSize;
		speedoGaugeDialscreenHeight = Screen.height - dialSpeedoHeight * proportionalSize;
		turboGaugeDialscreenWidth = Screen.width - dialTurboWidth * proportionalSize;
		turboGaugeDialscreenHeight = Screen.height - dialTurboHeight * proportionalSize;
		fuelBarDialscreenWidth = Screen.width - dialFuelWidth * proportionalSize;
		fuelBarDialscreenHeight = Screen.height - dialFuelHeight * proportionalSize;
		fuelGaugeDialscreenWidth = Screen.width - dialFuelGaugeWidth * proportionalSize;
		fuelGaugeDialscreenHeight = Screen.height - dialFuelGaugeHeight * proportionalSize;
		// Reads element 0's texture before CreateTiresGui below assigns tireTexture, so on the
		// first call it sees whatever that element already held; when there is no texture the
		// previous tire extents are kept.
		if(tireGUITexture[0].texture){
			tireScreenWidth = Screen.width - tireGUITexture[0].texture.width * tireSize * proportionalSize;
			tireScreenHeight = Screen.height - tireGUITexture[0].texture.height * tireSize * proportionalSize;
		}
		gearScreenWidth = Screen.width;
		gearScreenHeight = Screen.height;
		digitalSpeedScreenWidth = Screen.width;
		digitalSpeedScreenHeight = Screen.height;
		
		// These use the extents just computed, so they must come after the block above.
		createGearGUI ();
		createSpeedGUI ();
		createAccelGui ();
		createAccelGaugeGui();
		CreateTiresGui ();
		createFuelGui ();
		createTurboGaugeGui ();
		createFuelGaugeGui ();
		createSpeedGaugeGui ();
		
		// Everything starts hidden; at Start the HUD stays hidden until a car appears and
		// activateGUI runs.
		deactivateGUI ();
	}
	
	// Update is called once per frame
	void Update () {

		if(Time.timeScale != 0){
			// Scale follows the screen every frame, but the extents are only recomputed in
			// resetHUD, on a car change.
			proportionalSize = Screen.width / 1500.0f;
			if( IRDSStatistics.GN ){

				if( !guiActivated ){
					guiActivated = true;
					activateGUI();
				}
				
				// Assigned every frame so OnGUI and the refresh methods below always use the
				// current controller.
				carAI = IRDSStatistics.GN;

				// The first time through carInstance is null, so settings load for the first car
				// as well.
				if( !carInstance || carInstance.GetInstanceID() != carAI.GetInstanceID() )
				{
					IRDSPerCarGUI carGUI = carAI.GetComponent<IRDSPerCarGUI>();
					if( carGUI )
					{
						// A per-car component that opts out of the global HUD supplies its own
						// settings; otherwise the snapshot from Start is restored.
						if( !carGUI.useGlobalCarHUD )
						{
							SetCarHUDSettings( carGUI.carHud );
						}
						else{
							SetCarHUDSettings( originalHUDSettings );
						}
					}
					else{
						SetCarHUDSettings( originalHUDSettings );
					}

					// resetHUD recomputes proportionalSize and every extent that SetCarHUDSettings
					// just copied, so those saved values are replaced by ones from the current
					// Screen. It also applies the new font sizes and colours, and hides
					// everything, so activateGUI must follow to show the elements the new flags
					// enable.
					resetHUD();
					activateGUI();

					carInstance = carAI;

					irdsDrive = IRDSStatistics.GN.GetCarInputs().GetDrivetrain();
					// Because SetCarHUDSettings just restored topSpeed and topRpm, a saved 0 makes
					// each new car supply its own limit, while a non-zero saved value applies to
					// every car using those settings.
					if( topSpeed == 0 ){
						topSpeed = carAI.GetTopSpeed();
					}

					if( topRpm == 0 ) {
						topRpm = carAI.GetMaxRpms();
					}
					maxMass = carAI.maxTorque;

					//turbo
					if(irdsDrive.growlPSI == 0 && turboGaugeGUITexture.enabled){
						turboGaugeGUITexture.enabled = false;
					}
					else if(irdsDrive.growlPSI > 0 && !turboGaugeGUITexture.enabled && turboGui){
						turboGaugeGUITexture.enabled = true;
					}
					else if(!turboGui){
						turboGaugeGUITexture.enabled = false;
					}
				}
			
				//gear
				getGears();

				//digital speed
				if(digitalSpeed){
					// Only the text needs the flag; speedo below is computed every frame because
					// the analog needle also reads it.
					getSpeed();
				}
				
				//Speed
				speedo = carAI.GetCarSpeed() * 3.6f;

				rpm = irdsDrive.rpm;

				mass = irdsDrive.fuelTank.rigidbody.mass;
				//AccelGUI
				if(analogTachoBar){
					getAccel();
				}
				
				//tires
				if(tireGui){
					getTire();
				}
				
				//gasTank
				if(analogBarFuel){
					getFuel();
				}

				
			}
		}

		
	}

	/// <summary>
	/// Gear 0 shows R, gear 1 shows N, and higher gears are shown one lower, so gear 2 shows 1 and
	/// gear 6 shows 5.
	/// </summary>
	void getGears() {
		if (irdsDrive.gear == 0){
			gearGUIText.text = "R";
		}
		 
		else if(irdsDrive.gear==1){
			gearGUIText.text = "N";
		}
		else{
			gearGUIText.text = (irdsDrive.gear - 1).ToString();
		}
	}
	
	public void createGearGUI() {
		
		// Position is zeroed and scale set to zero so the pixel offset alone places the text from
		// the bottom-left corner; z is kept as the draw order.
		gearGUIText.transform.position = new Vector3(0.0f, 0.0f, gearGUIText.transform.position.z);
		gearGUIText.transform.localScale = Vector3.zero;
		
		// Rounded down after scaling. For example 40 at a 1200 px wide screen is 40 × 0.8 = 32.
		gearGUIText.fontSize =Mathf.FloorToInt(fontSize * proportionalSize);
		if( Application.isPlaying ) {
			gearGUIText.material.color = gearColor;
		}
		// Both offsets are multiplied by the full screen size, so the offset sets are fractions of
		// the screen.
		gearGUIText.pixelOffset = new Vector2( (gearOffSetX) * gearScreenWidth , gearOffSetY * gearScreenHeight );
		
	}
	
	void getSpeed() {
		// Rounded to a whole number, so 89.6 shows as 90.
		speedGUIText.text = Mathf.RoundToInt(speedo).ToString();
	}
	
	public void createSpeedGUI() {
		
		speedGUIText.transform.position = new Vector3(0.0f, 0.0f, speedGUIText.transform.position.z);
		speedGUIText.transform.localScale = Vector3.zero;
		
		
		speedGUIText.fontSize = Mathf.FloorToInt(speedfontSize * proportionalSize);
		// A right anchor makes extra digits grow leftward from the offset point, keeping the right
		// edge still.
		speedGUIText.anchor = TextAnchor.MiddleRight;
		if( Application.isPlaying ) {
			speedGUIText.material.color = speedColor;
		}
		speedGUIText.pixelOffset = new Vector2(digitalSpeedScreenWidth * speedOffSetX, digitalSpeedScreenHeight * speedOffSetY );
	}
	
	/// <summary>
	/// Needles are redrawn on every GUI event from values that Update refreshed, so nothing shows
	/// until Update has set carAI. Hiding the GUITexture backgrounds through deactivateGUI does not
	/// stop these needles; only the flags and carAI do.
	/// </summary>
	void OnGUI() {
		if(Time.timeScale != 0){
			if( carAI ){
						
				///Turbo guage
				if( irdsDrive != null ){
					// The turbo needle runs from zero to growlPSI and appears only for a positive
					// growlPSI with turboGui on.
					if(irdsDrive.growlPSI != 0){
						if(irdsDrive.growlPSI > 0 && turboGui){
							gaugeDisplay( needleTurboTex,  dialTurboPos, 
							            turboGaugeDialscreenWidth, 
							            turboGaugeDialscreenHeight, 
							            dialTurboWidth, dialTurboHeight, 
							            irdsDrive.turboAirPresure, irdsDrive.growlPSI, 
							            topTurboAngle, stopTurboAngle, 
							            needleTurboWidth, needleTurboHeight, needleCenterTurbo );
						}
					}
				}

				//Speedodial
				if(analogSpeed){
					gaugeDisplay( needleSpeedoTex,  dialSpeedoPos, 
					            speedoGaugeDialscreenWidth, 
					            speedoGaugeDialscreenHeight, 
					            dialSpeedoWidth, dialSpeedoHeight, 
					            speedo, topSpeed, 
					            topSpeedoAngle, stopSpeedoAngle, 
					            needleSpeedoWidth, needleSpeedoHeight, needleCenterSpeedo );			
				}
							
				//acceloDial
				if(analogTachoGauge){
					gaugeDisplay( needleAcceleroTex,  dialAcceleroPos, 
					            rpmGaugeDialscreenWidth, 
					            rpmGaugeDialscreenHeight, 
					            dialAcceleroWidth, dialAcceleroHeight, 
					            rpm, topRpm, 
					            topAcceleroAngle, stopAcceleroAngle, 
					            needleAcceleroWidth, needleAcceleroHeight, needleCenterAccelero );			
				}		
					
				//fuelGauge
				if(analogFuelGauge && maxMass != 0){
					gaugeDisplay( needleFuelGaugeTex,  dialFuelGaugePos, 
				            fuelGaugeDialscreenWidth, 
				            fuelGaugeDialscreenHeight, 
				            dialFuelGaugeWidth, dialFuelGaugeHeight, 
				            mass, maxMass, 
				            topFuelGaugeAngle, stopFuelGaugeAngle, 
				            needleFuelGaugeWidth, needleFuelGaugeHeight, needleCenterFuelGauge );
				}
			}
		}
	}
	
	/// <summary>
	/// Draws one needle rotated about the centre of its dial background, converting the
	/// background's bottom-up pixel placement into GUI coordinates, which run top-down.
	/// </summary>
	private void gaugeDisplay( Texture2D needleTex , Vector2 dialpos, 
	                          float dialscreenwidth, float dialscreenheight,
	                          float dialWidth, float dialheight,
	                          float mainCurrent, float mainTotal, 
	                          float topAngle, float stopangle, 
	                          float needleWidth, float needleHeight, Vector2 needleCenter){
		// The y term flips the bottom-up placement. With a 900 px screen, a 300 px dial at scale 1
		// and pos.y 0.2, the extent is 600 and the centre is 0.8 × 600 + 150 = 630 from the top,
		// the middle of a background drawn 120 to 420 from the bottom.
		Vector2 center = new Vector2((dialpos.x * dialscreenwidth) + (dialWidth * proportionalSize / 2.0f), (1.0f-dialpos.y) * dialscreenheight + (dialheight * proportionalSize / 2.0f));
		
		Matrix4x4 originalMatrix = GUI.matrix;
		
		
		// Mathf.Lerp clamps the fraction to 0 to 1, so values past the full scale pin the needle
		// at topAngle. For example 120 of 240 with angles -120 and 120 gives 0 degrees.
		float fraction = mainCurrent / mainTotal;
		float angle = Mathf.Lerp(stopangle, topAngle, fraction);
		
		GUIUtility.RotateAroundPivot(angle, center);
		// Offsets the needle rect by its scaled size divided by needleCenter, so that point of the
		// texture lands on the pivot. With width 20, scale 1 and needleCenter.x 2, the rect starts
		// 10 px left of the centre.
		GUI.DrawTexture(new Rect(center.x - (needleWidth * proportionalSize / needleCenter.x), center.y - (needleHeight * proportionalSize / needleCenter.y), needleWidth * proportionalSize, needleHeight * proportionalSize), needleTex);
		
		// Restoring the matrix stops the rotation from carrying over to later GUI drawing in the
		// same frame.
		GUI.matrix = originalMatrix; //can only rotate on one axis so using the matrix to change the axis back.
	}
	
	public void createAccelGui() {
		
		tachoBGGUITexture.transform.position = new Vector3( 0.0f, 0.0f, tachoBGGUITexture.transform.position.z );
		tachoBGGUITexture.transform.localScale = Vector3.zero;
		// The background is 30 units wider than the bar, scaled with it, and shares the bar's
		// origin.
		tachoBGGUITexture.pixelInset = new Rect( dialPos.x * rpmBarDialscreenWidth, 
		                                   dialPos.y * rpmBarDialscreenHeight, 
		                                    (dialRpmWidth + 30.0f) * proportionalSize, 
		                                     dialRpmHeight * proportionalSize);
		
		
		tachoBarGUITexture.transform.position = new Vector3(0.0f, 0.0f, tachoBarGUITexture.transform.position.z);
		tachoBarGUITexture.transform.localScale = Vector3.zero;
		// Starts at full width; getAccel overwrites the width every frame while the bar is
		// enabled.
		tachoBarGUITexture.pixelInset = new Rect( dialPos.x * rpmBarDialscreenWidth, 
		                                               dialPos.y * rpmBarDialscreenHeight, 
		                                                dialRpmWidth * proportionalSize, 
		                                                dialRpmHeight * proportionalSize);
		
		
		
	
		
	}
	
	
	public void createAccelGaugeGui() {
		
		analogAcceloGaugeBackground.transform.position = new Vector3(0.0f, 0.0f, analogAcceloGaugeBackground.transform.position.z);
		analogAcceloGaugeBackground.transform.localScale = Vector3.zero;
		// Positioned with the same extent and dialAcceleroPos that gaugeDisplay uses, so the tacho
		// needle's pivot lands at this texture's centre.
		analogAcceloGaugeBackground.pixelInset = new Rect( dialAcceleroPos.x * rpmGaugeDialscreenWidth, 
		                                              dialAcceleroPos.y * rpmGaugeDialscreenHeight, 
		                                               dialAcceleroWidth * proportionalSize, 
		                                               dialAcceleroHeight * proportionalSize);
		
	}
	
	public void createTurboGaugeGui() {
				
		turboGaugeGUITexture.transform.position = new Vector3(0.0f, 0.0f, turboGaugeGUITexture.transform.position.z);
		turboGaugeGUITexture.transform.localScale = Vector3.zero;
		// Must share dialTurboPos and the turbo extents with gaugeDisplay so the turbo needle
		// pivots at this dial's centre.
		turboGaugeGUITexture.pixelInset = new Rect( dialTurboPos.x * turboGaugeDialscreenWidth, 
		                                          dialTurboPos.y * turboGaugeDialscreenHeight, 
		                                           dialTurboWidth * proportionalSize, 
		                                           dialTurboHeight * proportionalSize);

	}
	
	public void createSpeedGaugeGui() {
		
		analogSpeedoGaugeBackground.transform.position = new Vector3( 0.0f, 0.0f, analogSpeedoGaugeBackground.transform.position.z);
		analogSpeedoGaugeBackground.transform.localScale = Vector3.zero;
		// Placement here and the speed needle's pivot in gaugeDisplay are derived from the same
		// fields, so changing one without the other misaligns them.
		analogSpeedoGaugeBackground.pixelInset = new Rect( dialSpeedoPos.x * speedoGaugeDialscreenWidth, 
		                                              dialSpeedoPos.y * speedoGaugeDialscreenHeight, 
		                                               dialSpeedoWidth * proportionalSize, 
		                                               dialSpeedoHeight * proportionalSize);
		
	}
	
	
	public void createFuelGaugeGui() {
		
		gasTGaugeDialGUITexture.transform.position = new Vector3(0.0f, 0.0f, gasTGaugeDialGUITexture.transform.position.z);
		gasTGaugeDialGUITexture.transform.localScale = Vector3.zero;
		// Same rule as the other dials: the fuel needle pivots at the centre of the rect set here.
		gasTGaugeDialGUITexture.pixelInset = new Rect( dialFuelGaugePos.x * fuelGaugeDialscreenWidth, 
		                                          dialFuelGaugePos.y * fuelGaugeDialscreenHeight, 
		                                           dialFuelGaugeWidth * proportionalSize, 
		                                           dialFuelGaugeHeight * proportionalSize);
		
	}
	
	
	/// <summary>
	/// The bar width follows rpm over the drivetrain's maxRPM, not the topRpm field used by the
	/// dial. For example, 3500 of 7000 gives half the width.
	/// </summary>
	void getAccel() {
		tachoBarGUITexture.pixelInset = new Rect(	
			dialPos.x * rpmBarDialscreenWidth, 
			dialPos.y * rpmBarDialscreenHeight, 
			dialRpmWidth * (rpm / irdsDrive.maxRPM) * proportionalSize, 
			dialRpmHeight * proportionalSize);
		
	}
	
	public void createFuelGui() {
		
		
		fuelBGGUITexture.transform.position = new Vector3(0.0f, 0.0f, fuelBGGUITexture.transform.position.z);
		fuelBGGUITexture.transform.localScale = Vector3.zero;
		// The background is shifted 2.5 px left unscaled and made 5 units wider and taller,
		// scaled, to frame the bar.
		fuelBGGUITexture.pixelInset = new Rect( dialFuelPos.x * fuelBarDialscreenWidth-2.5f, 
		                                   dialFuelPos.y * fuelBarDialscreenHeight, 
		                                    (dialFuelWidth + 5.0f) * proportionalSize, 
		                                    (dialFuelHeight + 5.0f) * proportionalSize);
		
		
		fuelBarGUITexture.transform.position = new Vector3(0.0f, 0.0f, fuelBarGUITexture.transform.position.z);
		fuelBarGUITexture.transform.localScale = Vector3.zero;
		// Starts at twice dialFuelHeight; getFuel replaces the height every frame while the bar is
		// enabled.
		fuelBarGUITexture.pixelInset = new Rect( 	dialFuelPos.x * fuelBarDialscreenWidth, 
		                                               		dialFuelPos.y * fuelBarDialscreenHeight, 
		                                                	dialFuelWidth * proportionalSize, 
		                                                	dialFuelHeight * 2f * proportionalSize);
		
	}
	
	void getFuel(){
		// Height follows fuel over maxMass. For example dialFuelHeight 100 with mass 30 of 60
		// gives 50, times the scale.
		fuelBarGUITexture.pixelInset = new Rect(
			dialFuelPos.x * fuelBarDialscreenWidth, 
			dialFuelPos.y * fuelBarDialscreenHeight, 
			dialFuelWidth * proportionalSize, 
			dialFuelHeight * (mass/maxMass) * proportionalSize);
		
	}
	
	/// <summary>
	/// Assigns the tire texture to all four elements, seeds each colour as pure blue while keeping
	/// its alpha, and lays them out as a 2 by 2 grid.
	/// </summary>
	public void CreateTiresGui () {
		if(tireTexture){
			tireColor = new Color[4];
			for(int i = 0; i < 4; i++) {
				
				tireGUITexture[i].transform.position = new Vector3(0.0f, 0.0f, tireDepth);
				tireGUITexture[i].transform.localScale = Vector3.zero;
				
				tireGUITexture[i].texture = tireTexture;
				tireColor[i] = tireGUITexture[i].color;
				tireColor[i].b = 1.0f;
				tireColor[i].r = 0.0f;
				tireColor[i].g = 0.0f;
			}
			
			if(tireGUITexture.Length >= 4) {
				// Element 0 sits at the base point, element 1 one tile to its right; elements 2
				// and 3 subtract one tile height, and because pixelInset counts up from the bottom
				// they sit below.
				tireGUITexture[0].pixelInset = new Rect(
					tirePos.x * tireScreenWidth , 
					tirePos.y * tireScreenHeight, 
					tireTexture.width * tireSize * proportionalSize, 
					tireTexture.height * tireSize * proportionalSize);
				tireGUITexture[1].pixelInset = new Rect(
					tirePos.x * tireScreenWidth + tireTexture.width * tireSize  * proportionalSize, 
					tirePos.y * tireScreenHeight, 
					tireTexture.width * tireSize * proportionalSize, 
					tireTexture.height * tireSize * proportionalSize);
				tireGUITexture[2].pixelInset = new Rect(
					tirePos.x * tireScreenWidth , 
					tirePos.y * tireScreenHeight - tireTexture.height * tireSize * proportionalSize,
					tireTexture.width * tireSize * proportionalSize, 
					tireTexture.height * tireSize * proportionalSize);
				tireGUITexture[3].pixelInset = new Rect(
					tirePos.x * tireScreenWidth + tireTexture.width * tireSize  * proportionalSize, 
					tirePos.y * tireScreenHeight - tireTexture.height * tireSize  * proportionalSize,
					tireTexture.width * tireSize * proportionalSize, 
					tireTexture.height * tireSize * proportionalSize);
			}
		}
		else {
			// With no tire texture all four elements are cleared so nothing is drawn.
			for(int i = 0; i < 4; i++) {
				tireGUITexture[i].texture = null;
			}
		}
		
	}
	
	void getTire(){
		// Each wheel picks its tile by wheelPosition, so a wheel with any other label changes
		// nothing.
		foreach (IRDSWheel rim in carAI.GetIRDSWheels()) {
			if(rim.wheelPosition == "FL")
			{
				// While the tyre temperature is under 1, the colour fades from blue to green. For
				// example, 0.25 gives b 0.75 and g 0.25.
				if( rim.tyreTemperature < 1.0f )
				{
					tireColor[0].b = 1.0f - rim.tyreTemperature;
					tireColor[0].g = rim.tyreTemperature;
					tireColor[0].r = 0.0f;
				}
				else{
					// Once the temperature reaches 1, the colour goes from green to red as wear lowers
					// fCoefficients[2] against originalB2. For example, half of it gives r 0.5 and g 0.5.
					tireColor[0].r = 1.0f - (rim.fCoefficients[2] / rim.originalB2);
					tireColor[0].g = rim.fCoefficients[2] / rim.originalB2;
					tireColor[0].b = 0.0f;
				}
				tireGUITexture[0].color = tireColor[0];
			}
			else if(rim.wheelPosition == "FR") 
			{
				// Same colour rules as the front-left tile, applied to tile 1.
				if( rim.tyreTemperature < 1.0f )
				{
					tireColor[1].b = 1.0f - rim.tyreTemperature;
					tireColor[1].g = rim.tyreTemperature;
					tireColor[1].r = 0.0f;
				}
				else{
					tireColor[1].r = 1.0f - (rim.fCoefficients[2] / rim.originalB2);
					tireColor[1].g = rim.fCoefficients[2] / rim.originalB2;
					tireColor[1].b = 0.0f;
				}
				tireGUITexture[1].color = tireColor[1];

			}
			else if(rim.wheelPosition == "RL") 
			{
				// Same colour rules, applied to the rear-left tile 2.
				if( rim.tyreTemperature < 1.0f )
				{
					tireColor[2].b = 1.0f - rim.tyreTemperature;
					tireColor[2].g = rim.tyreTemperature;
					tireColor[2].r = 0.0f;
				}
				else{
					tireColor[2].r = 1.0f - (rim.fCoefficients[2] / rim.originalB2);
					tireColor[2].g = rim.fCoefficients[2] / rim.originalB2;
					tireColor[2].b = 0.0f;
				}
				tireGUITexture[2].color = tireColor[2];
			}
			else if(rim.wheelPosition == "RR") 
			{
				// Same colour rules, applied to the rear-right tile 3.
				if( rim.tyreTemperature < 1.0f )
				{
					tireColor[3].b = 1.0f - rim.tyreTemperature;
					tireColor[3].g = rim.tyreTemperature;
					tireColor[3].r = 0.0f;
				}
				else{
					tireColor[3].r = 1.0f - (rim.fCoefficients[2] / rim.originalB2);
					tireColor[3].g = rim.fCoefficients[2] / rim.originalB2;
					tireColor[3].b = 0.0f;
				}
				tireGUITexture[3].color = tireColor[3];
			}
		}
		
		
		// The grid is laid out again every frame with the current proportionalSize but the tire
		// extents from the last resetHUD.
		if(tireGUITexture.Length >= 4) {
			tireGUITexture[0].pixelInset = new Rect(
				tirePos.x * tireScreenWidth , 
				tirePos.y * tireScreenHeight, 
				tireTexture.width * tireSize * proportionalSize, 
				tireTexture.height * tireSize * proportionalSize);
			tireGUITexture[1].pixelInset = new Rect(
				tirePos.x * tireScreenWidth + tireTexture.width * tireSize * proportionalSize, 
				tirePos.y * tireScreenHeight, 
				tireTexture.width * tireSize * proportionalSize, 
				tireTexture.height * tireSize * proportionalSize);
			tireGUITexture[2].pixelInset = new Rect(
				tirePos.x * tireScreenWidth , 
				tirePos.y * tireScreenHeight - tireTexture.height * tireSize * proportionalSize,
				tireTexture.width * tireSize * proportionalSize, 
				tireTexture.height * tireSize * proportionalSize);
			tireGUITexture[3].pixelInset = new Rect(
				tirePos.x * tireScreenWidth + tireTexture.width * tireSize  * proportionalSize, 
				tirePos.y * tireScreenHeight - tireTexture.height * tireSize  * proportionalSize,
				tireTexture.width * tireSize * proportionalSize, 
				tireTexture.height * tireSize * proportionalSize);
		}
	}
	
	/// <summary>
	/// Repeats the extent maths of resetHUD against a given view size instead of Screen. It neither
	/// places nor shows any element, so placement changes only when the create methods run
	/// afterwards.
	/// </summary>
	public void EditorUpdate(Vector2 sceneScreen){

		proportionalSize = sceneScreen.x / 1500f;

		rpmBarDialscreenWidth = sceneScreen.x - dialRpmWidth * proportionalSize;
		rpmBarDialscreenHeight = sceneScreen.y - dialRpmHeight * proportionalSize;
		rpmGaugeDialscreenWidth = sceneScreen.x - dialAcceleroWidth * proportionalSize;
		rpmGaugeDialscreenHeight = sceneScreen.y - dialAcceleroHeight * proportionalSize;
		speedoGaugeDialscreenWidth = sceneScreen.x - dialSpeedoWidth * proportionalSize;
		speedoGaugeDialscreenHeight = sceneScreen.y - dialSpeedoHeight * proportionalSize;
		turboGaugeDialscreenWidth = sceneScreen.x - dialTurboWidth * proportionalSize;
		turboGaugeDialscreenHeight = sceneScreen.y - dialTurboHeight * proportionalSize;
		fuelBarDialscreenWidth = sceneScreen.x - dialFuelWidth * proportionalSize;
		fuelBarDialscreenHeight = sceneScreen.y - dialFuelHeight * proportionalSize;
		fuelGaugeDialscreenWidth = sceneScreen.x - dialFuelGaugeWidth * proportionalSize;
		fuelGaugeDialscreenHeight = sceneScreen.y - dialFuelGaugeHeight * proportionalSize;
		// As in resetHUD, the tire extents change only when element 0 already has a texture.
		if(tireGUITexture[0].texture){
			tireScreenWidth = sceneScreen.x - tireGUITexture[0].texture.width * tireSize * proportionalSize;
			tireScreenHeight = sceneScreen.y - tireGUITexture[0].texture.height * tireSize * proportionalSize;
		}
		gearScreenWidth = sceneScreen.x;
		gearScreenHeight = sceneScreen.y;
		digitalSpeedScreenWidth = sceneScreen.x;
		digitalSpeedScreenHeight = sceneScreen.y;
		
	}

	
	/// <summary>
	/// Enables each element exactly when its flag is set; all four tire elements follow tireGui
	/// together.
	/// </summary>
	public void activateGUI(){
		//gear
		if(gearGui){
			gearGUIText.enabled =true;
		}
		else{
			gearGUIText.enabled =false;
		}
		
		//speedN
		if(digitalSpeed){
			speedGUIText.enabled =true;
		}
		else{
			speedGUIText.enabled =false;
		}
		//acceloGauge
		if(analogTachoBar){
			tachoBarGUITexture.enabled =true;
			tachoBGGUITexture.enabled =true;
		}
		else{
			tachoBarGUITexture.enabled =false;
			tachoBGGUITexture.enabled =false;
		}
		//accelo
		if(analogTachoGauge){
			analogAcceloGaugeBackground.enabled =true;
		}
		else{
			analogAcceloGaugeBackground.enabled =false;
		}
		//TireGUI
		if(tireGui){
			foreach(GUITexture o in tireGUITexture){
				o.enabled =true;
			}
		}
		else{
			foreach(GUITexture o in tireGUITexture){
				o.enabled =false;
			}
		}
		//gasTankGUI
		if(analogBarFuel){
			fuelBarGUITexture.enabled =true;
			fuelBGGUITexture.enabled =true;
		}
		else{
			fuelBarGUITexture.enabled =false;
			fuelBGGUITexture.enabled =false;
		}
		//gasTGaugeDialGUI
		if(analogFuelGauge){
			gasTGaugeDialGUITexture.enabled =true;
		}
		else{
			gasTGaugeDialGUITexture.enabled =false;
		}
		//speedo
		if(analogSpeed){
			analogSpeedoGaugeBackground.enabled =true;
		}
		else{
			analogSpeedoGaugeBackground.enabled =false;
		}
		//turbochargeGauge
		if(turboGui){
			// This follows only turboGui; Update's growlPSI check, run on a car change after this
			// call, can hide the dial again.
			turboGaugeGUITexture.enabled =true;
		}
		else{
			turboGaugeGUITexture.enabled =false;
		}
	}
	
	/// <summary>
	/// Hides every GUITexture and GUIText element regardless of the flags.
	/// </summary>
	public void deactivateGUI(){
		gearGUIText.enabled =false;
		speedGUIText.enabled =false;
		tachoBarGUITexture.enabled =false;
		tachoBGGUITexture.enabled =false;
		analogAcceloGaugeBackground.enabled =false;
		foreach(GUITexture o in tireGUITexture){
			o.enabled =false;
		}
		fuelBarGUITexture.enabled =false;
		fuelBGGUITexture.enabled =false;
		gasTGaugeDialGUITexture.enabled =false;
		analogSpeedoGaugeBackground.enabled =false;
		turboGaugeGUITexture.enabled =false;
	}

	/// <summary>
	/// Copies the settings, computed extents, textures and each element's z depth, so Start must
	/// run resetHUD first for the extents to be non-zero. topSpeed and topRpm are saved as they
	/// stand at Start, usually 0.
	/// </summary>
	void SaveOriginalSettings(){
		originalHUDSettings.gearOffSetX = gearOffSetX;
		originalHUDSettings.gearOffSetY = gearOffSetY;
		originalHUDSettings.GearfontSize = fontSize;
		originalHUDSettings.gearColor = gearColor;
		originalHUDSettings.gearFont = gearGUIText.font;
		originalHUDSettings.gearFontStyle = gearGUIText.fontStyle;
		originalHUDSettings.gearScreenWidth = gearScreenWidth;
		originalHUDSettings.gearScreenHeight = gearScreenHeight;
		originalHUDSettings.gearGui = gearGui;
		// Depth is stored as the transform's z so SetCarHUDSettings can rebuild the position as
		// (0, 0, depth).
		originalHUDSettings.gearDepth = gearGUIText.transform.position.z;

		originalHUDSettings.speedOffSetX = speedOffSetX;
		originalHUDSettings.speedOffSetY = speedOffSetY;
		originalHUDSettings.speedfontSize = speedfontSize;
		originalHUDSettings.speedColor = speedColor;
		originalHUDSettings.speedFont = speedGUIText.font;
		originalHUDSettings.speedFontStyle = speedGUIText.fontStyle;
		originalHUDSettings.analogSpeed = analogSpeed;
		originalHUDSettings.digitalSpeed = digitalSpeed;
		originalHUDSettings.digitalSpeedScreenWidth = digitalSpeedScreenWidth;
		originalHUDSettings.digitalSpeedScreenHeight = digitalSpeedScreenHeight;
		originalHUDSettings.speedDepth = speedGUIText.transform.position.z;

		originalHUDSettings.turboGaugeDialscreenWidth = turboGaugeDialscreenWidth;
		originalHUDSettings.turboGaugeDialscreenHeight = turboGaugeDialscreenHeight;
		originalHUDSettings.needleTurboTex = needleTurboTex;
		originalHUDSettings.dialTurboPos = dialTurboPos;
		originalHUDSettings.stopTurboAngle = stopTurboAngle;
		originalHUDSettings.topTurboAngle = topTurboAngle;
		originalHUDSettings.dialTurboWidth = dialTurboWidth;
		originalHUDSettings.dialTurboHeight = dialTurboHeight;
		originalHUDSettings.needleTurboWidth = needleTurboWidth;
		originalHUDSettings.needleTurboHeight = needleTurboHeight;
		originalHUDSettings.needleCenterTurbo = needleCenterTurbo;
		originalHUDSettings.dialTurboTexture = turboGaugeGUITexture.texture;
		originalHUDSettings.turboGui = turboGui;
		originalHUDSettings.turboDepth = turboGaugeGUITexture.transform.position.z;

		originalHUDSettings.speedGaugeDialscreenWidth = speedoGaugeDialscreenWidth;
		originalHUDSettings.speedGaugeDialscreenHeight = speedoGaugeDialscreenHeight;
		originalHUDSettings.needleSpeedoTex = needleSpeedoTex;
		originalHUDSettings.dialSpeedoPos = dialSpeedoPos;
		originalHUDSettings.stopSpeedoAngle = stopSpeedoAngle;
		originalHUDSettings.topSpeedoAngle = topSpeedoAngle;
		originalHUDSettings.dialSpeedoWidth = dialSpeedoWidth;
		originalHUDSettings.dialSpeedoHeight = dialSpeedoHeight;
		originalHUDSettings.needleSpeedoWidth = needleSpeedoWidth;
		originalHUDSettings.needleSpeedoHeight = needleSpeedoHeight;
		originalHUDSettings.needleCenterSpeedo = needleCenterSpeedo;
		originalHUDSettings.topSpeed = topSpeed;
		originalHUDSettings.dialSpeedoTexture = analogSpeedoGaugeBackground.texture;
		originalHUDSettings.speedGaugeDepth = analogSpeedoGaugeBackground.transform.position.z;

		originalHUDSettings.rpmGaugeDialscreenWidth = rpmGaugeDialscreenWidth;
		originalHUDSettings.rpmGaugeDialscreenHeight = rpmGaugeDialscreenHeight;
		originalHUDSettings.needleAcceloTex = needleAcceleroTex;
		originalHUDSettings.dialAcceloPos = dialAcceleroPos;
		originalHUDSettings.stopAcceloAngle = stopAcceleroAngle;
		originalHUDSettings.topAcceloAngle = topAcceleroAngle;
		originalHUDSettings.dialAcceloWidth = dialAcceleroWidth;
		originalHUDSettings.dialAcceloHeight = dialAcceleroHeight;
		originalHUDSettings.needleAcceloWidth = needleAcceleroWidth;
		originalHUDSettings.needleAcceloHeight = needleAcceleroHeight;
		originalHUDSettings.needleCenterAccelo = needleCenterAccelero;
		originalHUDSettings.analogTachoGauge = analogTachoGauge;
		originalHUDSettings.dialAcceloTexture = analogAcceloGaugeBackground.texture;
		originalHUDSettings.tachoanalogDepth = analogAcceloGaugeBackground.transform.position.z;

		originalHUDSettings.rpmBarDialscreenWidth = rpmBarDialscreenWidth;
		originalHUDSettings.rpmBarDialscreenHeight = rpmBarDialscreenHeight;
		originalHUDSettings.dialPos = dialPos;
		originalHUDSettings.dialRpmWidth = dialRpmWidth;
		originalHUDSettings.dialRpmHeight = dialRpmHeight;
		originalHUDSettings.tachoBarTexture = tachoBarGUITexture.texture;
		originalHUDSettings.topRpm = topRpm;
		originalHUDSettings.tachoBGTexture = tachoBGGUITexture.texture;
		originalHUDSettings.analogTachoBar = analogTachoBar;
		originalHUDSettings.tachoBarDepth1 = tachoBarGUITexture.transform.position.z;
		originalHUDSettings.tachoBarDepth2 = tachoBGGUITexture.transform.position.z;

		originalHUDSettings.fuelBarDialscreenWidth = fuelBarDialscreenWidth;
		originalHUDSettings.fuelBarDialscreenHeight = fuelBarDialscreenHeight;
		originalHUDSettings.dialFuelPos = dialFuelPos;
		originalHUDSettings.dialFuelWidth = dialFuelWidth;
		originalHUDSettings.dialFuelHeight = dialFuelHeight;
		originalHUDSettings.fuelBarTexture = fuelBarGUITexture.texture;
		originalHUDSettings.fuelBGTexture = fuelBGGUITexture.texture;
		originalHUDSettings.analogBarFuel = analogBarFuel;
		originalHUDSettings.fuelBarDepth1 = fuelBarGUITexture.transform.position.z;
		originalHUDSettings.fuelBarDepth2 = fuelBGGUITexture.transform.position.z;

		originalHUDSettings.fuelGaugeDialscreenWidth = fuelGaugeDialscreenWidth;
		originalHUDSettings.fuelGaugeDialscreenHeight = fuelGaugeDialscreenHeight;
		originalHUDSettings.needleFuelGaugeTex = needleFuelGaugeTex;
		originalHUDSettings.dialFuelGaugePos = dialFuelGaugePos;
		originalHUDSettings.stopFuelGaugeAngle = stopFuelGaugeAngle;
		originalHUDSettings.topFuelGaugeAngle = topFuelGaugeAngle;
		originalHUDSettings.dialFuelGaugeWidth = dialFuelGaugeWidth;
		originalHUDSettings.dialFuelGaugeHeight = dialFuelGaugeHeight;
		originalHUDSettings.needleFuelGaugeWidth = needleFuelGaugeWidth;
		originalHUDSettings.needleFuelGaugeHeight = needleFuelGaugeHeight;
		originalHUDSettings.needleCenterFuelGauge = needleCenterFuelGauge;
		originalHUDSettings.analogFuelGauge = analogFuelGauge;
		originalHUDSettings.dialFuelTexture = gasTGaugeDialGUITexture.texture;
		originalHUDSettings.fuelAnalogDepth = gasTGaugeDialGUITexture.transform.position.z;

		originalHUDSettings.tireTexture = tireTexture;
		originalHUDSettings.tirePos = tirePos;
		originalHUDSettings.tireSize = tireSize;
		// Saved for completeness; when restored it is replaced at once by resetHUD.
		originalHUDSettings.proportionalSize = proportionalSize;
		originalHUDSettings.tireScreenWidth = tireScreenWidth;
		originalHUDSettings.tireScreenHeight = tireScreenHeight;
		originalHUDSettings.tireDepth = tireDepth;
		originalHUDSettings.tireGui = tireGui;

	}

	/// <summary>
	/// Inverse of SaveOriginalSettings: copies a settings object back into the fields and element
	/// properties. Visibility flags change here, but the elements show or hide only when
	/// activateGUI runs afterwards.
	/// </summary>
	void SetCarHUDSettings( IRDSCarHUDSettings carHud ){
		gearOffSetX = carHud.gearOffSetX;
		gearOffSetY = carHud.gearOffSetY;
		fontSize = carHud.GearfontSize;
		gearColor = carHud.gearColor;
		gearGUIText.font = carHud.gearFont;
		// The text material changes only when a font is given; with no font the font is cleared
		// but the old material is kept. The colour set in createGearGUI lands on whichever
		// material ends up here, so resetHUD must follow.
		if( carHud.gearFont ) {
			gearGUIText.material = carHud.gearFont.material;
		}
		gearGUIText.fontStyle = carHud.gearFontStyle;
		gearScreenWidth = carHud.gearScreenWidth;
		gearScreenHeight = carHud.gearScreenHeight;
		gearGui = carHud.gearGui;
		// Rebuilding the position from the saved depth also zeroes x and y, as the create methods
		// expect.
		gearGUIText.transform.position = new Vector3(0.0f, 0.0f, carHud.gearDepth); 

		speedOffSetX = carHud.speedOffSetX;
		speedOffSetY = carHud.speedOffSetY;
		speedfontSize = carHud.speedfontSize;
		speedColor = carHud.speedColor;
		speedGUIText.font = carHud.speedFont;
		// Same font and material rule as the gear text.
		if( carHud.speedFont ) {
			speedGUIText.material = carHud.speedFont.material;
		}
		speedGUIText.fontStyle = carHud.speedFontStyle;
		analogSpeed = carHud.analogSpeed;
		digitalSpeed = carHud.digitalSpeed;
		digitalSpeedScreenWidth = carHud.digitalSpeedScreenWidth;
		digitalSpeedScreenHeight = carHud.digitalSpeedScreenHeight;
		speedGUIText.transform.position = new Vector3(0.0f, 0.0f, carHud.speedDepth); 

		// These extents, like the other extent copies below, are recomputed from the screen when
		// resetHUD follows.
		turboGaugeDialscreenWidth = carHud.turboGaugeDialscreenWidth;
		turboGaugeDialscreenHeight = carHud.turboGaugeDialscreenHeight;
		needleTurboTex = carHud.needleTurboTex;
		dialTurboPos = carHud.dialTurboPos;
		stopTurboAngle = carHud.stopTurboAngle;
		topTurboAngle = carHud.topTurboAngle;
		dialTurboWidth = carHud.dialTurboWidth;
		dialTurboHeight = carHud.dialTurboHeight;
		needleTurboWidth = carHud.needleTurboWidth;
		needleTurboHeight = carHud.needleTurboHeight;
		needleCenterTurbo = carHud.needleCenterTurbo;
		turboGaugeGUITexture.texture = carHud.dialTurboTexture;
		turboGui = carHud.turboGui;
		turboGaugeGUITexture.transform.position = new Vector3(0.0f, 0.0f, carHud.turboDepth); 

		speedoGaugeDialscreenWidth = carHud.speedGaugeDialscreenWidth;
		speedoGaugeDialscreenHeight = carHud.speedGaugeDialscreenHeight;
		needleSpeedoTex = carHud.needleSpeedoTex;
		dialSpeedoPos = carHud.dialSpeedoPos;
		stopSpeedoAngle = carHud.stopSpeedoAngle;
		topSpeedoAngle = carHud.topSpeedoAngle;
		dialSpeedoWidth = carHud.dialSpeedoWidth;
		dialSpeedoHeight = carHud.dialSpeedoHeight;
		needleSpeedoWidth = carHud.needleSpeedoWidth;
		needleSpeedoHeight = carHud.needleSpeedoHeight;
		needleCenterSpeedo = carHud.needleCenterSpeedo;
		// A saved 0 here makes Update read the new car's top speed.
		topSpeed = carHud.topSpeed;
		analogSpeedoGaugeBackground.texture = carHud.dialSpeedoTexture;
		analogSpeedoGaugeBackground.transform.position = new Vector3(0.0f, 0.0f, carHud.speedGaugeDepth); 

		rpmGaugeDialscreenWidth = carHud.rpmGaugeDialscreenWidth;
		rpmGaugeDialscreenHeight = carHud.rpmGaugeDialscreenHeight;
		needleAcceleroTex = carHud.needleAcceloTex;
		dialAcceleroPos = carHud.dialAcceloPos;
		stopAcceleroAngle = carHud.stopAcceloAngle;
		topAcceleroAngle = carHud.topAcceloAngle;
		dialAcceleroWidth = carHud.dialAcceloWidth;
		dialAcceleroHeight = carHud.dialAcceloHeight;
		needleAcceleroWidth = carHud.needleAcceloWidth;
		needleAcceleroHeight = carHud.needleAcceloHeight;
		needleCenterAccelero = carHud.needleCenterAccelo;
		analogTachoGauge = carHud.analogTachoGauge;
		analogAcceloGaugeBackground.texture = carHud.dialAcceloTexture;
		analogAcceloGaugeBackground.transform.position = new Vector3(0.0f, 0.0f, carHud.tachoanalogDepth); 

		rpmBarDialscreenWidth = carHud.rpmBarDialscreenWidth;
		rpmBarDialscreenHeight = carHud.rpmBarDialscreenHeight;
		dialPos = carHud.dialPos;
		dialRpmWidth = carHud.dialRpmWidth;
		dialRpmHeight = carHud.dialRpmHeight;
		tachoBarGUITexture.texture = carHud.tachoBarTexture;
		// A saved 0 here makes Update read the new car's maximum rpm.
		topRpm = carHud.topRpm;
		tachoBGGUITexture.texture = carHud.tachoBGTexture;
		analogTachoBar = carHud.analogTachoBar;
		tachoBarGUITexture.transform.position = new Vector3(0.0f, 0.0f, carHud.tachoBarDepth1); 
		tachoBGGUITexture.transform.position = new Vector3(0.0f, 0.0f, carHud.tachoBarDepth2); 

		fuelBarDialscreenWidth = carHud.fuelBarDialscreenWidth;
		fuelBarDialscreenHeight = carHud.fuelBarDialscreenHeight;
		dialFuelPos = carHud.dialFuelPos;
		dialFuelWidth = carHud.dialFuelWidth;
		dialFuelHeight = carHud.dialFuelHeight;
		fuelBarGUITexture.texture = carHud.fuelBarTexture;
		fuelBGGUITexture.texture = carHud.fuelBGTexture;
		analogBarFuel = carHud.analogBarFuel;
		fuelBarGUITexture.transform.position = new Vector3(0.0f, 0.0f, carHud.fuelBarDepth1); 
		fuelBGGUITexture.transform.position = new Vector3(0.0f, 0.0f, carHud.fuelBarDepth2); 

		fuelGaugeDialscreenWidth = carHud.fuelGaugeDialscreenWidth;
		fuelGaugeDialscreenHeight = carHud.fuelGaugeDialscreenHeight;
		needleFuelGaugeTex = carHud.needleFuelGaugeTex;
		dialFuelGaugePos = carHud.dialFuelGaugePos;
		stopFuelGaugeAngle = carHud.stopFuelGaugeAngle;
		topFuelGaugeAngle = carHud.topFuelGaugeAngle;
		dialFuelGaugeWidth = carHud.dialFuelGaugeWidth;
		dialFuelGaugeHeight = carHud.dialFuelGaugeHeight;
		needleFuelGaugeWidth = carHud.needleFuelGaugeWidth;
		needleFuelGaugeHeight = carHud.needleFuelGaugeHeight;
		needleCenterFuelGauge = carHud.needleCenterFuelGauge;
		analogFuelGauge = carHud.analogFuelGauge;
		gasTGaugeDialGUITexture.texture = carHud.dialFuelTexture;
		gasTGaugeDialGUITexture.transform.position = new Vector3(0.0f, 0.0f, carHud.fuelAnalogDepth); 

		// CreateTiresGui, run from resetHUD, assigns this texture to the tire elements or clears
		// them when it is null.
		tireTexture = carHud.tireTexture;
		tirePos = carHud.tirePos;
		tireSize = carHud.tireSize;
		// Overwritten immediately by resetHUD, which recomputes it from Screen.width.
		proportionalSize = carHud.proportionalSize;
		tireScreenWidth = carHud.tireScreenWidth;
		tireScreenHeight = carHud.tireScreenHeight;
		tireDepth = carHud.tireDepth;
		tireGui = carHud.tireGui;

	}
}
