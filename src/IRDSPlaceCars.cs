/*
 * Builds the race field when the scene loads and adds or removes cars while the race runs. Awake
 * copies the scene's level settings onto a new object and loads car prefabs from Resources. It
 * then narrows maxCars through a chain of limits and draws grid slots for the human players.
 * Finally it walks the slots in order, placing a player or AI car on each and setting up its
 * controller, input, damage, skill profile and paint. The slot flags, pitNumber, lastGridPosition
 * and playerCounts that Awake leaves behind are the shared state that AddNewCar, AddNewPlayerCar,
 * AddNewAICar and RemoveCar read and change later. The two typed add methods go through AddNewCar
 * for placement and registration, then set up the car much as Awake does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Awake reads an IRDSWPManager from this same GameObject and expects FO to be assigned, because it
/// calls FO.GetComponentsInChildren without a null check.
/// </summary>
public class IRDSPlaceCars : MonoBehaviour {
    /// <summary>
    /// Parent of the grid slot transforms. GetComponentsInChildren also returns FO's own Transform
    /// first, so grid slot i is entry i + 1 and the usable slot count is one less than the array
    /// length.
    /// </summary>
    public Transform FO;
    /// <summary>
    /// Private copy of the level settings made in Awake. Every later read goes through it, and
    /// loadAI clamps its AI level range in place, so those changes land on the copy only.
    /// </summary>
    private IRDSLevelLoadVariables currentLevelSettings;
    private GameObject currentLevelSettingsObject;
    /// <summary>
    /// Pit number handed to the next car placed. It starts at the field's value, or at the staging
    /// point when play-time staging is on, and goes up by one per car in Awake and AddNewCar.
    /// RemoveCar lowers it by one.
    /// </summary>
    public int pitNumber;
    /// <summary>
    /// Slot index of the most recently placed car. At the end of Awake it is maxCars - 1. AddNewCar
    /// first moves it to the first free slot, and RemoveCar lowers it.
    /// </summary>
    public int lastGridPosition;
    /// <summary>
    /// Index into the sorted player slots and the playerNumber given to each human car. Player 0
    /// uses the main level settings, and player n uses otherPlayers[n - 1].
    /// </summary>
    public int playerCounts;
    /// <summary>
    /// One flag per grid slot, true when a car occupies it. Awake sizes it to the final maxCars,
    /// AddNewCar sets flags and RemoveCar clears them by the removed car's myGridPosition.
    /// </summary>
    public bool[] usedGridPosition;
    /// <summary>
    /// Upper bound on cars in the race. Awake only ever assigns it from its limit chain, and
    /// AddNewCar refuses new cars once the number of IRDSCarControllerAI objects in the scene
    /// reaches it.
    /// </summary>
    public int maxCars = 100;
    /// <summary>
    /// AI driver names in the order of driversNames. Its count limits maxCars, and Awake indexes it
    /// with driverCounter when naming AI cars.
    /// </summary>
    private List<string> properDriverList = new List<string>();

    /// <summary>
    /// The steps depend on each other in order: settings must be copied before any limit uses them,
    /// maxCars must be final before slots are drawn and usedGridPosition is sized, and slots must
    /// be sorted before the placement loop.
    /// </summary>
    void Awake()
    {
        // Supplies the staging flag, the staging point number and the waypoint count for the
        // staging limit further down.
        IRDSWPManager thisWPManager = GetComponent<IRDSWPManager>();
        // The lookup runs before the new settings object is created, so it can only return an
        // instance that already existed in the scene.
        IRDSLevelLoadVariables levelSettings = (IRDSLevelLoadVariables)FindObjectOfType(typeof(IRDSLevelLoadVariables));
        // A fresh GameObject named CurrentLevelSettings holds the copy, so the scene's own
        // settings object stays as it was.
        currentLevelSettingsObject = new GameObject();
        currentLevelSettingsObject.AddComponent<IRDSLevelLoadVariables>();
        currentLevelSettingsObject.name = "CurrentLevelSettings";
        currentLevelSettings = currentLevelSettingsObject.GetComponent<IRDSLevelLoadVariables>();
        //Copy all the level setings
        currentLevelSettings.carAiColors = levelSettings.carAiColors;
        currentLevelSettings.controlDigital = levelSettings.controlDigital;
        currentLevelSettings.laps = levelSettings.laps;
        currentLevelSettings.levelOfAICarsMax = levelSettings.levelOfAICarsMax;
        currentLevelSettings.levelOfAICarsMin = levelSettings.levelOfAICarsMin;
        currentLevelSettings.numberOfAiCars = levelSettings.numberOfAiCars;
        currentLevelSettings.preferredCameraView = levelSettings.preferredCameraView;
        currentLevelSettings.selectedCar = levelSettings.selectedCar;
        currentLevelSettings.selectedCarColor = levelSettings.selectedCarColor;
        currentLevelSettings.trackToRace = levelSettings.trackToRace;
        currentLevelSettings.AIcarDemo = levelSettings.AIcarDemo;
        currentLevelSettings.carShader = levelSettings.carShader;
        currentLevelSettings.playerName = levelSettings.playerName;
        currentLevelSettings.driversNames = levelSettings.driversNames;
        currentLevelSettings.driverSettings = levelSettings.driverSettings;
        currentLevelSettings.randomAIDrivers = levelSettings.randomAIDrivers;
        currentLevelSettings.carsFolders = levelSettings.carsFolders;
        currentLevelSettings.assignCarsToAIDrivers = levelSettings.assignCarsToAIDrivers;
        currentLevelSettings.carsDrivers = levelSettings.carsDrivers;
        currentLevelSettings.respwanActive = levelSettings.respwanActive;
        currentLevelSettings.respawnTime = levelSettings.respawnTime;
        currentLevelSettings.unstuckTime = levelSettings.unstuckTime;
        currentLevelSettings.respawnAtWP = levelSettings.respawnAtWP;
        currentLevelSettings.automaticGearShifting = levelSettings.automaticGearShifting;
        currentLevelSettings.controlAsigments = levelSettings.controlAsigments;
        currentLevelSettings.shaderColorPropertyName = levelSettings.shaderColorPropertyName;
        currentLevelSettings.initialPreviewOnRace = levelSettings.initialPreviewOnRace;
        // The camera's initial view is set right after initialPreviewOnRace is copied, before any
        // car exists.
        IRDSCarCamera.SetInitialView(currentLevelSettings.initialPreviewOnRace);
        currentLevelSettings.threeWideStyle = levelSettings.threeWideStyle;
        currentLevelSettings.automaticClutch = levelSettings.automaticClutch;
        currentLevelSettings.startEngineOnStart = levelSettings.startEngineOnStart;
        currentLevelSettings.fuelComsumptionMultiplier = levelSettings.fuelComsumptionMultiplier;
        currentLevelSettings.pitsAutoPilot = levelSettings.pitsAutoPilot;
        currentLevelSettings.disableDamage = levelSettings.disableDamage;
        currentLevelSettings.otherPlayers = levelSettings.otherPlayers;
        currentLevelSettings.autoBrake = levelSettings.autoBrake;
        currentLevelSettings.autoThrottle = levelSettings.autoThrottle;
        currentLevelSettings.autoSteering = levelSettings.autoSteering;
        currentLevelSettings.activateNitro = levelSettings.activateNitro;
        // Names keep their order, so the first AI car placed takes the first name, the second AI
        // car the second name, and so on.
        for (int i = 0; i < currentLevelSettings.driversNames.Length; i++) 
        {
            properDriverList.Add(currentLevelSettings.driversNames[i]);
        }
        // Hands the lap count to the statistics object. This throws if the scene has no
        // IRDSStatistics.
        IRDSStatistics thisStat = FindObjectOfType(typeof(IRDSStatistics)) as IRDSStatistics;
        thisStat.numberOfLapsToFinish = currentLevelSettings.laps;
        // Find car prefabs
        Object[] carPrefabs = Resources.LoadAll("Cars", typeof(GameObject));
        Object playerCar = Resources.Load("Cars/" + currentLevelSettings.selectedCar);
        // A non-empty folder list replaces the default pool with the prefabs of the listed
        // folders, appended in list order.
        if (currentLevelSettings.carsFolders.Length != 0)
        {
            // Shrinking to length zero empties the pool, so prefabs from the default Cars folder
            // do not mix with the listed folders.
            System.Array.Resize<Object>(ref carPrefabs, 0);
            foreach (string carFolder in currentLevelSettings.carsFolders)
            {
                Object[] tempCarPrefabs = Resources.LoadAll(carFolder, typeof(GameObject));
                // If several folders hold a prefab named after the selected car, the later folder
                // wins. If none holds one, the earlier lookup in Cars stays.
                Object tempPlayerCar = Resources.Load(carFolder + "/" + currentLevelSettings.selectedCar);
                int length = carPrefabs.Length;
                System.Array.Resize<Object>(ref carPrefabs, carPrefabs.Length + tempCarPrefabs.Length);
                // The new folder's prefabs are appended after the old length, so each pass grows
                // the pool without overwriting earlier folders.
                System.Array.Copy(tempCarPrefabs, 0, carPrefabs, length, tempCarPrefabs.Length);
                if (tempPlayerCar)
                {
                    playerCar = tempPlayerCar;
                }
            }
        }
        // Find grid positions for cars on this track
        Transform[] gridPositions = FO.GetComponentsInChildren<Transform>();
        // Index of the next AI driver, in both properDriverList and carsDrivers. It advances only
        // when an AI car is placed.
        int driverCounter = 0;
        //Limit max cars on grid by number of drivers in driver sheet if that option is on
        if (currentLevelSettings.assignCarsToAIDrivers)
        {
            // With 5 driver entries, 1 other player and maxCars still at 100, this gives 5 + 1 + 1
            // = 7 cars: the assigned drivers, the main player and the other players.
            if (maxCars > currentLevelSettings.carsDrivers.Length)
            {
                maxCars = currentLevelSettings.carsDrivers.Length + 1 + currentLevelSettings.otherPlayers.Length;
            }
        }
        //Limit max ammount of cars in staging queque
        if (thisWPManager.playTimeStaging)
        {
            pitNumber = thisWPManager.stagingPointNumber;
            // With 50 waypoints and the staging point at 45, the queue holds 50 - 45 + 1 = 6 cars,
            // so maxCars drops to 6.
            if (maxCars > thisWPManager.waypoints.Count - pitNumber + 1)
            {
                maxCars = thisWPManager.waypoints.Count - pitNumber + 1;
            }
        }
        //Limit Max cars by number of AI drivers on names txt
        if (maxCars > properDriverList.Count + 1 )
        {
            maxCars = properDriverList.Count + 1 + currentLevelSettings.otherPlayers.Length;
        }
        //Limit number of AI by number of cars on grid if numbers of cars is lower than drivers requested
        if (currentLevelSettings.numberOfAiCars > maxCars)
        {
            if (currentLevelSettings.AIcarDemo)
            {
                currentLevelSettings.numberOfAiCars = maxCars;
            }
            else
            {
                currentLevelSettings.numberOfAiCars = maxCars - 1;
            }
        }
        //Limit Max cars by number if AI requested
        if (currentLevelSettings.numberOfAiCars + 1 < maxCars)
        {
            maxCars = currentLevelSettings.numberOfAiCars + 1 + currentLevelSettings.otherPlayers.Length;
        }
        //Limit max cars by grid positions on track, last, so the limits above cannot raise maxCars past the slots
        if (maxCars > gridPositions.Length - 1)
        {
            maxCars = gridPositions.Length - 1;
        }
        //Get Random positions for players
        List<int> placesOnGrid = new List<int>();
        // With one player, the player's slot is a random index from 0 to maxCars - 1.
        placesOnGrid.Add(Random.Range(0, maxCars));
        int numOfPlayers = currentLevelSettings.otherPlayers.Length + 1;
        if (numOfPlayers > 1)
        {
            // With several players, this list of distinct random slots replaces the single draw
            // above.
            placesOnGrid = GetOtherPlayersPositions(numOfPlayers, maxCars).ToList();
        }
        // Sized after all limits, so there is exactly one flag per placed slot, 0 to maxCars - 1.
        usedGridPosition = new bool[maxCars];
        for (int u = 0; u < usedGridPosition.Length; u++)
            usedGridPosition[u] = false;
        // Ascending order lets the placement loop meet the player slots in grid order, so player 0
        // always takes the front-most drawn slot.
        placesOnGrid.Sort(comparePlayerPosition);
        for (int i = 0; i < maxCars; i++)
        {
            //have we reached player driver list
            if (driverCounter >= properDriverList.Count)
            {
                driverCounter = properDriverList.Count - 1;
            }
            //This is a player car, spawn the selected car
            if (i == placesOnGrid[playerCounts])
            {
                usedGridPosition[i] = true;
                // Slot i uses entry i + 1 because entry 0 is FO itself.
                GameObject PCar = Instantiate(playerCar, gridPositions[i + 1].position, gridPositions[i + 1].rotation) as GameObject;
                IRDSCarControllerAI conAI = PCar.GetComponent<IRDSCarControllerAI>();
                PCar.GetComponent<IRDSNavigateTWaypoints>().enabled = true;
                IRDSCarControllInput cInput = PCar.GetComponent<IRDSCarControllInput>();
                IRDSPlayerControls playerControl = PCar.GetComponent<IRDSPlayerControls>();
                cInput.enablePlayerInput = true;
                
                // Switching nitro off works by emptying the car's nitro fuel rather than by
                // removing anything from the car.
                if (!currentLevelSettings.activateNitro)
                {
                    cInput.GetDrivetrain().nitroFuel = 0;
                }
                // The car keeps its slot, its pit number at this point in the loop and its player
                // index, which is what tells players apart.
                conAI.pitNumber = pitNumber;
                conAI.myGridPosition = i;
                conAI.playerNumber = playerCounts;
                conAI.enabled = true;
                cInput.GetDrivetrain().fuelConsumptionMultiplier = currentLevelSettings.fuelComsumptionMultiplier;
                conAI.SetRespawnTimer(currentLevelSettings.respawnTime);
                conAI.SetUnstuckTime(currentLevelSettings.unstuckTime);
                if (currentLevelSettings.respawnAtWP)
                {
                    conAI.respawnAtWP = true;
                }
                else
                {
                    conAI.respawnAtWP = false;
                }
                if (currentLevelSettings.respwanActive)
                {
                    conAI.respawn = true;
                }
                else
                {
                    conAI.respawn = false;
                }
                // In a demo race even the player car drops user input after the settings above
                // have switched it on.
                if (currentLevelSettings.AIcarDemo)
                {
                    cInput.enablePlayerInput = false;
                }
                // Player 0 is set up from the main level settings. Any other player reads its own
                // entry in otherPlayers, which is offset by one.
                if (playerCounts == 0)
                {
                    if (currentLevelSettings.controlDigital)
                    {
                        cInput.inputDigital = true;
                    }
                    else
                    {
                        cInput.inputDigital = false;
                    }
                    conAI.driverName = currentLevelSettings.playerName;
                    conAI.pitsAutopilot = currentLevelSettings.pitsAutoPilot;
                    conAI.autoBrake = currentLevelSettings.autoBrake;
                    conAI.autoSteering = currentLevelSettings.autoSteering;
                    conAI.autoThrottle = currentLevelSettings.autoThrottle;
                    PCar.GetComponent<IRDSCarDamage>().disableDamage = currentLevelSettings.disableDamage;
                    cInput.GetDrivetrain().automaticTransmission = currentLevelSettings.automaticGearShifting;
                    cInput.GetDrivetrain().automaticClucth = currentLevelSettings.automaticClutch;
                    cInput.startEngine = currentLevelSettings.startEngineOnStart;

                    // The control mapping is copied only when the prefab has an
                    // IRDSPlayerControls. Without it, the input and drivetrain settings above
                    // still apply.
                    if (playerControl)
                    {
                        playerControl.steeringAxis = currentLevelSettings.controlAsigments.steeringAxis;
                        playerControl.throttleAxis = currentLevelSettings.controlAsigments.throttleAxis;
                        playerControl.brakeAxis = currentLevelSettings.controlAsigments.brakeAxis;
                        playerControl.shiftUpButton = currentLevelSettings.controlAsigments.shiftUpButton;
                        playerControl.shiftDownButton = currentLevelSettings.controlAsigments.shiftDownButton;
                        playerControl.handbrakeButton = currentLevelSettings.controlAsigments.handbrakeButton;
                        playerControl.clutchAxis = currentLevelSettings.controlAsigments.clutchAxis;
                        playerControl.startEngineButton = currentLevelSettings.controlAsigments.startEngineButton;

                        playerControl.throttleKey = currentLevelSettings.controlAsigments.throttleKey;
                        playerControl.altThrottleKey = currentLevelSettings.controlAsigments.altThrottleKey;
                        playerControl.brakesKey = currentLevelSettings.controlAsigments.brakesKey;
                        playerControl.leftKey = currentLevelSettings.controlAsigments.leftKey;
                        playerControl.rightKey = currentLevelSettings.controlAsigments.rightKey;
                        playerControl.handbrakeKey = currentLevelSettings.controlAsigments.handbrakeKey;
                        playerControl.shiftUpKey = currentLevelSettings.controlAsigments.shiftUpKey;
                        playerControl.shiftDownKey = currentLevelSettings.controlAsigments.shiftDownKey;
                        playerControl.clutchKey = currentLevelSettings.controlAsigments.clutchKey;
                        playerControl.startEngineKey = currentLevelSettings.controlAsigments.startEngineKey;
                    }

                    // Player cars also receive a random skill profile, and loadAI writes the same
                    // name into driverName again.
                    loadAI(ref conAI, currentLevelSettings.playerName);
                    // Renderer.materials hands out per-renderer material instances, so colouring
                    // this car does not repaint other cars that share a material.
                    MeshRenderer[] mesh = PCar.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer renderer in mesh)
                    {
                        foreach (Material mymaterial in renderer.materials)
                        {
                            foreach (Shader myshader in currentLevelSettings.carShader)
                            {
                                // When property names are listed, the colour goes into each of
                                // them. Otherwise it goes only into _Color. Only materials whose
                                // shader name matches a listed car shader change, and only the
                                // first selected colour is used.
                                if (currentLevelSettings.shaderColorPropertyName.Length != 0)
                                {
                                    foreach (string property in currentLevelSettings.shaderColorPropertyName)
                                    {
                                        if (currentLevelSettings.selectedCarColor.Length != 0 && mymaterial.shader.name == myshader.name)
                                        {
                                            mymaterial.SetColor(property, currentLevelSettings.selectedCarColor[0]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (currentLevelSettings.selectedCarColor.Length != 0 && mymaterial.shader.name == myshader.name)
                                    {
                                        mymaterial.SetColor("_Color", currentLevelSettings.selectedCarColor[0]);
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    // playerCounts is 1 or more here, so playerCounts - 1 maps player 1 to
                    // otherPlayers[0].
                    if (currentLevelSettings.otherPlayers[playerCounts - 1].controlDigital)
                    {
                        cInput.inputDigital = true;
                    }
                    else
                    {
                        cInput.inputDigital = false;
                    }
                    conAI.driverName = currentLevelSettings.otherPlayers[playerCounts - 1].playerName;
                    conAI.pitsAutopilot = currentLevelSettings.otherPlayers[playerCounts - 1].pitsAutoPilot;
                    conAI.autoBrake = currentLevelSettings.otherPlayers[playerCounts - 1].autoBrake;
                    conAI.autoSteering = currentLevelSettings.otherPlayers[playerCounts - 1].autoSteering;
                    conAI.autoThrottle = currentLevelSettings.otherPlayers[playerCounts - 1].autoThrottle;
                    PCar.GetComponent<IRDSCarDamage>().disableDamage = currentLevelSettings.otherPlayers[playerCounts - 1].disableDamage;
                    cInput.GetDrivetrain().automaticTransmission = currentLevelSettings.otherPlayers[playerCounts - 1].automaticGearShifting;
                    cInput.GetDrivetrain().automaticClucth = currentLevelSettings.otherPlayers[playerCounts - 1].automaticClutch;
                    cInput.startEngine = currentLevelSettings.otherPlayers[playerCounts - 1].startEngineOnStart;

                    if (playerControl)
                    {
                        playerControl.steeringAxis = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.steeringAxis;
                        playerControl.throttleAxis = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.throttleAxis;
                        playerControl.brakeAxis = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.brakeAxis;
                        playerControl.shiftUpButton = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.shiftUpButton;
                        playerControl.shiftDownButton = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.shiftDownButton;
                        playerControl.handbrakeButton = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.handbrakeButton;
                        playerControl.clutchAxis = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.clutchAxis;
                        playerControl.startEngineButton = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.startEngineButton;

                        playerControl.throttleKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.throttleKey;
                        playerControl.altThrottleKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.altThrottleKey;
                        playerControl.brakesKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.brakesKey;
                        playerControl.leftKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.leftKey;
                        playerControl.rightKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.rightKey;
                        playerControl.handbrakeKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.handbrakeKey;
                        playerControl.shiftUpKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.shiftUpKey;
                        playerControl.shiftDownKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.shiftDownKey;
                        playerControl.clutchKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.clutchKey;
                        playerControl.startEngineKey = currentLevelSettings.otherPlayers[playerCounts - 1].controlAsigments.startEngineKey;
                    }

                    loadAI(ref conAI, currentLevelSettings.otherPlayers[playerCounts - 1].playerName);
                    MeshRenderer[] mesh = PCar.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer renderer in mesh)
                    {
                        foreach (Material mymaterial in renderer.materials)
                        {
                            foreach (Shader myshader in currentLevelSettings.carShader)
                            {
                                if (currentLevelSettings.shaderColorPropertyName.Length != 0)
                                {
                                    foreach (string property in currentLevelSettings.shaderColorPropertyName)
                                    {
                                        if (currentLevelSettings.otherPlayers[playerCounts - 1].selectedCarColor.Length != 0 && mymaterial.shader.name == myshader.name)
                                        {
                                            mymaterial.SetColor(property, currentLevelSettings.otherPlayers[playerCounts - 1].selectedCarColor[0]);
                                        }
                                    }
                                }
                                else
                                {

                                    if (currentLevelSettings.otherPlayers[playerCounts - 1].selectedCarColor.Length != 0 && mymaterial.shader.name == myshader.name)
                                    {
                                        mymaterial.SetColor("_Color", currentLevelSettings.otherPlayers[playerCounts - 1].selectedCarColor[0]);
                                    }
                                }
                            }
                        }

                    }
                }
                // Every placed car gets a Depth child from createDepthPointForCamera.
                createDepthPointForCamera(PCar.transform);
                // The cap keeps placesOnGrid[playerCounts] within range. After the last player,
                // the index stays on that player's slot, which the loop has already passed, so no
                // later slot matches.
                playerCounts++;
                if (playerCounts >= numOfPlayers)
                {
                    playerCounts = numOfPlayers - 1;
                }
            }
            else // This is an AI car
            {
                // Drawn for every AI car, but only used when cars are not assigned to drivers. The
                // int overload excludes the upper bound, so the index stays within the pool.
                int aiCarIndex = UnityEngine.Random.Range(0, carPrefabs.Length);
                usedGridPosition[i] = true;
                GameObject AIPCar;
                // With assignments on, the driver entry picks the car by prefab name. GetCar falls
                // back to the first prefab when no name matches.
                if (currentLevelSettings.assignCarsToAIDrivers)
                {
                    AIPCar = Instantiate(
                        GetCar(currentLevelSettings.carsDrivers[driverCounter].car, carPrefabs),
                        gridPositions[i + 1].position,
                        gridPositions[i + 1].rotation) as GameObject;
                }
                else
                {
                    AIPCar = Instantiate(carPrefabs[aiCarIndex], gridPositions[i + 1].position, gridPositions[i + 1].rotation) as GameObject;
                }
                IRDSCarControllerAI conAI = AIPCar.GetComponent<IRDSCarControllerAI>();
                IRDSCarControllInput cInput = AIPCar.GetComponent<IRDSCarControllInput>();
                AIPCar.GetComponent<IRDSNavigateTWaypoints>().enabled = true;
                // AI cars never take user input and never use the pits autopilot or digital input.
                cInput.enablePlayerInput = false;
                if (!currentLevelSettings.activateNitro)
                {
                    cInput.GetDrivetrain().nitroFuel = 0;
                }
                AIPCar.GetComponent<IRDSCarDamage>().disableDamage = currentLevelSettings.disableDamage;
                conAI.enabled = true;
                conAI.pitNumber = pitNumber;
                conAI.myGridPosition = i;
                conAI.threeWideStyle = currentLevelSettings.threeWideStyle;
                conAI.pitsAutopilot = false;
                cInput.inputDigital = false;
                cInput.GetDrivetrain().fuelConsumptionMultiplier = currentLevelSettings.fuelComsumptionMultiplier;
                conAI.SetRespawnTimer(currentLevelSettings.respawnTime);
                conAI.SetUnstuckTime(currentLevelSettings.unstuckTime);
                if (currentLevelSettings.respawnAtWP)
                {
                    conAI.respawnAtWP = true;
                }
                else
                {
                    conAI.respawnAtWP = false;
                }
                if (currentLevelSettings.respwanActive)
                {
                    conAI.respawn = true;
                }
                else
                {
                    conAI.respawn = false;
                }
                MeshRenderer[] mesh = AIPCar.GetComponentsInChildren<MeshRenderer>();
                // With assignments, the name comes from the driver sheet entry. Otherwise it comes
                // from the names list, both at driverCounter.
                if (currentLevelSettings.assignCarsToAIDrivers)
                {
                    loadAI(ref conAI, currentLevelSettings.carsDrivers[driverCounter].driverName);
                }
                else
                {
                    loadAI(ref conAI, properDriverList[driverCounter]);
                }
                createDepthPointForCamera(AIPCar.transform);

                // AI paint applies only to materials whose shader name matches a car shader. The
                // colour comes from the driver sheet, or from carAiColors at the driver index when
                // that list is not empty. Otherwise the material keeps its colour.
                foreach (MeshRenderer renderer in mesh)
                {
                    foreach (Material mymaterial in renderer.materials)
                    {
                        foreach (Shader myshader in currentLevelSettings.carShader)
                        {
                            if (mymaterial.shader.name == myshader.name)
                            {
                                if (currentLevelSettings.shaderColorPropertyName.Length != 0)
                                {
                                    foreach (string property in currentLevelSettings.shaderColorPropertyName)
                                    {
                                        if (currentLevelSettings.assignCarsToAIDrivers)
                                        {

                                            mymaterial.SetColor(property, currentLevelSettings.carsDrivers[driverCounter].carColor);
                                           
                                        }
                                        else if (currentLevelSettings.carAiColors.Length != 0)
                                        {
                                            mymaterial.SetColor(property, currentLevelSettings.carAiColors[driverCounter]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (currentLevelSettings.assignCarsToAIDrivers)
                                    {
                                        mymaterial.SetColor("_Color", currentLevelSettings.carsDrivers[driverCounter].carColor);
                                    }
                                    else
                                    {
                                        if (currentLevelSettings.carAiColors.Length != 0)
                                        {
                                            mymaterial.SetColor("_Color", currentLevelSettings.carAiColors[driverCounter]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Advances only after an AI car, so player slots do not consume driver names or
                // colours.
                driverCounter++;
            }
            // Runs for player and AI cars alike, so each car in the field gets the next pit
            // number.
            pitNumber++;
            lastGridPosition = i;
        }
    }

   
    /// <summary>
    /// Plain ascending integer order, used to sort the drawn player slots.
    /// </summary>
    private int comparePlayerPosition(int x, int y)
    {
        
     return x.CompareTo(y);
    }
    /// <summary>
    /// Returns numberOfPlayers distinct slot indexes between 0 and maxCars - 1, in draw order, by
    /// rejection sampling.
    /// </summary>
    private int[] GetOtherPlayersPositions(int numberOfPlayers, int maxCars)
    {
        int[] possiblePositions = new int[maxCars];
        for (int i = 0; i < maxCars; i++)
        {
            possiblePositions[i] = i;
        }
        bool[] usedPositions = new bool[maxCars];
        int[] selectedPositions = new int[numberOfPlayers];

        // A taken slot makes the loop redraw for the same player. It finishes only when
        // numberOfPlayers is at most maxCars.
        for (int i = 0; i < numberOfPlayers; i++)
        {
            int position = UnityEngine.Random.Range(0, maxCars);

            if (!usedPositions[position])
            {
                selectedPositions[i] = position;
                usedPositions[position] = true;
            }
            else
            {
                i--; // remarca para elegir una nueva posición aleatoria
            }
        }

        return selectedPositions;
    }

    /// <summary>
    /// Returns the first prefab whose name equals carName. If nothing matches, it returns the first
    /// prefab in the pool.
    /// </summary>
    Object GetCar(string carName, Object[] cars)
    {
        for (int i = 0; i < cars.Length; i++)
        {
            if (cars[i].name == carName)
            {
                return cars[i];
            }
        }
        if (cars != null)
        {
            return cars[0];
        }
        return null;
    }

    /// <summary>
    /// Adds an empty child named Depth that carries an IRDSObjectDepthPointFinder. The child keeps
    /// the car's rotation and sits 2 units up and 25 units forward in the car's local space.
    /// </summary>
    void createDepthPointForCamera(Transform myTransform)
    {
        GameObject child = new GameObject();
        child.transform.parent = myTransform;
        child.transform.localPosition = new Vector3(0, 2, 25);
        child.transform.localEulerAngles = Vector3.zero;
        child.transform.name = "Depth";
        child.AddComponent<IRDSObjectDepthPointFinder>();
    }
    /// <summary>
    /// Sets the driver name, picks a random skill level from driverSettings and draws each driving
    /// parameter from that level's ranges.
    /// </summary>
    void loadAI(ref IRDSCarControllerAI AIDriver, string name)
    {
        AIDriver.driverName = name;
        // Both bounds are clamped to the last driverSettings index. A minimum past the end resets
        // to 0 rather than to the last index. With 4 levels, min 6 becomes 0 and max 9 becomes 3.
        if (currentLevelSettings.levelOfAICarsMin > currentLevelSettings.driverSettings.Length - 1)
        {
            currentLevelSettings.levelOfAICarsMin = 0;
        }
        if (currentLevelSettings.levelOfAICarsMax > currentLevelSettings.driverSettings.Length - 1)
        {
            currentLevelSettings.levelOfAICarsMax = currentLevelSettings.driverSettings.Length - 1;
        }
        // Int overload: the upper bound is excluded, so max + 1 makes max a level that can be
        // drawn; with min 0 and max 3 the level is 0, 1, 2 or 3.
        int randomLevel = UnityEngine.Random.Range(currentLevelSettings.levelOfAICarsMin, currentLevelSettings.levelOfAICarsMax + 1);

		// Each parameter is drawn on its own between the level's Min and Max fields, so two
		// drivers at the same level still differ.
		AIDriver.brakeAggressivenessMin = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].AggressivenessOnBrakeMin,currentLevelSettings.driverSettings[randomLevel].AggressivenessOnBrakeMax);
		AIDriver.SPEED_STEERING_FACTOR = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].speedSteeringFactorMin,currentLevelSettings.driverSettings[randomLevel].speedSteeringFactorMax);
		AIDriver.LOOKAHEAD_FACTOR = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].LOOKAHEAD_FACTORMin,currentLevelSettings.driverSettings[randomLevel].LOOKAHEAD_FACTORMax);
		AIDriver.CORNERING_SPEED_FACTOR = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].CorneringSpeedFactorMin,currentLevelSettings.driverSettings[randomLevel].CorneringSpeedFactorMax);
		AIDriver.maxDriftAngle = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].maxDriftAngleMin,currentLevelSettings.driverSettings[randomLevel].maxDriftAngleMax);
		AIDriver.steeringDriftFactor = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].steeringDriftFactorMin,currentLevelSettings.driverSettings[randomLevel].steeringDriftFactorMax);
		AIDriver.sideAvoidingFactor = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].sideAvoidingFactorMin,currentLevelSettings.driverSettings[randomLevel].sideAvoidingFactorMax);
		AIDriver.collisionSideFactor = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].collisionSideFactorMin,currentLevelSettings.driverSettings[randomLevel].collisionSideFactorMax);
		AIDriver.overtakeFactor = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].overtakeFactorMin,currentLevelSettings.driverSettings[randomLevel].overtakeFactorMax);
		AIDriver.humanError = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].humanErrorMin,currentLevelSettings.driverSettings[randomLevel].humanErrorMax);
		AIDriver.overtakeSpeedDifference = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].overtakeSpeedDiferenceMin,currentLevelSettings.driverSettings[randomLevel].overtakeSpeedDiferenceMax);
		AIDriver.overtakeOffesetIncrementMax = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].overtakeOffsetIncrementMaxMin,currentLevelSettings.driverSettings[randomLevel].overtakeOffsetIncrementMaxMax);
		AIDriver.overtakeOffesetIncrementMin = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].overtakeOffsetIncrementMinMin,currentLevelSettings.driverSettings[randomLevel].overtakeOffsetIncrementMinMax);
		AIDriver.shiftFactor = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].shifFactorMin,currentLevelSettings.driverSettings[randomLevel].shifFactorMax);
		AIDriver.tyrechangePorcentage = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].tyrechangePorcentageMin,currentLevelSettings.driverSettings[randomLevel].tyrechangePorcentageMax);
		AIDriver.fuelloadPorcentage = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].fuelloadPorcentageMin,currentLevelSettings.driverSettings[randomLevel].fuelloadPorcentageMax);
		AIDriver.FullAccelMaring = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].FullAccelMaringMin,currentLevelSettings.driverSettings[randomLevel].FullAccelMaringMax);
		AIDriver.frontCollDist = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].frontCollDistMin,currentLevelSettings.driverSettings[randomLevel].frontCollDistMax);
		AIDriver.backCollDist = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].backCollDistMin,currentLevelSettings.driverSettings[randomLevel].backCollDistMax);
		AIDriver.sideMargin = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].sideMarginMin,currentLevelSettings.driverSettings[randomLevel].sideMarginMax);
		AIDriver.heightDifferenceMargin = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].heightMarginMin,currentLevelSettings.driverSettings[randomLevel].heightMarginMax);
		AIDriver.lengthMargin = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].LENGTH_MARGINMin,currentLevelSettings.driverSettings[randomLevel].LENGTH_MARGINMax);
		AIDriver.heightMargin = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].SIDE_MARGINMin,currentLevelSettings.driverSettings[randomLevel].SIDE_MARGINMax);
		AIDriver.driftingThrotleFactor = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].driftingThrotleFactorMin,currentLevelSettings.driverSettings[randomLevel].driftingThrotleFactorMax);
        AIDriver.backToLineIncrement = UnityEngine.Random.Range(currentLevelSettings.driverSettings[randomLevel].backToLineIncrementMin, currentLevelSettings.driverSettings[randomLevel].backToLineIncrementMax);
    }
    /// <summary>
    /// Places a car through AddNewCar, then sets it up as a human player from the given control
    /// settings. Returns null when AddNewCar could not place the car.
    /// </summary>
    public IRDSCarControllerAI AddNewPlayerCar(UnityEngine.Object car, IRDSOtherPlayers controls, string driverName)
    {
        IRDSCarControllerAI conAI = AddNewCar(car);
        if (conAI==null)
            return null;
        GameObject newPlayer = conAI.gameObject;
        newPlayer.GetComponent<IRDSNavigateTWaypoints>().enabled = true;
        IRDSCarControllInput cInput = newPlayer.GetComponent<IRDSCarControllInput>();
        IRDSPlayerControls playerControl = newPlayer.GetComponent<IRDSPlayerControls>();
        // Unlike Awake, this path leaves the nitro fuel and the threeWideStyle setting untouched.
        cInput.enablePlayerInput = true;
        
        // The new player takes the next player number, after those placed at the start; Awake
        // leaves playerCounts at the last player's number.
        playerCounts++;
        conAI.playerNumber = playerCounts;
        
        conAI.enabled = true;
        cInput.GetDrivetrain().fuelConsumptionMultiplier = currentLevelSettings.fuelComsumptionMultiplier;
        conAI.SetRespawnTimer(currentLevelSettings.respawnTime);
        conAI.SetUnstuckTime(currentLevelSettings.unstuckTime);
        if (currentLevelSettings.respawnAtWP)
        {
            conAI.respawnAtWP = true;
        }
        else
        {
            conAI.respawnAtWP = false;
        }
        if (currentLevelSettings.respwanActive)
        {
            conAI.respawn = true;
        }
        else
        {
            conAI.respawn = false;
        }
        if (controls.controlDigital)
        {
            cInput.inputDigital = true;
        }
        else
        {
            cInput.inputDigital = false;
        }
        // loadAI, called below, writes driverName again from the driverName argument, so that
        // argument is the name the car ends up with.
        conAI.driverName = controls.playerName;
        conAI.pitsAutopilot = controls.pitsAutoPilot;
        conAI.autoBrake = controls.autoBrake;
        conAI.autoSteering = controls.autoSteering;
        conAI.autoThrottle = controls.autoThrottle;
        newPlayer.GetComponent<IRDSCarDamage>().disableDamage = controls.disableDamage;
        cInput.GetDrivetrain().automaticTransmission = controls.automaticGearShifting;
        cInput.GetDrivetrain().automaticClucth = controls.automaticClutch;
        cInput.startEngine = controls.startEngineOnStart;
        if (playerControl)
        {
            playerControl.steeringAxis = controls.controlAsigments.steeringAxis;
            playerControl.throttleAxis = controls.controlAsigments.throttleAxis;
            playerControl.brakeAxis = controls.controlAsigments.brakeAxis;
            playerControl.shiftUpButton = controls.controlAsigments.shiftUpButton;
            playerControl.shiftDownButton = controls.controlAsigments.shiftDownButton;
            playerControl.handbrakeButton = controls.controlAsigments.handbrakeButton;
            playerControl.clutchAxis = controls.controlAsigments.clutchAxis;
            playerControl.startEngineButton = controls.controlAsigments.startEngineButton;

            playerControl.throttleKey = controls.controlAsigments.throttleKey;
            playerControl.altThrottleKey = controls.controlAsigments.altThrottleKey;
            playerControl.brakesKey = controls.controlAsigments.brakesKey;
            playerControl.leftKey = controls.controlAsigments.leftKey;
            playerControl.rightKey = controls.controlAsigments.rightKey;
            playerControl.handbrakeKey = controls.controlAsigments.handbrakeKey;
            playerControl.shiftUpKey = controls.controlAsigments.shiftUpKey;
            playerControl.shiftDownKey = controls.controlAsigments.shiftDownKey;
            playerControl.clutchKey = controls.controlAsigments.clutchKey;
            playerControl.startEngineKey = controls.controlAsigments.startEngineKey;
        }
        loadAI(ref conAI, driverName);
        createDepthPointForCamera(newPlayer.transform);
        // Paints matching shader materials with the player's first selected colour, using the same
        // property-name rule as Awake.
        MeshRenderer[] mesh = newPlayer.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in mesh)
        {
            foreach (Material mymaterial in renderer.materials)
            {
                foreach (Shader myshader in currentLevelSettings.carShader)
                {
                    if (currentLevelSettings.shaderColorPropertyName.Length != 0)
                    {
                        foreach (string property in currentLevelSettings.shaderColorPropertyName)
                        {
                            if (controls.selectedCarColor.Length != 0 && mymaterial.shader.name == myshader.name)
                            {
                                mymaterial.SetColor(property, controls.selectedCarColor[0]);
                            }
                        }
                    }
                    else
                    {
                        if (controls.selectedCarColor.Length != 0 && mymaterial.shader.name == myshader.name)
                        {
                             
                            mymaterial.SetColor("_Color", controls.selectedCarColor[0]);

                        }
                    }
                }
            }
        }
        return conAI;
    }
    /// <summary>
    /// Places a car through AddNewCar, then sets it up as an AI driver with the given name and
    /// colour. Returns null when placement fails.
    /// </summary>
    public IRDSCarControllerAI AddNewAICar(Object car, Color carColor, string driverName)
    {
        IRDSCarControllerAI conAI = AddNewCar(car);
        if (conAI == null)
            return null;
        GameObject newPlayer = conAI.gameObject;
        IRDSCarControllInput cInput = newPlayer.GetComponent<IRDSCarControllInput>();
        newPlayer.GetComponent<IRDSNavigateTWaypoints>().enabled = true;
        cInput.enablePlayerInput = false;
        newPlayer.GetComponent<IRDSCarDamage>().disableDamage = currentLevelSettings.disableDamage;
        conAI.enabled = true;
        conAI.threeWideStyle = currentLevelSettings.threeWideStyle;
        conAI.pitsAutopilot = false;
        cInput.inputDigital = false;
        cInput.GetDrivetrain().fuelConsumptionMultiplier = currentLevelSettings.fuelComsumptionMultiplier;
        conAI.SetRespawnTimer(currentLevelSettings.respawnTime);
        conAI.SetUnstuckTime(currentLevelSettings.unstuckTime);
        if (currentLevelSettings.respawnAtWP)
        {
            conAI.respawnAtWP = true;
        }
        else
        {
            conAI.respawnAtWP = false;
        }
        if (currentLevelSettings.respwanActive)
        {
            conAI.respawn = true;
        }
        else
        {
            conAI.respawn = false;
        }
        MeshRenderer[] mesh = newPlayer.GetComponentsInChildren<MeshRenderer>();
        loadAI(ref conAI, driverName);
        createDepthPointForCamera(newPlayer.transform);
        foreach (MeshRenderer renderer in mesh)
        {
            foreach (Material mymaterial in renderer.materials)
            {
                foreach (Shader myshader in currentLevelSettings.carShader)
                {
                    // The given colour goes to every listed property, or to _Color when none are
                    // listed, but only on materials using a listed car shader.
                    if (mymaterial.shader.name == myshader.name)
                    {
                        if (currentLevelSettings.shaderColorPropertyName.Length != 0)
                        {
                            foreach (string property in currentLevelSettings.shaderColorPropertyName)
                            {

                                mymaterial.SetColor(property, carColor);

                            }
                        }
                        else
                        {
                            mymaterial.SetColor("_Color", carColor);
                        }
                    }
                }
            }
        }

        return conAI;
    }


    /// <summary>
    /// Places a prefab on the first free grid slot during the race and registers it with the other
    /// cars, the statistics and the camera. It returns the new controller, or null when there is no
    /// room or the prefab has no IRDSCarControllerAI.
    /// </summary>
    public IRDSCarControllerAI AddNewCar(UnityEngine.Object car)
    {
        Transform[] gridPositions = FO.GetComponentsInChildren<Transform>();
        // The car list is collected before instantiation, so the new car is not added to its own
        // opponent list.
        IRDSCarControllerAI[] cars = FindObjectsOfType(typeof(IRDSCarControllerAI)) as IRDSCarControllerAI[];
        IRDSWPManager thisPointManager = FindObjectOfType(typeof(IRDSWPManager)) as IRDSWPManager;

        // Finds the first free slot, marked as used only once the car is placed; when every slot is
        // taken, lastGridPosition keeps its current value.
        for (int i = 0; i < usedGridPosition.Length; i++)
        {
            if (!usedGridPosition[i])
            {
                lastGridPosition = i;
                break;
            }
        }
        // Three checks must pass: the slot needs a grid transform, pitNumber must not exceed the
        // waypoint count, and the scene must hold fewer cars than maxCars.
        if ((lastGridPosition+1 < gridPositions.Length) && (pitNumber <= thisPointManager.waypoints.Count) && ( cars.Length<maxCars))
        {
            GameObject newCar = Instantiate(car, gridPositions[lastGridPosition + 1].position, gridPositions[lastGridPosition + 1].rotation) as GameObject;
            IRDSCarControllerAI newCarAI = newCar.GetComponent<IRDSCarControllerAI>();
            if (newCarAI)
            {
                // Every existing car adds the newcomer as an opponent and refreshes its opponent
                // count.
                foreach (IRDSCarControllerAI everyCar in cars)
                {
                    everyCar.opponentCars.Add(newCarAI);
                    everyCar.UpdateOppQuantity();
                }
                IRDSStatistics thisStatistics = FindObjectOfType(typeof(IRDSStatistics)) as IRDSStatistics;
                IRDSCarCamera thiscamera = FindObjectOfType(typeof(IRDSCarCamera)) as IRDSCarCamera;
                // Statistics and camera are optional here, and each is told about the car only
                // when found.
                if (thisStatistics)
                {
                    thisStatistics.AddOpponent(newCarAI);
                }
                if (thiscamera)
                {
                    thiscamera.AddOpponent(newCarAI.GetComponent<IRDSCarControllInput>());
                }
                // The slot is marked used and the car records it, so RemoveCar can free the same
                // slot later. The start time aligns the car with the running race.
                newCarAI.pitNumber = pitNumber;
                usedGridPosition[lastGridPosition] = true;
                newCarAI.myGridPosition = lastGridPosition;
                lastGridPosition += 1;
                pitNumber += 1;
                newCarAI.SetStartTime(IRDSStatistics.raceStartTime);
                return newCarAI;
            }
            else
            {
                // A prefab without an IRDSCarControllerAI is destroyed straight away, and no
                // counters change.
                Destroy(newCar);
                return null;
            }

        }
        else return null;
    }

    /// <summary>
    /// Removes a car from the race and frees its slot. It refuses when the scene holds only one
    /// car, and it returns true only when the car was found in an opponent list and destroyed.
    /// </summary>
    public bool RemoveCar(IRDSCarControllerAI car)
    {
        IRDSCarControllerAI[] cars = FindObjectsOfType(typeof(IRDSCarControllerAI)) as IRDSCarControllerAI[];
        if (cars.Length == 1)
            return false;
        bool erasedCar = false;
        foreach (IRDSCarControllerAI everyCar in cars)
        {
            // Instance IDs identify the car being removed, so it is skipped and only the other
            // cars update their lists.
            if (car.GetInstanceID() != everyCar.GetInstanceID())
            {
                // erasedCar takes each Remove result in turn. Remove returns true when the car was
                // in that opponent list.
                erasedCar = everyCar.opponentCars.Remove(car);
                everyCar.UpdateOppQuantity();
            }
        }

        // The camera and statistics drop the car whether or not erasedCar ends true.
        IRDSCarCamera thiscamera = FindObjectOfType(typeof(IRDSCarCamera)) as IRDSCarCamera;
        if (thiscamera)
        {
            thiscamera.RemoveOpponent(car.GetComponent<IRDSCarControllInput>());
        }
        IRDSStatistics thisStatistics = FindObjectOfType(typeof(IRDSStatistics)) as IRDSStatistics;
        if (thisStatistics)
        {
            thisStatistics.RemoveOpponent(car);
        }
        if (erasedCar)
        {
            // The pit and slot counters step back by one, the car's slot flag clears so AddNewCar
            // can reuse it, and the GameObject is destroyed.
            lastGridPosition -= 1;
            pitNumber -= 1;
            usedGridPosition[car.myGridPosition] = false;
            Destroy(car.gameObject);
            return true;
        }
        else
            return false;

    }

}
