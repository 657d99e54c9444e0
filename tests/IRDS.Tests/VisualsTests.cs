/*
 * Checks what a solo car visibly does as it is driven: the steering wheel, brake lights and
 * flares, wheel models, skid marks and their mesh, off-track dust and sound, and backfire. Each
 * test holds keys for counted frames, then reads transforms, material values, particle counts or
 * mark records. SignedZ turns an Euler z angle in the 0 to 360 range into a signed one, so turns
 * in either direction can be compared with their sign.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VisualsTests
{
	/// <summary>
	/// An angle of 270 returns -90; an angle of 30 stays 30.
	/// </summary>
	static float SignedZ(Transform t, bool world = false)
	{
		float z = world ? t.eulerAngles.z : t.localEulerAngles.z;
		return z > 180 ? z - 360 : z;
	}

	[Fact]
	public void TheSteeringWheelTurnsTowardTheInputByAtMost003AFrame()
	{
		IRDSCarControllerAI car = Race.Solo();
		Transform handle = car.GetComponent<IRDSCarVisuals>().handle.transform;
		Input.SetKey(KeyCode.RightArrow, true);
		Host.Step(2);
		// After two frames the wheel is at -0.03 of its 90-degree lock, with a right turn reading
		// negative. Forty more frames reach the full -90.
		Assert.Equal(-0.03f * 90, SignedZ(handle, true), 2);
		Host.Step(40);
		Assert.Equal(-90, SignedZ(handle, true), 2);
		// With dynamics on, the wheel follows the front wheel's steeringAngle times 90.
		car.GetCarInputs().isSteeringWheelDynamics = true;
		Host.Step(5);
		Assert.Equal(-car.GetIRDSWheels()[0].steeringAngle * 90, SignedZ(handle, true), 1);
	}

	[Fact]
	public void BrakeLightsRampUpTo5WhileBrakingAndFadeOut()
	{
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			// The first light holds two flares and a second light one.
			IRDSCarVisuals prefab = s.carPrefab.GetComponent<IRDSCarVisuals>();
			Transform second = new GameObject("BrakeLight2").transform;
			second.parent = s.carPrefab.transform;
			new GameObject("Flare2").AddComponent<LensFlare>().transform.parent = prefab.brakeLightsModel[0];
			new GameObject("Flare3").AddComponent<LensFlare>().transform.parent = second;
			prefab.brakeLightsModel = new[] { prefab.brakeLightsModel[0], second };
		});
		Transform lights = car.GetComponent<IRDSCarVisuals>().brakeLightsModel[0];
		// materials[1] is the emissive material whose _Intensity is read; materials[0] must stay
		// at 0.
		Material emissive = lights.renderer.materials[1];
		LensFlare[] flares = car.GetComponentsInChildren<LensFlare>();
		Assert.Equal(3, flares.Length);
		Host.Step(5);
		Assert.All(flares, flare => Assert.False(flare.enabled));
		Input.SetKey(KeyCode.DownArrow, true);
		Host.Step(6);
		// Six frames of braking reach intensity 1, rising to the cap of 5. Six frames after
		// release it reads 4, then falls to 0 with the flares off.
		Assert.Equal(1, emissive.GetFloat("_Intensity"), 3);
		Assert.All(flares, flare => Assert.True(flare.enabled));
		Host.Step(40);
		Assert.Equal(5, emissive.GetFloat("_Intensity"));
		Input.SetKey(KeyCode.DownArrow, false);
		Host.Step(6);
		Assert.Equal(4, emissive.GetFloat("_Intensity"), 3);
		Host.Step(40);
		Assert.Equal(0, emissive.GetFloat("_Intensity"));
		Assert.All(flares, flare => Assert.False(flare.enabled));
		Assert.Equal(0, lights.renderer.materials[0].GetFloat("_Intensity"));
	}

	[Fact]
	public void WheelModelsDropSpinAndSteerWithTheirWheels()
	{
		IRDSCarControllerAI car = Race.Solo();
		foreach (IRDSWheel w in car.GetIRDSWheels())
		{
			// Camber is set to -2 so its sign per side can be checked below.
			w.SetCamberAngle(-2);
		}
		Race.Hold(60, KeyCode.UpArrow);
		Input.SetKey(KeyCode.UpArrow, true);
		Input.SetKey(KeyCode.LeftArrow, true);
		Host.Step(10);
		foreach (IRDSWheel wheel in car.GetIRDSWheels())
		{
			Transform tyre = wheel.tireModel.transform;
			Transform caliper = wheel.caliperModel.transform;
			float steer = wheel.maxSteeringAngle * wheel.steeringAngle;
			// Tyre and caliper both drop by (wearFactor - 1) times suspensionTravel; a wearFactor
			// of 0.8 and travel of 0.2 give -0.04.
			Vector3 drop = Vector3.up * ((wheel.wearFactor - 1) * wheel.suspensionTravel);
			Assert.Equal(drop, tyre.localPosition);
			Assert.Equal(drop, caliper.localPosition);
			// The tyre carries its spin, wheelRotation in radians, about x plus the steer about y.
			// The caliper only steers.
			Assert.InRange(Quaternion.Angle(Quaternion.Euler(Mathf.Rad2Deg * wheel.wheelRotation, steer, 0), tyre.localRotation), 0, 0.5f);
			Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, steer, 0), caliper.localRotation), 0, 0.5f);
			// Left wheels show camberAngle on z, and right wheels its negative.
			float camber = wheel.wheelPosition.EndsWith("L") ? wheel.camberAngle : -wheel.camberAngle;
			Assert.Equal(camber, SignedZ(wheel.GetCamberTransform()), 2);
		}
		Assert.NotEqual(0, car.GetIRDSWheels()[0].steeringAngle);
	}

	[Fact]
	public void SpinningWheelsLayLinkedSkidMarksDrawnOnAMeshWithSmokeAndAFinishedSlideBreaksTheStrip()
	{
		RaceScene scene = null;
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			scene = s;
			// Traction control is off so that throttle spins the wheels and lays marks.
			s.carPrefab.GetComponent<IRDSCarControllInput>().tclEnable = false;
		});
		IRDSSkidmarks marks = scene.skidmarks;
		Host.Step(50);
		Race.Hold(40, KeyCode.UpArrow);
		int firstSlide = marks.markIndex;
		Assert.True(firstSlide > 10);
		// Exactly two marks start a strip (lastIndex -1), and every other mark links back to an
		// earlier mark.
		Assert.Equal(2, marks.skidmarks.Take(firstSlide).Count(m => m.lastIndex == -1));
		Assert.All(marks.skidmarks.Take(firstSlide).Where(m => m.lastIndex != -1), m => Assert.True(m.lastIndex < firstSlide));
		ParticleEmitter smoke = scene.skidmarks.transform.FindChild("Smoke").particleEmitter;
		Assert.True(smoke.particleCount > firstSlide);
		// Braking ends the slide. The next slide starts two fresh strips, and those marks link
		// only to marks laid after the stop.
		Race.Hold(200, KeyCode.DownArrow);
		int stopped = marks.markIndex;
		Race.Hold(40, KeyCode.UpArrow);
		IRDSSkidmarks.MarkSection[] second = marks.skidmarks.Skip(stopped).Take(marks.markIndex - stopped).ToArray();
		Assert.Equal(2, second.Count(m => m.lastIndex == -1));
		Assert.All(second.Where(m => m.lastIndex != -1), m => Assert.True(m.lastIndex >= stopped));
		Mesh mesh = scene.skidmarks.GetComponent<MeshFilter>().sharedMesh;
		IRDSSkidmarks.MarkSection[] linked = marks.skidmarks.Where(m => m.lastIndex >= 0).ToArray();
		// Each linked mark makes one quad, with two triangles (6 indices) and 4 vertices in order.
		// Corners 0 and 1 span the previous mark and corners 2 and 3 span this one. The widths
		// must match, the span is perpendicular to the normal, and alpha follows intensity.
		Assert.Equal(6 * linked.Length, mesh.triangles.Length);
		for (int i = 0; i < linked.Length; i++)
		{
			IRDSSkidmarks.MarkSection last = marks.skidmarks[linked[i].lastIndex];
			Vector3[] corners = mesh.vertices.Skip(4 * i).Take(4).ToArray();
			Assert.InRange(((corners[0] + corners[1]) / 2 - last.pos).magnitude, 0, 0.001f);
			Assert.InRange(((corners[2] + corners[3]) / 2 - linked[i].pos).magnitude, 0, 0.001f);
			Assert.Equal(last.width, (corners[1] - corners[0]).magnitude, 3);
			Assert.Equal(linked[i].width, (corners[3] - corners[2]).magnitude, 3);
			Assert.Equal(0, Vector3.Dot(corners[3] - corners[2], linked[i].normal), 3);
			Assert.Equal(new[] { last.intensity, last.intensity, linked[i].intensity, linked[i].intensity }, mesh.colors.Skip(4 * i).Take(4).Select(c => c.a));
		}
	}

	[Fact]
	public void AStripsFirstMarkLandsNoFartherFromTheNextThanLinkedMarks()
	{
		RaceScene scene = null;
		Race.Solo(s =>
		{
			scene = s;
			s.carPrefab.GetComponent<IRDSCarControllInput>().tclEnable = false;
		});
		Host.Step(50);
		Race.Hold(600, KeyCode.UpArrow);
		IRDSSkidmarks.MarkSection[] laid = scene.skidmarks.skidmarks.Take(scene.skidmarks.markIndex).ToArray();
		Assert.True(laid.Count(m => m.lastIndex == -1) > 4);
		// Over 600 frames several strips start, and each linked mark lies within 0.3 units of the
		// mark it links to.
		Assert.All(laid.Where(m => m.lastIndex >= 0), m => Assert.InRange((m.pos - laid[m.lastIndex].pos).magnitude, 0, 0.3f));
	}

	[Theory]
	[InlineData("Grass")]
	[InlineData("Sand")]
	public void OffTrackWheelsSoundAndThrowDustAtSpeed(string surface)
	{
		RaceScene scene = null;
		IRDSCarControllerAI car = Race.Solo(s =>
		{
			scene = s;
			// The ground material's name decides the surface: Grass gives grass sound and the
			// Grass emitter, while Sand gives gravel sound and the Powder emitter.
			PhysicMaterial ground = s.ground.GetComponent<BoxCollider>().material;
			ground.name = surface;
			ground.dynamicFriction = 0.9f;
		});
		IRDSCarControllInput input = car.GetCarInputs();
		ParticleEmitter dust = scene.skidmarks.transform.FindChild(surface == "Grass" ? "Grass" : "Powder").particleEmitter;
		Race.Hold(60, KeyCode.UpArrow);
		Assert.Equal(surface == "Grass", input.grassSound);
		Assert.Equal(surface == "Sand", input.gravelSound);
		// At low speed no dust is thrown yet; above 10 m/s dust appears, and no skid marks are
		// laid on either surface.
		Assert.Equal(0, dust.particleCount);
		Race.Hold(250, KeyCode.UpArrow);
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude > 10);
		Assert.True(dust.particleCount > 0);
		Assert.Equal(0, scene.skidmarks.markIndex);
	}

	[Theory]
	[InlineData("lift", true)]
	[InlineData("nitro", true)]
	[InlineData("throttle", false)]
	[InlineData("idle", false)]
	public void BackfireFiresOnLiftOffAtHighRevsOrOnNitro(string driving, bool fires)
	{
		// Lifting off after revving near the maximum, or using nitro, must give flames, light and
		// sound. Steady throttle or idling must give none.
		IRDSCarControllerAI car = Race.Solo(s => s.settings.activateNitro = driving == "nitro");
		IRDSDrivetrain drivetrain = car.GetCarInputs().GetDrivetrain();
		ParticleSystem flames = car.GetComponentsInChildren<ParticleSystem>().Single();
		Light light = flames.GetComponentsInChildren<Light>().Single();
		Assert.Equal("BackFireParticles(Clone)", flames.name);
		Host.Step(60);
		if (driving == "lift" || driving == "throttle")
		{
			Input.SetKey(KeyCode.UpArrow, true);
			// The car revs until rpm reaches maxRPM/1.15 or 400 frames pass; with maxRPM 7000 that
			// aims for about 6087, and the test accepts anything above 5833.
			for (int frame = 0; frame < 400 && drivetrain.rpm < drivetrain.maxRPM / 1.15f; frame++)
			{
				Host.Step(1);
			}
			Assert.True(drivetrain.rpm > drivetrain.maxRPM / 1.2f);
			// Lift releases the key, while throttle keeps it down.
			Input.SetKey(KeyCode.UpArrow, driving == "throttle");
		}
		car.GetCarInputs().activateNitro = driving == "nitro";
		bool flamed = false;
		bool lit = false;
		// The flags gather results across three frames, since the flames may show in any one of
		// them.
		for (int frame = 0; frame < 3; frame++)
		{
			Host.Step(1);
			flamed |= flames.enableEmission;
			lit |= light.enabled;
		}
		Assert.Equal(fires, flamed);
		Assert.Equal(fires, lit);
		Assert.Equal(fires, car.GetComponent<IRDSSoundController>().backFireSound.playCount > 0);
	}
}
