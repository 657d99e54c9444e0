using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Race camera: the cars it can follow and whether the race opens with the preview.
/// </summary>
public class IRDSCarCamera : MonoBehaviour
{
	public static bool initialPreview;
	public List<IRDSCarControllInput> cars = new List<IRDSCarControllInput>();

	public static void SetInitialView(bool preview)
	{
		initialPreview = preview;
	}

	public void AddOpponent(IRDSCarControllInput car)
	{
		cars.Add(car);
	}

	public void RemoveOpponent(IRDSCarControllInput car)
	{
		cars.Remove(car);
	}
}
