using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared steps: the example's scene, played, and the cars it placed.
/// </summary>
public static class Race
{
	/// <summary>
	/// Builds the example scene (edit mode), lets the caller change it, then plays one frame; the
	/// engine's random numbers start from the same seed each time.
	/// </summary>
	public static RaceScene Start(System.Action<RaceScene> arrange = null)
	{
		RaceScene scene = RaceScene.Build();
		Random.seed = 1;
		if (arrange != null)
		{
			arrange(scene);
		}
		Host.Play();
		Host.Step(1);
		return scene;
	}

	public static IRDSCarControllerAI[] Cars()
	{
		return Object.FindObjectsOfType(typeof(IRDSCarControllerAI)) as IRDSCarControllerAI[];
	}

	public static IRDSCarControllerAI Player()
	{
		return IRDSStatistics.GN;
	}

	/// <summary>
	/// The colour of the car's body paint.
	/// </summary>
	public static Color Paint(Component car)
	{
		return car.GetComponentsInChildren<MeshRenderer>()[0].material.color;
	}

	/// <summary>
	/// The example scene with the player's car alone on the grid.
	/// </summary>
	public static IRDSCarControllerAI Solo(System.Action<RaceScene> arrange = null)
	{
		Start(s =>
		{
			s.settings.numberOfAiCars = 0;
			if (arrange != null)
			{
				arrange(s);
			}
		});
		return Player();
	}

	/// <summary>
	/// Holds the keys for that many frames, then lets them go.
	/// </summary>
	public static void Hold(int frames, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Input.SetKey(key, true);
		}
		Host.Step(frames);
		foreach (KeyCode key in keys)
		{
			Input.SetKey(key, false);
		}
	}
}
