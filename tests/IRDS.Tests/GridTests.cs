/*
 * Checks how the example race fills its starting grid and how cars leave and join it during a
 * race. Each test builds the scene with Race.Start, sometimes changing settings or prefabs in the
 * arrange step before play, and then reads the spawned cars back through Race.Cars and
 * Race.Player. Later tests remove cars and add new ones through placeCars. They check that grid
 * slots, opponent lists, statistics and the follow camera stay in step with those changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GridTests
{
	/// <summary>
	/// Sorts the cars by myGridPosition so that index i can be matched against grid slot i and
	/// against expected name and colour lists, whatever order FindObjectsOfType returns.
	/// </summary>
	static IRDSCarControllerAI[] ByGrid()
	{
		return Race.Cars().OrderBy(c => c.myGridPosition).ToArray();
	}

	[Fact]
	public void TheStartPlacesThePlayerAndTheAICarsAsTheSettingsAsk()
	{
		RaceScene scene = Race.Start();
		IRDSCarControllerAI[] cars = ByGrid();
		// With the default settings the grid holds the player plus three AI cars.
		Assert.Equal(4, cars.Length);
		IRDSCarControllerAI player = Race.Player();
		// Exactly one car takes player input, and it must be the car that Race.Player returns from
		// IRDSStatistics.GN.
		Assert.Single(cars, c => c.GetCarInputs().enablePlayerInput);
		Assert.True(player.GetCarInputs().enablePlayerInput);
		Assert.Equal("Player", player.driverName);
		Assert.Equal(new Color(1, 0, 0, 1), Race.Paint(player));
		Assert.True(player.GetCarInputs().inputDigital);
		Assert.True(player.GetCarInputs().GetDrivetrain().automaticTransmission);
		// The AI cars, taken in grid order with the player skipped, must carry the configured
		// names and colours in sequence.
		Assert.Equal(new[] { "Ana", "Ben", "Carla" }, cars.Where(c => c != player).Select(c => c.driverName));
		Color[] colours = { new Color(0, 0, 1, 1), new Color(0, 1, 0, 1), new Color(1, 1, 0, 1) };
		Assert.Equal(colours, cars.Where(c => c != player).Select(c => Race.Paint(c)));
		// GetComponentsInChildren includes the parent's own Transform first, so car i belongs at
		// slots[i + 1].
		Transform[] slots = scene.placeCars.FO.GetComponentsInChildren<Transform>();
		for (int i = 0; i < cars.Length; i++)
		{
			Assert.Equal(i, cars[i].myGridPosition);
			Assert.Equal(i, cars[i].pitNumber);
			// Each car must stand within 0.1 units of its slot.
			Assert.InRange((cars[i].transform.position - slots[i + 1].position).magnitude, 0, 0.1f);
			Assert.Equal(0, cars[i].GetCarInputs().GetDrivetrain().nitroFuel);
			// Each of the four cars lists the other three as opponents.
			Assert.Equal(3, cars[i].opponentCars.Count);
			Assert.InRange(cars[i].LOOKAHEAD_FACTOR, 0.2f, 0.8f);
			// Each car needs a "Depth" child at a fixed local offset that carries a depth point
			// finder.
			Transform depth = cars[i].transform.FindChild("Depth");
			Assert.Equal(new Vector3(0, 2, 25), depth.localPosition);
			Assert.NotNull(depth.GetComponent<IRDSObjectDepthPointFinder>());
		}
		Assert.Equal(3, scene.statistics.numberOfLapsToFinish);
		Assert.Equal(4, scene.statistics.cars.Count);
		// SingleOrDefault throws if two settings objects share the name, so this fails on
		// duplicates as well as when none is found.
		Assert.NotNull(Object.FindObjectsOfType(typeof(IRDSLevelLoadVariables)).SingleOrDefault(s => s.name == "CurrentLevelSettings"));
	}

	/// <summary>
	/// Each row tightens one limit and expects the car count it allows. Three slots fit 3 cars. Two
	/// names hold the AI to 2, so 3 in all. One AI car gives 2. Staging and a two-row driver sheet
	/// each give 3. An empty AI colour list leaves the default 4.
	/// </summary>
	[Theory]
	[InlineData("slots", 3)]
	[InlineData("names", 3)]
	[InlineData("ai", 2)]
	[InlineData("staging", 3)]
	[InlineData("sheet", 3)]
	[InlineData("no AI colours", 4)]
	public void TheNumberOfCarsFollowsTheLimits(string limit, int expected)
	{
		RaceScene scene = Race.Start(s =>
		{
			if (limit == "slots")
			{
				// The loop ends only if Destroy lowers childCount at once; children are taken from
				// index 3 until three remain.
				while (s.placeCars.FO.childCount > 3)
				{
					Object.Destroy(s.placeCars.FO.GetChild(3).gameObject);
				}
			}
			if (limit == "names")
			{
				s.settings.driversNames = new[] { "Ana", "Ben" };
				// Five AI cars are asked for, but only two names exist.
				s.settings.numberOfAiCars = 5;
			}
			if (limit == "ai")
			{
				s.settings.numberOfAiCars = 1;
			}
			if (limit == "staging")
			{
				s.waypointManager.playTimeStaging = true;
				// Staging starts two waypoints before the end of the waypoint list.
				s.waypointManager.stagingPointNumber = s.waypointManager.waypoints.Count - 2;
			}
			if (limit == "sheet")
			{
				s.settings.assignCarsToAIDrivers = true;
				s.settings.carsDrivers = new[] { new AICarsDrivers(), new AICarsDrivers() };
			}
			if (limit == "no AI colours")
			{
				s.settings.carAiColors = new Color32[0];
			}
		});
		Assert.Equal(expected, Race.Cars().Length);
		if (limit == "staging")
		{
			// With staging on, the first car in grid order takes the staging waypoint index as its
			// pit number.
			Assert.Equal(scene.waypointManager.waypoints.Count - 2, ByGrid()[0].pitNumber);
		}
	}

	/// <summary>
	/// The folders are searched in the order Cars, Special, Empty. Special holds a heavier copy of
	/// the player's car, and Empty holds only an unrelated car, so a mass of 1500 shows that the
	/// later folder holding the name wins.
	/// </summary>
	[Fact]
	public void ThePlayersCarComesFromTheLastFolderThatHoldsIt()
	{
		Race.Start(s =>
		{
			GameObject special = s.BuildCar(RaceScene.carName);
			special.GetComponent<Rigidbody>().mass = 1500;
			Host.RegisterResource("Special/" + RaceScene.carName, special);
			GameObject other = s.BuildCar("Other");
			other.GetComponent<Rigidbody>().mass = 900;
			Host.RegisterResource("Empty/Other", other);
			s.settings.carsFolders = new[] { "Cars", "Special", "Empty" };
		});
		Assert.Equal(1500, Race.Player().GetComponent<Rigidbody>().mass);
	}

	[Fact]
	public void TheSheetsCarIsFoundByNameElseTheFirstPrefabStandsIn()
	{
		Race.Start(s =>
		{
			GameObject racer = s.BuildCar("Racer");
			racer.GetComponent<Rigidbody>().mass = 1000;
			Host.RegisterResource("Cars/Racer", racer);
			s.settings.assignCarsToAIDrivers = true;
			s.settings.numberOfAiCars = 2;
			s.settings.carsDrivers = new[] { new AICarsDrivers(), new AICarsDrivers() };
			s.settings.carsDrivers[0].car = "Racer";
			s.settings.carsDrivers[0].driverName = "Zoe";
			s.settings.carsDrivers[0].carColor = Color.green;
			s.settings.carsDrivers[1].car = "Missing";
			s.settings.carsDrivers[1].driverName = "Yan";
			s.settings.carsDrivers[1].carColor = Color.blue;
		});
		IRDSCarControllerAI[] ai = ByGrid().Where(c => c != Race.Player()).ToArray();
		Assert.Equal(new[] { "Zoe", "Yan" }, ai.Select(c => c.driverName));
		// Racer is found by name and has mass 1000. Missing has no prefab, so a substitute is
		// used, and the expected 1200 is that substitute's mass.
		Assert.Equal(new[] { 1000f, 1200f }, ai.Select(c => c.GetComponent<Rigidbody>().mass));
		Assert.Equal(new[] { Color.green, Color.blue }, ai.Select(c => Race.Paint(c)));
	}

	[Fact]
	public void AILevelsPastTheSheetAreClamped()
	{
		Race.Start(s =>
		{
			// Min 5 and max 9 lie past the sheet, so the saved settings are expected to come back
			// clamped to 0 and 1.
			s.settings.levelOfAICarsMin = 5;
			s.settings.levelOfAICarsMax = 9;
		});
		IRDSLevelLoadVariables current = Object.FindObjectsOfType(typeof(IRDSLevelLoadVariables)).Cast<IRDSLevelLoadVariables>().Single(s => s.name == "CurrentLevelSettings");
		Assert.Equal(0, current.levelOfAICarsMin);
		Assert.Equal(1, current.levelOfAICarsMax);
		// Every car's humanError must stay outside the band from 0.4 to 0.6, and at least one car
		// must reach 0.6.
		Assert.All(Race.Cars(), c => Assert.True(c.humanError <= 0.4f || c.humanError >= 0.6f));
		Assert.Contains(Race.Cars(), c => c.humanError >= 0.6f);
	}

	[Fact]
	public void SeveralPlayersGetDistinctSlotsTheirNamesAndControlsWithinTheGridsSlots()
	{
		Race.Start(s =>
		{
			// Removing child 5 shrinks the grid, so three players plus AI must fit into what
			// remains: five cars in all.
			Object.Destroy(s.placeCars.FO.GetChild(5).gameObject);
			s.settings.otherPlayers = new[] { new IRDSOtherPlayers(), new IRDSOtherPlayers() };
			for (int i = 0; i < 2; i++)
			{
				s.settings.otherPlayers[i].playerName = "P" + (i + 2);
				s.settings.otherPlayers[i].controlAsigments = new IRDSControlAsigment();
				s.settings.otherPlayers[i].controlAsigments.throttleKey = KeyCode.Q;
				s.settings.otherPlayers[i].selectedCarColor = new Color32[] { new Color32(0, 0, 0, 255) };
			}
		});
		IRDSCarControllerAI[] players = Race.Cars().Where(c => c.GetCarInputs().enablePlayerInput).OrderBy(c => c.playerNumber).ToArray();
		Assert.Equal(new[] { "Player", "P2", "P3" }, players.Select(c => c.driverName));
		Assert.Equal(3, players.Select(c => c.myGridPosition).Distinct().Count());
		// The main player keeps UpArrow, while each added player uses its own Q assignment.
		Assert.Equal(new[] { KeyCode.UpArrow, KeyCode.Q, KeyCode.Q }, players.Select(c => c.GetComponent<IRDSPlayerControls>().throttleKey));
		// players[2] is P3, painted with its selectedCarColor of opaque black.
		Assert.Equal(new Color(0, 0, 0, 1), Race.Paint(players[2]));
		Assert.Equal(5, Race.Cars().Length);
	}

	[Fact]
	public void AnAICarAddedMidRaceTakesTheFreedSlotAndJoinsTheRace()
	{
		RaceScene scene = Race.Start();
		// On a full grid, AddNewAICar returns null.
		Assert.Null(scene.placeCars.AddNewAICar(scene.carPrefab, Color.yellow, "Zed"));
		IRDSCarControllerAI leaving = ByGrid().First(c => c != Race.Player());
		int slot = leaving.myGridPosition;
		Assert.True(scene.placeCars.RemoveCar(leaving));
		Host.Step(25);
		// The add comes 25 frames after the removal and must still reuse the freed slot.
		IRDSCarControllerAI added = scene.placeCars.AddNewAICar(scene.carPrefab, Color.yellow, "Zed");
		Assert.Equal(slot, added.myGridPosition);
		Assert.Equal(3, added.pitNumber);
		Assert.Equal("Zed", added.driverName);
		Assert.Equal(Color.yellow, Race.Paint(added));
		Assert.False(added.GetCarInputs().enablePlayerInput);
		// Every other car gains the new car as an opponent at once. The new car also joins the
		// statistics and the camera list, with its start time set to the race start.
		Assert.All(Race.Cars().Where(c => c != added), c => Assert.Contains(added, c.opponentCars));
		Assert.Contains(added, scene.statistics.cars);
		Assert.Contains(added.GetCarInputs(), scene.carCamera.cars);
		Assert.Equal(IRDSStatistics.raceStartTime, added.startTime);
		Host.Step(1);
		// After one frame, the new car's own list holds the other three cars.
		Assert.Equal(3, added.opponentCars.Count);
		// The inputs are captured before removal, because the car object is destroyed.
		IRDSCarControllInput inputs = added.GetCarInputs();
		Assert.True(scene.placeCars.RemoveCar(added));
		Assert.DoesNotContain(inputs, scene.carCamera.cars);
	}

	[Fact]
	public void APrefabWithoutARaceEntryIsNotAddedAndLeavesTheFreeSlots()
	{
		RaceScene scene = Race.Start();
		IRDSCarControllerAI[] cars = ByGrid();
		Assert.True(scene.placeCars.RemoveCar(cars[0]));
		Assert.True(scene.placeCars.RemoveCar(cars[3]));
		GameObject crate = new GameObject("Crate");
		Host.RegisterResource("Props/Crate", crate);
		// A prefab without a car controller is refused: the call returns null and no clone is left
		// in the scene.
		Assert.Null(scene.placeCars.AddNewAICar(crate, Color.yellow, "Zed"));
		Assert.Equal(2, Race.Cars().Length);
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Transform)), t => t.name == "Crate(Clone)");
		IRDSCarControllerAI first = scene.placeCars.AddNewAICar(scene.carPrefab, Color.yellow, "Zed");
		IRDSCarControllerAI second = scene.placeCars.AddNewAICar(scene.carPrefab, Color.yellow, "Yan");
		// The two freed slots are filled lowest first, 0 and then 3.
		Assert.Equal(new[] { 0, 3 }, new[] { first.myGridPosition, second.myGridPosition });
		Assert.True(scene.placeCars.RemoveCar(second));
		Assert.True(scene.placeCars.RemoveCar(first));
	}

	[Fact]
	public void APlayerCarAddedMidRaceTakesItsControlsAndTheNextPlayerNumber()
	{
		RaceScene scene = Race.Start();
		scene.placeCars.RemoveCar(ByGrid().First(c => c != Race.Player()));
		IRDSOtherPlayers second = new IRDSOtherPlayers();
		second.playerName = "P2";
		second.controlDigital = true;
		second.controlAsigments = new IRDSControlAsigment();
		second.controlAsigments.leftKey = KeyCode.A;
		second.selectedCarColor = new Color32[] { new Color32(255, 255, 255, 255) };
		// AddNewPlayerCar applies the IRDSOtherPlayers entry: digital input, its key map, its
		// colour, and playerNumber 1.
		IRDSCarControllerAI added = scene.placeCars.AddNewPlayerCar(scene.carPrefab, second, "P2");
		Assert.True(added.GetCarInputs().enablePlayerInput);
		Assert.True(added.GetCarInputs().inputDigital);
		Assert.Equal(1, added.playerNumber);
		Assert.Equal("P2", added.driverName);
		Assert.Equal(KeyCode.A, added.GetComponent<IRDSPlayerControls>().leftKey);
		Assert.Equal(Color.white, Race.Paint(added));
		Assert.Contains(added, scene.statistics.cars);
	}

	[Fact]
	public void RemovingACarFreesItsSlotButTheLastCarStays()
	{
		RaceScene scene = Race.Start(s => s.settings.numberOfAiCars = 1);
		IRDSCarControllerAI player = Race.Player();
		IRDSCarControllerAI ai = Race.Cars().Single(c => c != player);
		// The player is registered with the camera first so its removal from carCamera.cars can be
		// seen.
		scene.carCamera.AddOpponent(player.GetCarInputs());
		Assert.True(scene.placeCars.RemoveCar(player));
		// A destroyed UnityEngine.Object converts to false, but the C# reference can still read
		// myGridPosition.
		Assert.False(player);
		Assert.False(scene.placeCars.usedGridPosition[player.myGridPosition]);
		Assert.Empty(ai.opponentCars);
		Assert.DoesNotContain(player, scene.statistics.cars);
		Assert.Empty(scene.carCamera.cars);
		// Once the player is gone, GN moves to the remaining AI car.
		Assert.Equal(ai, IRDSStatistics.GN);
		// Removing the last car on the grid is refused, and the car stays alive.
		Assert.False(scene.placeCars.RemoveCar(ai));
		Assert.True(ai);
	}
}
