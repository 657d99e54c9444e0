/*
 * Drives a car's per-frame visuals from the state of its IRDSCarControllInput, IRDSDrivetrain and
 * wheels: steering wheel roll, brake light glow and flares, skid marks, tire smoke, grass and sand
 * effects, tire and caliper model pose, and exhaust backfires. Start spawns a particle object, and
 * optionally a point light, at each IRDSBackFireFinder child, sizes the per-wheel history arrays,
 * caches brake light materials and flares, and sets each wheel's sideways mark shift. Update then
 * runs the steering, brake light, tire and backfire steps in that order. Marks and particles go
 * through the scene's IRDSSkidmarks, and the grass and gravel sound flags on the controller are
 * rebuilt on each tire pass.
 */
using UnityEngine;

public class IRDSCarVisuals : MonoBehaviour {

    public GameObject handle;
    public float rotationAngle;
    public Transform[] brakeLightsModel;
    /// <summary>
    /// Slip effects start once slip velocity times 0.07 exceeds skidEffectsThreshold;
    /// skidMarkThreshold and skidSmokeThreshold are then subtracted from that excess to give mark
    /// and smoke strength. With slipVelo 20: 1.4 - 0.5 = 0.9, so marks get 0.8 and smoke 0.75.
    /// </summary>
    public float skidSmokeThreshold = 0.15f;
    public float skidMarkThreshold = 0.10f;
    public float skidEffectsThreshold = 0.5f;

    public bool useBackFireLight = true;
    /// <summary>
    /// Prefab cloned at each backfire point; when it is null, Start loads Efectos/BackFireParticles
    /// from Resources instead.
    /// </summary>
    public ParticleSystem backfireSystem;
    public float particleMultiplier = 1.0f;
    public float lightMultiplier = 1.0f;
    public float lightRange = 3.6f;
    /// <summary>
    /// Start replaces this with an array holding one slot per backfire point, so lights set in the
    /// inspector are dropped; the slots stay null when useBackFireLight is off.
    /// </summary>
    public Light[] backFireLights;
    public Color backFireLightColor = new Color32(255, 177, 0, 255);
    /// <summary>
    /// Added to or taken from brakeDelta once per frame, not per second; at 0.2 the glow needs 25
    /// frames to cross its range of 0 to 5.
    /// </summary>
    public float brakeIntensityRate = 0.2f;

    /// <summary>
    /// When on, nitro in use with fuel left triggers backfires whatever the rpm.
    /// </summary>
    public bool useBackFireForNitro = true ;
     
    private Camera cam;
    private ParticleSystem[] backFireSystems;
    private LensFlare[] lensflares;
    private LensFlare[] brakeLightFlares;
    private IRDSCarControllInput iRDSCarControll;
    private IRDSDrivetrain drivetrain;

    /// <summary>
    /// Skid mark width and smoke spread for front (FR, FL) and rear wheels; smoke puffs are shifted
    /// sideways at random by up to half of this value.
    /// </summary>
    public float BRFMag = 0.275f;
    public float BRRMag = 0.275f;

    /// <summary>
    /// Per-wheel history, indexed by each wheel's position in GetIRDSWheels(); a mark index of -1
    /// means no strip is in progress, so the next mark opens a new one.
    /// </summary>
    private int[] lastSkidMarkIndex;
    private Vector3[] lastDeltaPos;
    private Vector3[] lastGrassPos;
    private Vector3[] lastPowderPos;
    private float[] lastSkidTime;
    private float[] lastGrassTime;
    private float[] lastSmokeTime;
    private IRDSSkidmarks skidmarks;
    private int[] brakeLightIndex;
    private IRDSSoundController soundController;
    /// <summary>
    /// Time.time of the last burst, read by the random timing test in BackFireVisual.
    /// </summary>
    private float backFireTime = 0.0f;
    /// <summary>
    /// Brake light glow, written to the materials' _Intensity and kept within 0 to 5.
    /// </summary>
    private float brakeDelta;
    /// <summary>
    /// Sideways shift of skid, grass and sand marks away from the contact point; Start gives it a
    /// sign for each wheel side.
    /// </summary>
    public float offsetLimit;
    public float rearOffsetLimit;
    /// <summary>
    /// Holds -1 to 1 in the input-driven mode and the first wheel's steeringAngle in the dynamics
    /// mode.
    /// </summary>
    private float steeringWheelAngle = 0;
    float [] offsetMultiplier = new float[4];
	void Start (){

        cam = Camera.mainCamera;
        IRDSBackFireFinder[] backFiresGameObjectsFinder = transform.GetComponentsInChildren<IRDSBackFireFinder>();
        backFireSystems = new ParticleSystem[backFiresGameObjectsFinder.Length];
        // Both arrays are sized by the number of finders, and index pairs each spawned particle
        // system with its light.
        backFireLights = new Light[backFiresGameObjectsFinder.Length];
        int index = 0;
        lensflares = transform.GetComponentsInChildren<LensFlare>();
        if (backFireSystems.Length > 0)
        {
            GameObject backFireObject;
            GameObject lightObject;
            foreach (IRDSBackFireFinder backFiresGameObject in backFiresGameObjectsFinder)
            {
                if (backfireSystem == null)
                {
                    backFireObject = Instantiate(Resources.Load("Efectos/BackFireParticles"), backFiresGameObject.transform.position, backFiresGameObject.transform.rotation) as GameObject;
                }
                else
                {
                    backFireObject = Instantiate(backfireSystem.transform.gameObject, backFiresGameObject.transform.position, backFiresGameObject.transform.rotation) as GameObject;
                }
                // The light is created switched off with zero intensity; BackFireVisual turns it
                // on during bursts.
                if (useBackFireLight)
                {
                    lightObject = new GameObject();
                    lightObject.AddComponent<Light>();
                    lightObject.transform.parent = backFireObject.transform;
                    lightObject.transform.localPosition = new Vector3(0, 0, 0.2f);
                    lightObject.transform.localEulerAngles = Vector3.zero;

                    backFireLights[index] = lightObject.GetComponent<Light>();
                    backFireLights[index].type = LightType.Point;
                    backFireLights[index].range = lightRange;
                    backFireLights[index].color = backFireLightColor;
                    backFireLights[index].intensity = 0;
                    backFireLights[index].enabled = false;
                }

                
                backFireSystems[index] = backFireObject.GetComponent<ParticleSystem>();
                // From here on the emitter moves with the car instead of staying at the world
                // position where it was spawned.
                backFireSystems[index].transform.parent = transform;
                index++;
            }
        }
        iRDSCarControll = GetComponent<IRDSCarControllInput>();
        // Every per-wheel array takes its length from iRDSWheels, while the loops index them by
        // walking GetIRDSWheels(), so both must list the same wheels in the same order.
        offsetMultiplier = new float[iRDSCarControll.iRDSWheels.Length];
        soundController = GetComponent<IRDSSoundController>();
        drivetrain = GetComponent<IRDSDrivetrain>();
        skidmarks = (IRDSSkidmarks)FindObjectOfType(typeof(IRDSSkidmarks));
        lastSkidMarkIndex = new int[iRDSCarControll.iRDSWheels.Length];
        lastDeltaPos = new Vector3[iRDSCarControll.iRDSWheels.Length];
        lastGrassPos = new Vector3[iRDSCarControll.iRDSWheels.Length];
        lastPowderPos = new Vector3[iRDSCarControll.iRDSWheels.Length];

        lastSkidTime = new float[iRDSCarControll.iRDSWheels.Length];
        lastGrassTime = new float[iRDSCarControll.iRDSWheels.Length];
        lastSmokeTime = new float[iRDSCarControll.iRDSWheels.Length];

        for (int i = 0; i < iRDSCarControll.iRDSWheels.Length; i++)
        {
            // Starting at -1 makes each wheel's first skid mark open a new strip.
            lastSkidMarkIndex[i] = -1;
            lastDeltaPos[i] = Vector3.zero;
            lastGrassPos[i] = Vector3.zero;
            lastPowderPos[i] = Vector3.zero;
            lastSkidTime[i] = 0;
            lastGrassTime[i] = 0;
            lastSmokeTime[i] = 0; 
        }
        // Must run before the first Update, because brakeLight reads both brakeLightIndex and
        // brakeLightFlares.
        brakeLightIndex = getBrakeLights();
        index = 0;
        foreach (IRDSWheel wheel in iRDSCarControll.GetIRDSWheels())
        {
            // Right wheels get a positive shift and left ones a negative one: with offsetLimit
            // 0.1, FR gets 0.1 and FL -0.1; RL gets -rearOffsetLimit, and any other position, such
            // as RR, gets +rearOffsetLimit.
            offsetMultiplier[index] = wheel.wheelPosition == "FR" ? offsetLimit : wheel.wheelPosition == "FL" ? offsetLimit *-1  : wheel.wheelPosition == "RL" ? rearOffsetLimit*-1: rearOffsetLimit;
            index++;
        }
	}
	
	void Update ()
    {
        // With a time scale of zero nothing is updated, so effects, lights and flags keep their
        // last state.
        if (Time.timeScale != 0)
        {
            steeringIRDSWheelRotation();
            brakeLight(iRDSCarControll.GetBrakeInput());
            tireModelVisuals();
            BackFireVisual();
        }
    }

    void steeringIRDSWheelRotation()
    {
        if (handle != null)
        {
            //normal
            if(!iRDSCarControll.isSteeringWheelDynamics)
            {
                // Eases toward steerInput by at most 0.03 per frame: going from 0 to full lock at
                // 1 takes about 34 frames, while a gap under 0.03 shrinks to a thousandth of
                // itself in one step.
                if (iRDSCarControll.steerInput > steeringWheelAngle)
                {
                    steeringWheelAngle += Mathf.Clamp(Mathf.Abs(steeringWheelAngle - iRDSCarControll.steerInput) * 0.999f, 0f, 0.03f);
                }
                else if (iRDSCarControll.steerInput < steeringWheelAngle)
                {
                    steeringWheelAngle -= Mathf.Clamp(Mathf.Abs(steeringWheelAngle - iRDSCarControll.steerInput) * 0.999f, 0, 0.03f);
                }
                else if (iRDSCarControll.steerInput == 0)
                {
                    steeringWheelAngle = 0;
                }
                steeringWheelAngle = Mathf.Clamp(steeringWheelAngle, -1, 1);
                // Keeps the handle's x and y angles and sets its z roll to minus the angle times
                // rotationAngle degrees.
                handle.transform.eulerAngles = new Vector3(handle.transform.eulerAngles.x, handle.transform.eulerAngles.y, -(steeringWheelAngle * rotationAngle));
            }
            else
            {
                // Blends from the stored angle to the first wheel's current one with t =
                // fixedDeltaTime * 40, e.g. 0.02 * 40 = 0.8; Mathf.Lerp caps t at 1, so at a step
                // of 0.025 or more the handle jumps straight to the wheel.
                handle.transform.eulerAngles = new Vector3(handle.transform.eulerAngles.x, handle.transform.eulerAngles.y, Mathf.Lerp((-steeringWheelAngle * rotationAngle), (-(iRDSCarControll.GetIRDSWheels()[0].steeringAngle * rotationAngle)), Time.fixedDeltaTime * 40));
                steeringWheelAngle = iRDSCarControll.GetIRDSWheels()[0].steeringAngle;
            }
        }
    }

    /// <summary>
    /// Input above zero raises brakeDelta, input of exactly zero lowers it, and negative input
    /// leaves it as it is. The material glow follows brakeDelta, while flares are on for any value
    /// above zero and off only at zero.
    /// </summary>
    public void brakeLight(float brakeInput)
    {

        int cont = 0;
        if (brakeInput > 0)
        {
            brakeDelta += brakeIntensityRate;
        }
        else if (brakeInput == 0)
        {
            brakeDelta -= brakeIntensityRate;
        }
        brakeDelta = Mathf.Clamp(brakeDelta, 0, 5);
        if (brakeDelta > 0)
        {
            if (brakeLightsModel.Length > 0)
            {
                foreach (Transform brakeLight in brakeLightsModel)
                {
                    // brakeLightIndex pairs each model, by position, with the material slot whose
                    // glow is set.
                    if (brakeLight.renderer && brakeLight.renderer.materials.Length > 0 && brakeLight.renderer.materials[brakeLightIndex[cont]])
                    {
                        brakeLight.renderer.materials[brakeLightIndex[cont]].SetFloat("_Intensity", brakeDelta);
                    }
                    cont++;
                }
                // Flares are switched only when at least one brake light model exists.
                if (brakeLightFlares.Length > 0)
                {
                    foreach (LensFlare brakeLight in brakeLightFlares)
                    {
                        if (!brakeLight.enabled)
                        {
                            brakeLight.enabled = true;
                        }
                    }
                }
            }
        }
        else if (brakeDelta == 0)
        {
            // At zero the glow is written as 0 again on every frame and every flare is turned off.
            cont = 0;
            if (brakeLightsModel.Length > 0)
            {
                foreach (Transform brakeLight in brakeLightsModel)
                {
                    if (brakeLight.renderer && brakeLight.renderer.materials.Length > 0 && brakeLight.renderer.materials[brakeLightIndex[cont]])
                    {
                        brakeLight.renderer.materials[brakeLightIndex[cont]].SetFloat("_Intensity", brakeDelta);
                    }
                    cont++;
                }
                if (brakeLightFlares.Length > 0)
                {
                    foreach (LensFlare brakeLight in brakeLightFlares)
                    {
                        if (brakeLight.enabled)
                        {
                            brakeLight.enabled = false;
                        }
                    }
                }
            }
        }
    }

    void tireModelVisuals()
    {
        int cont = 0;
        // Cleared at the start of each pass and set again below if any wheel is on grass or sand,
        // so those sounds stop as soon as no wheel touches such ground.
        iRDSCarControll.grassSound = false;
        iRDSCarControll.gravelSound = false;
     
        foreach (IRDSWheel wheel in iRDSCarControll.GetIRDSWheels())
        {
            if(skidmarks)
            {
                // Seconds since this wheel last laid a skid mark.
                float skidTime = Time.time - lastSkidTime[cont];
                // Offsets the mark forward by the wheel's motion times the time since its last
                // mark, so the mark lands where the wheel is now; a strip's first mark takes one
                // step, as the time since the last slide would put it far ahead of the tyre.
                Vector3 markLead = wheel.wheelVelo * (lastSkidMarkIndex[cont] < 0 ? Time.fixedDeltaTime : skidTime);
                WheelHit wheelHit = wheel.GetHit();
                Collider coll = wheelHit.collider;
                // A wheel whose hit has no collider or no physic material gets no surface effects
                // this frame.
                if (coll && coll.material)
                {
                    // A dynamic friction of exactly 1 selects the skid mark and smoke path; any
                    // other material goes to the grass and sand path while the wheel moves.
                    if (coll.material.dynamicFriction == 1)
                    {
                       
                        // Slip ratio measured against maxSlipBase; above 0.8 an extra puff comes
                        // from the tire's lowest point.
                        float slip = Mathf.Abs(wheel.slipRatio / wheel.maxSlipBase);
                        float smoke = (Mathf.Abs(wheel.slipVelo) * 0.07f) - skidEffectsThreshold;
                        if (smoke > 0)
                        {
                            float offset = wheel.wheelPosition == "FR" | wheel.wheelPosition == "FL" ? BRFMag : BRRMag;
                            // Limits each wheel to about one mark per fixed time step.
                            if (skidTime > Time.fixedDeltaTime)
                            {
                                // The mark narrows as the wheel slides sideways: the absolute
                                // cosine between velocity and wheel forward, kept in 0.35 to 1.
                                // With BRFMag 0.275 a fully sideways slide gives 0.275 * 0.35 ≈
                                // 0.096.
                                float alignment = Mathf.Clamp(Mathf.Abs(Vector3.Dot(wheel.wheelVelo.normalized, wheel.GetIRDSWheelTransform().forward)), 0.35f, 1.0f);
                                // Passing the previous index joins the new mark to the strip, and
                                // storing the returned one lets the next call continue it.
                                lastSkidMarkIndex[cont] = skidmarks.AddSkidMark(wheel.GetHit().point + markLead + wheel.transform.right*offsetMultiplier[cont], wheel.GetHit().normal, smoke - skidMarkThreshold, lastSkidMarkIndex[cont], offset*alignment);
                                lastSkidTime[cont] = Time.time;
                            }
                            if (slip > 0.8f)
                            {
                                // Model centre minus tireRadius along the model's up axis, moved
                                // sideways at random within half the mark width either way.
                                Vector3 tyreBottom = wheel.tireModel.transform.position - wheel.tireModel.transform.up * wheel.tireRadius + wheel.tireModel.transform.right * UnityEngine.Random.Range(-offset / 2, offset / 2);
                                lastDeltaPos[cont] = skidmarks.addSmoke(tyreBottom, wheel.GetHit().normal, smoke - skidSmokeThreshold, wheel.wheelVelo, wheel, lastDeltaPos[cont], lastSmokeTime[cont], wheel.tireRadius, true);

                            }
                            Vector3 pos = wheel.GetHit().point + wheel.tireModel.transform.right * UnityEngine.Random.Range(-offset / 2, offset / 2);
                            // A second puff comes from the contact point on every sliding frame;
                            // both calls get the old lastSmokeTime, which is updated only after
                            // them.
                            lastDeltaPos[cont] = skidmarks.addSmoke(pos, wheel.GetHit().normal, smoke - skidSmokeThreshold, wheel.wheelVelo, wheel, lastDeltaPos[cont], lastSmokeTime[cont], wheel.tireRadius, false);

                            
                            lastSmokeTime[cont] = Time.time;
                        }
                        else
                        {
                            // Once slip drops below the threshold the strip ends, so the next
                            // slide starts a fresh one.
                            lastSkidMarkIndex[cont] = -1;
                        }
                    }
                    else if (wheel.wheelVelo.magnitude > 0.1f)
                    {
                        if (coll)
                        {
                            // Strength grows with speed: 20 gives 20 * 0.07 - 0.7 = 0.7, and below
                            // 10 it is negative.
                            float smoke = (Mathf.Abs(wheel.wheelVelo.magnitude) * 0.07f) - 0.7f;
                            // Lowercased material names are matched by substring, so one material
                            // can trigger both the grass and the sand effects.
                            if (coll.material.name.ToLower().Contains("grass"))
                            {
                                iRDSCarControll.grassSound = true;
                                lastGrassPos[cont] = skidmarks.addGrass(wheel.GetHit().point + wheel.transform.right * offsetMultiplier[cont], wheel.GetHit().normal, smoke , wheel.wheelVelo, wheel.GetIRDSWheelTransform(), lastGrassPos[cont], lastGrassTime[cont]);
                            }
                            if (coll.material.name.ToLower().Contains("sand"))
                            {
                                iRDSCarControll.gravelSound = true;
                                lastPowderPos[cont] = skidmarks.addPowder(wheel.GetHit().point + wheel.transform.right * offsetMultiplier[cont], wheel.GetHit().normal, smoke , wheel.wheelVelo, wheel.GetIRDSWheelTransform(), lastPowderPos[cont], lastGrassTime[cont]);
                            }

                        }
                        // Set whenever the wheel moves, on any surface of this branch; -1 below
                        // marks a wheel at rest.
                        lastGrassTime[cont] = Time.time;
                        lastSkidMarkIndex[cont] = -1;
                    }
                    else
                    {
                        lastGrassTime[cont] = -1;
                        lastSkidMarkIndex[cont] = -1;
                    }
                        
                }
            }
            // Advances outside the skidmarks check, so per-wheel indices stay aligned even when no
            // IRDSSkidmarks exists.
            cont++;
             //Basic Visuals.
            if(wheel.tireModel != null)
            {
                bool leftWheel = wheel.wheelPosition == "RL" || wheel.wheelPosition == "FL";
                // With wearFactor (the compression) at 1 the model sits at its rest position; lower
                // values drop it by a share of the suspension distance.
                wheel.tireModel.transform.localPosition = Vector3.up * ((wheel.wearFactor - 1) * wheel.suspensionTravel);
                // Spin comes from wheelRotation converted from radians to degrees; yaw is
                // steeringAngle scaled by maxSteeringAngle.
                wheel.tireModel.transform.localEulerAngles = new Vector3(Mathf.Rad2Deg * (wheel.wheelRotation), wheel.maxSteeringAngle * wheel.steeringAngle, 0);
                // Right wheels take the negated camber so the two sides tilt as mirror images; it
                // is set on the separate camber transform, not on the tire model.
                float camberCorrectionAngle = leftWheel ? wheel.camberAngle:-wheel.camberAngle;
                wheel.GetCamberTransform().localEulerAngles = new Vector3(0, 0, camberCorrectionAngle);
            }
            if(wheel.caliperModel != null)
            {
                // Gets the same suspension drop and steering yaw as the tire but no spin, so the
                // caliper does not roll with the wheel.
                wheel.caliperModel.transform.localPosition = Vector3.up * (wheel.wearFactor - 1) * wheel.suspensionTravel;
                float steerAngle = (wheel.maxSteeringAngle * wheel.steeringAngle);
                wheel.caliperModel.transform.localEulerAngles = new Vector3(0 , steerAngle, 0);
            }
        }

    }
	
    /// <summary>
    /// Returns, for each brake light model, the index of its material that uses the
    /// Car/LightsEmmissive shader. If no material matches, the entry stays 0. Also builds
    /// brakeLightFlares.
    /// </summary>
    int[] getBrakeLights()
    {
        int[] brakeMaterialIndex;
        int index = 0;
        int lightIndex = 0;
        int materialIndex = 0;
        // One material index per model, each starting at 0.
        brakeMaterialIndex = new int[brakeLightsModel.Length];
        //it doesnt exist
        if(brakeLightsModel.Length == 0)
        {
            return brakeMaterialIndex;
        }
        //it exist
        else
        {
            LensFlare[] lightFlares;
            // The second dimension is the largest flare count of any light; a light with fewer
            // leaves its last entries empty.
            LensFlare[,] flaresByLight = new LensFlare[brakeLightsModel.Length, System.Linq.Enumerable.Max(brakeLightsModel, b => b.GetComponentsInChildren<LensFlare>().Length)];
            foreach (Transform brakeLight in brakeLightsModel)
            {
                lightFlares = brakeLight.GetComponentsInChildren<LensFlare>();
                foreach (LensFlare flare in lightFlares)
                {
                    flaresByLight[lightIndex, index] = flare;
                    index++;
                }
                index = 0;
                lightIndex++;
            }
            // Sized for every cell and trimmed to the filled ones: two lights with 2 and 1 flares
            // give a 2 by 2 array, 4 slots, 3 copies and a final length of 3.
            brakeLightFlares = new LensFlare[flaresByLight.Length];
            //it sorts in order for capturing every one of lens flares ;)
            int flareCount = 0;
            for (int i = 0; i < brakeLightsModel.Length; i++)
            {
                // Each light's flares fill its row from the start, so the copy ends at its first
                // empty entry.
                for (int j = 0; j < flaresByLight.GetLength(1) && flaresByLight[i, j]; j++)
                {
                    brakeLightFlares[flareCount] = flaresByLight[i, j];

                    flareCount++;
                }
            }
            System.Array.Resize(ref brakeLightFlares, flareCount);

            index = 0;
            lightIndex = 0;
            if (brakeLightsModel.Length > 0)
            {
                
                foreach (Transform brakeLight in brakeLightsModel)
                {
                    //here is the thing that what index has the brake light in the mirror
                    materialIndex = 0;
                    // When several materials use the shader, the last one overwrites the earlier
                    // matches.
                    if (brakeLight.GetComponent<Renderer>())
                    {
                        foreach (Material brakeMaterial in brakeLight.renderer.materials)
                        {
                            if (brakeMaterial && brakeMaterial.shader.name == "Car/LightsEmmissive" )
                            {
                                brakeMaterialIndex[index] = materialIndex;
                            }
                            materialIndex++;
                        }
                    }
                    index++;
                }
            }
            return brakeMaterialIndex;
        }
    }

    void BackFireVisual()
    {
        // A car without backfire points skips all backfire work.
        if (backFireSystems.Length > 0)
        {
            // Backfires run above maxRPM / 1.2 (6000 when maxRPM is 7200) while EngineStall is
            // below 0.25, or while nitro is in use with fuel left and useBackFireForNitro is on.
            if ((drivetrain.rpm > drivetrain.maxRPM/1.2f && drivetrain.EngineStall <0.25f) || (drivetrain.nitroFuel > 0 && drivetrain.useNitro && useBackFireForNitro))
            {
                // Uses rpm * 0.002 when EngineStall is 0 and EngineStall itself otherwise. For rpm
                // 6600, maxRPM 7200 and no stall: 13.2 / 7200 * 0.2 * 745.6999 ≈ 0.273.
                float size = ((drivetrain.EngineStall == 0 ? drivetrain.rpm*0.002f : drivetrain.EngineStall) / (drivetrain.maxRPM)) * 0.2f * 745.6999f;
                float lightPower = size * lightMultiplier;
                // Draws a fresh delay of 0.001 to 1 second each frame, so a burst can follow
                // quickly, grows likelier as time passes, and always fires once more than a second
                // has gone by since the last.
                if ((Time.time - UnityEngine.Random.Range(0.001f, 1f)) > backFireTime)
                {
                    foreach (ParticleSystem backFires in backFireSystems)
                    {
                        backFires.startSize = size * particleMultiplier;
                        backFires.enableEmission = true;
                    }
                    if (useBackFireLight)
                    {
                        foreach (Light backFireLight in backFireLights)
                        {
                            backFireLight.enabled = true;
                            backFireLight.intensity = lightPower * 2;
                        }
                    }
                    // Each burst plays one backfire sound and restarts the timing.
                    soundController.BackFire();
                    backFireTime = Time.time;
                }
                else
                {
                    if (useBackFireLight)
                    {
                        foreach (Light backFireLight in backFireLights)
                        {
                            // Between bursts each light flips between 0 and full power every
                            // frame, giving a flicker while it stays enabled.
                            if (backFireLight.intensity == 0)
                            {
                                backFireLight.intensity = lightPower * 2;
                            }
                            else
                            {
                                backFireLight.intensity = 0;
                            }
                        }
                    }
                }
            }
            else
            {
                // Outside the backfire conditions emission stops and every light goes dark and is
                // disabled.
                foreach (ParticleSystem backFires in backFireSystems)
                {
                    backFires.enableEmission = false;
                }
                if (useBackFireLight)
                {
                    foreach (Light backFireLight in backFireLights)
                    {
                        backFireLight.intensity = 0;
                        backFireLight.enabled = false;
                    }
                }
            }
        }
    }
}
