using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A car's race entry: driver, grid and pit slot, driving aids, AI tuning and the other cars in
/// the race.
/// </summary>
public class IRDSCarControllerAI : MonoBehaviour
{
	public string driverName;
	public int pitNumber;
	public int myGridPosition;
	public int playerNumber;
	public bool respawn;
	public bool respawnAtWP;
	public bool pitsAutopilot;
	public bool autoBrake;
	public bool autoSteering;
	public bool autoThrottle;
	public bool threeWideStyle;
	/// <summary>
	/// Full scale of the HUD's fuel bar and fuel gauge; set on the prefab.
	/// </summary>
	public float maxTorque;
	public List<IRDSCarControllerAI> opponentCars = new List<IRDSCarControllerAI>();
	public int oppQuantity;
	public float unstuckTime;
	public float startTime;

	// AI tuning, drawn by IRDSPlaceCars.loadAI
	public float brakeAggressivenessMin;
	public float SPEED_STEERING_FACTOR;
	public float LOOKAHEAD_FACTOR;
	public float CORNERING_SPEED_FACTOR;
	public float maxDriftAngle;
	public float steeringDriftFactor;
	public float sideAvoidingFactor;
	public float collisionSideFactor;
	public float overtakeFactor;
	public float humanError;
	public float overtakeSpeedDifference;
	public float overtakeOffesetIncrementMax;
	public float overtakeOffesetIncrementMin;
	public float shiftFactor;
	public float tyrechangePorcentage;
	public float fuelloadPorcentage;
	public float FullAccelMaring;
	public float frontCollDist;
	public float backCollDist;
	public float sideMargin;
	public float heightDifferenceMargin;
	public float lengthMargin;
	public float heightMargin;
	public float driftingThrotleFactor;
	public float backToLineIncrement;

	/// <summary>
	/// Takes every other car in the scene as an opponent.
	/// </summary>
	void Start()
	{
		IRDSCarControllerAI[] cars = FindObjectsOfType(typeof(IRDSCarControllerAI)) as IRDSCarControllerAI[];
		opponentCars = new List<IRDSCarControllerAI>();
		foreach (IRDSCarControllerAI car in cars)
		{
			if (car != this)
			{
				opponentCars.Add(car);
			}
		}
		UpdateOppQuantity();
	}

	public IRDSCarControllInput GetCarInputs()
	{
		return GetComponent<IRDSCarControllInput>();
	}

	public float GetTopSpeed()
	{
		return GetCarInputs().GetTopSpeed();
	}

	public float GetMaxRpms()
	{
		return GetCarInputs().GetMaxRpms();
	}

	public float GetCarSpeed()
	{
		return GetCarInputs().GetCarSpeed();
	}

	public IRDSWheel[] GetIRDSWheels()
	{
		return GetCarInputs().GetIRDSWheels();
	}

	public void SetRespawnTimer(float time)
	{
		GetCarInputs().SetRespawnTimer(time);
	}

	public void SetUnstuckTime(float time)
	{
		unstuckTime = time;
	}

	public void SetStartTime(float time)
	{
		startTime = time;
	}

	/// <summary>
	/// Keeps oppQuantity equal to the number of opponents; call it after changing opponentCars.
	/// </summary>
	public void UpdateOppQuantity()
	{
		oppQuantity = opponentCars.Count;
	}
}
