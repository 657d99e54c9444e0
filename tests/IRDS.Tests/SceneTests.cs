/*
 * Checks that after 150 more frames the player's car rests upright on the ground, each wheel
 * carrying a load from 1000 to 6000.
 */
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void ThePlayedSceneHoldsThePlayersCarOnItsWheels()
	{
		Race.Start();
		Host.Step(150);
		IRDSCarControllerAI player = Race.Player();
		Assert.True(player.GetCarInputs().enablePlayerInput);
		Assert.True(player.GetCarInputs().GetOnGround());
		Assert.InRange(player.transform.up.y, 0.99f, 1.01f);
		foreach (IRDSWheel wheel in player.GetIRDSWheels())
		{
			Assert.InRange(wheel.GetNormalForce(), 1000, 6000);
		}
	}
}
