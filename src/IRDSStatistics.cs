using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The race's car list, lap count and start time, and the car the HUD and camera follow (GN).
/// </summary>
public class IRDSStatistics : MonoBehaviour
{
	public int numberOfLapsToFinish;
	public List<IRDSCarControllerAI> cars = new List<IRDSCarControllerAI>();
	/// <summary>
	/// The car the HUD and camera follow.
	/// </summary>
	public static IRDSCarControllerAI GN;
	public static float raceStartTime;

	/// <summary>
	/// Takes the scene's cars and follows the first player car, or the first car if none is a player's.
	/// </summary>
	void Start()
	{
		cars = new List<IRDSCarControllerAI>(FindObjectsOfType(typeof(IRDSCarControllerAI)) as IRDSCarControllerAI[]);
		raceStartTime = Time.time;
		GN = null;
		foreach (IRDSCarControllerAI car in cars)
		{
			if (car.GetCarInputs().enablePlayerInput)
			{
				GN = car;
				break;
			}
		}
		if (GN == null && cars.Count > 0)
		{
			GN = cars[0];
		}
	}

	public void AddOpponent(IRDSCarControllerAI car)
	{
		cars.Add(car);
	}

	/// <summary>
	/// Removes the car; if it was followed, the first car left is followed instead.
	/// </summary>
	public void RemoveOpponent(IRDSCarControllerAI car)
	{
		cars.Remove(car);
		if (GN == car)
		{
			GN = cars.Count > 0 ? cars[0] : null;
		}
	}
}
