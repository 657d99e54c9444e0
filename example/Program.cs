using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The race example: builds the scene, plays it, prints the grid, then holds the player's
/// throttle key for 10 s and prints the player car's figures every second.
/// </summary>
public static class Program
{
	public static void Main()
	{
		RaceScene.Build();
		Host.Play();
		Host.Step(1);
		Console.WriteLine("Grid:");
		IRDSCarControllerAI[] cars = UnityEngine.Object.FindObjectsOfType(typeof(IRDSCarControllerAI)) as IRDSCarControllerAI[];
		foreach (IRDSCarControllerAI car in cars.OrderBy(c => c.myGridPosition))
		{
			Console.WriteLine("  slot {0}  {1,-7} {2,-6} colour {3}", car.myGridPosition + 1, car.driverName, car.GetCarInputs().enablePlayerInput ? "player" : "AI", car.GetComponentsInChildren<MeshRenderer>()[0].material.color);
		}
		IRDSCarControllerAI player = IRDSStatistics.GN;
		IRDSDrivetrain drivetrain = player.GetCarInputs().GetDrivetrain();
		Input.SetKey(player.GetComponent<IRDSPlayerControls>().throttleKey, true);
		for (int second = 1; second <= 10; second++)
		{
			Host.Step(50);
			IRDSCarGUI hud = UnityEngine.Object.FindObjectOfType(typeof(IRDSCarGUI)) as IRDSCarGUI;
			Console.WriteLine("{0,2} s  speed {1,5:F1} km/h  gear {2}  rpm {3,4:F0}  fuel {4:F3}  HUD gear \"{5}\" speed \"{6}\"", second, player.GetCarSpeed() * 3.6f, drivetrain.gear, drivetrain.rpm, drivetrain.fuelTank.rigidbody.mass, hud.gearGUIText.text, hud.speedGUIText.text);
		}
	}
}
