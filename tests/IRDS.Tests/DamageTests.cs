/*
 * Tests for car damage and collision effects. Each test parks the player's car from a solo race
 * and adds a box collider named "Wall". It then feeds the car hand-built Collision objects through
 * SendMessage and checks body and bumper vertices, the bumper's transform, and the crash and
 * scratch sounds. Hit converts car-local points to world space with TransformPoint, so a contact
 * stays at the same place on the car wherever the car sits. Wall() finds the collider by name, so
 * Parked must run first in each test. The dent checks expect index 7 of both the body mesh and the
 * bumper collider mesh to be the vertex at corner, and indices 0 to 6 to stay put.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DamageTests
{
	/// <summary>
	/// The player's car at rest, with a wall that it can hit.
	/// </summary>
	static IRDSCarControllerAI Parked(System.Action<RaceScene> arrange = null)
	{
		// The optional callback edits the scene before play. After 50 frames both the linear and
		// angular velocity are zeroed, so no motion left over from the start mixes into what a hit
		// does.
		IRDSCarControllerAI car = Race.Solo(arrange);
		Host.Step(50);
		Rigidbody body = car.GetComponent<Rigidbody>();
		body.velocity = body.angularVelocity = Vector3.zero;
		// The wall is never placed. Hit only names it as the other collider of each contact.
		new GameObject("Wall").AddComponent<BoxCollider>();
		return car;
	}

	/// <summary>
	/// Hands the car a collision with one contact per point (car-local), as the host would.
	/// </summary>
	static void Hit(IRDSCarControllerAI car, string message, Vector3 relativeVelocity, Vector3 normal, Collider own, params Vector3[] localPoints)
	{
		// relativeVelocity is the speed of the hit. Every local point becomes one contact with the
		// same normal and the same two colliders, so several points make one multi-contact
		// collision.
		Collision collision = new Collision();
		collision.relativeVelocity = relativeVelocity;
		Collider wall = Wall();
		collision.contacts = localPoints.Select(p => new ContactPoint { point = car.transform.TransformPoint(p), normal = normal, thisCollider = own, otherCollider = wall }).ToArray();
		// The message name, "OnCollisionEnter" or "OnCollisionStay", picks which handler on the
		// car's components gets the collision.
		car.gameObject.SendMessage(message, collision);
	}

	static Collider Wall()
	{
		// Single throws if there is no collider named "Wall" or more than one, so a test can park
		// only one car.
		return Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Single(b => b.name == "Wall");
	}

	static Vector3[] BodyVertices(IRDSCarControllerAI car)
	{
		// The body vertices come from the MeshFilter's mesh. The bumper's come from its
		// MeshCollider's sharedMesh, which is the mesh the repair test later sees swapped and
		// destroyed.
		return car.transform.FindChild("Body").GetComponent<MeshFilter>().mesh.vertices;
	}

	static Vector3[] BumperColliderVertices(IRDSCarControllerAI car)
	{
		return car.transform.FindChild("Bumper").GetComponent<MeshCollider>().sharedMesh.vertices;
	}

	/// <summary>
	/// The point is car-local: 0.9 to the right, 0.3 up and 2.1 forward, at the front right of the
	/// car.
	/// </summary>
	static readonly Vector3 corner = new Vector3(0.9f, 0.3f, 2.1f);

	[Fact]
	public void AHardHitDentsTheMeshesAndCollidersNearIt()
	{
		IRDSCarControllerAI car = Parked();
		Vector3[] body = BodyVertices(car);
		Vector3[] bumper = BumperColliderVertices(car);
		// A head-on hit at 10 against a back-facing normal should push body vertex 7 back by about
		// 1 (between -0.94 and -1.06 in z) and bumper collider vertex 7 back by about 0.5.
		Hit(car, "OnCollisionEnter", new Vector3(0, 0, -10), Vector3.back, car.GetComponent<BoxCollider>(), corner);
		Vector3[] dentedBody = BodyVertices(car);
		Vector3[] dentedBumper = BumperColliderVertices(car);
		Assert.InRange(dentedBody[7].z - body[7].z, -1.06f, -0.94f);
		Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(body[i], dentedBody[i]));
		Assert.InRange(dentedBumper[7].z - bumper[7].z, -0.57f, -0.45f);
	}

	[Theory]
	[InlineData("hit", true)]
	[InlineData("min force", false)]
	[InlineData("damage off", false)]
	[InlineData("wheel", false)]
	public void OnlyHitsOverMinForceOnTheBodyDentWhileDamageIsOn(string kind, bool dents)
	{
		// Each case changes one thing. "min force" raises minForce to 1.5, "damage off" sets the
		// scene's disableDamage, and "wheel" reports the contact on the first wheel's collider.
		// The crash sound is still expected under "min force", so that threshold only gates the
		// dent.
		IRDSCarControllerAI car = Parked(s => s.settings.disableDamage = kind == "damage off");
		car.GetComponent<IRDSCarDamage>().minForce = kind == "min force" ? 1.5f : 0;
		Collider own = kind == "wheel" ? car.GetIRDSWheels()[0].GetComponent<WheelCollider>() : car.GetComponent<BoxCollider>();
		Vector3[] body = BodyVertices(car);
		Hit(car, "OnCollisionEnter", new Vector3(0, 0, -12), Vector3.back, own, corner);
		// The != here is the approximate Vector3 comparison, so a dent has to move the vertex
		// noticeably to count.
		Assert.Equal(dents, BodyVertices(car)[7] != body[7]);
		Assert.Equal(kind == "hit" || kind == "min force", car.GetComponent<IRDSSoundController>().crashSound.isPlaying);
	}

	[Fact]
	public void DentsAndPartsStayWithinTheirLimits()
	{
		IRDSCarControllerAI car = Parked();
		IRDSCarDamage damage = car.GetComponent<IRDSCarDamage>();
		Transform bumper = car.transform.FindChild("Bumper");
		Vector3 bumperPosition = bumper.localPosition;
		Vector3[] body = BodyVertices(car);
		// At a relative speed of 100 the dent is capped. Vertex 7 moves at least 0.9 but no more
		// than maxMoveDelta plus twice maxNoiseDeform.
		Hit(car, "OnCollisionEnter", new Vector3(0, 0, -100), Vector3.back, car.GetComponent<BoxCollider>(), corner);
		Assert.InRange((BodyVertices(car)[7] - body[7]).magnitude, 0.9f, damage.maxMoveDelta + 2 * damage.maxNoiseDeform);
		// Each call hits the car right at the bumper's position. It then maps localEulerAngles
		// from 0..360 into -180..180, so a small backward turn reads as a negative angle rather
		// than one near 360.
		System.Func<Vector3> turn = () =>
		{
			Hit(car, "OnCollisionEnter", new Vector3(0, 0, -100), Vector3.back, car.GetComponent<BoxCollider>(), car.transform.InverseTransformPoint(bumper.position));
			Vector3 angles = bumper.localEulerAngles;
			return new Vector3(angles.x > 180 ? angles.x - 360 : angles.x, angles.y > 180 ? angles.y - 360 : angles.y, angles.z > 180 ? angles.z - 360 : angles.z);
		};
		Vector3 first = turn();
		// After the corner hit and one bumper hit, the bumper sits exactly maxMoveDelta from its
		// start and is turned by maxRotationDelta, with a negative z angle. A further identical
		// hit changes the angles by less than 0.001, which shows the turn is at its limit.
		Assert.Equal(damage.maxMoveDelta, (bumper.localPosition - bumperPosition).magnitude, 3);
		Assert.Equal(damage.maxRotationDelta, first.magnitude, 3);
		Assert.True(first.z < 0);
		Assert.InRange((turn() - first).magnitude, 0, 0.001f);
	}

	[Fact]
	public void AWheelContactDoesNotMovePartsNearIt()
	{
		IRDSCarControllerAI car = Parked();
		Transform bumper = car.transform.FindChild("Bumper");
		Vector3 bumperPosition = bumper.localPosition;
		// One contact is on the body collider at the rear (z -2.1). The other is reported by a
		// wheel collider at the front (z 2.1), next to the bumper. The bumper must not move, so a
		// contact that comes from a wheel does not displace parts.
		Collision collision = new Collision();
		collision.relativeVelocity = new Vector3(0, 0, -10);
		Collider wall = Wall();
		collision.contacts = new[]
		{
			new ContactPoint { point = car.transform.TransformPoint(new Vector3(0, 0, -2.1f)), normal = Vector3.back, thisCollider = car.GetComponent<BoxCollider>(), otherCollider = wall },
			new ContactPoint { point = car.transform.TransformPoint(new Vector3(0, 0, 2.1f)), normal = Vector3.back, thisCollider = car.GetIRDSWheels()[0].GetComponent<WheelCollider>(), otherCollider = wall },
		};
		car.gameObject.SendMessage("OnCollisionEnter", collision);
		Assert.Equal(bumperPosition, bumper.localPosition);
	}

	[Fact]
	public void ACrashPlaysLouderForFasterHeadOnHits()
	{
		IRDSCarControllerAI car = Parked();
		AudioSource crash = car.GetComponent<IRDSSoundController>().crashSound;
		// The first hit is sideways (x 12) against a back-facing normal and should sound at 0.5 to
		// 0.7 volume. A head-on hit at the same speed must be at least 0.2 louder, capped at 1. A
		// playCount of 2 shows that each hit starts the sound again.
		Hit(car, "OnCollisionEnter", new Vector3(12, 0, 0), Vector3.back, car.GetComponent<BoxCollider>(), corner);
		float glancing = crash.volume;
		Hit(car, "OnCollisionEnter", new Vector3(0, 0, -12), Vector3.back, car.GetComponent<BoxCollider>(), corner);
		Assert.Equal(2, crash.playCount);
		Assert.InRange(glancing, 0.5f, 0.7f);
		Assert.InRange(crash.volume, glancing + 0.2f, 1);
	}

	[Fact]
	public void AScrapeRaisesTheScratchSoundAndThrowsSparksAtMostOnceASparksTime()
	{
		IRDSCarControllerAI car = Parked();
		IRDSSoundController sound = car.GetComponent<IRDSSoundController>();
		// The scratch sound loops from the start at zero volume. A scrape raises its volume rather
		// than starting it.
		Assert.True(sound.scratchSound.isPlaying && sound.scratchSound.loop);
		Assert.Equal(0, sound.scratchSound.volume);
		// The relative velocity is zero, so only the car's own forward speed of 10 drives this
		// scrape. Two stay messages in the same frame leave scratchVolume at 0.22 and create only
		// one "Sparks(Clone)", which Single would reject if a second had been spawned.
		car.GetComponent<Rigidbody>().velocity = car.transform.forward * 10;
		Hit(car, "OnCollisionStay", Vector3.zero, -car.transform.right, car.GetComponent<BoxCollider>(), new Vector3(0.9f, 0, 0));
		Hit(car, "OnCollisionStay", Vector3.zero, -car.transform.right, car.GetComponent<BoxCollider>(), new Vector3(0.9f, 0, 0));
		Assert.Equal(0.22f, sound.scratchVolume, 4);
		ParticleEmitter sparks = Object.FindObjectsOfType(typeof(ParticleEmitter)).Cast<ParticleEmitter>().Single(e => e.name == "Sparks(Clone)");
		Assert.True(sparks.emit);
		// The spark size expected here is 100/5000 = 0.02, and the emitter must sit at the contact
		// point.
		Assert.Equal(100f / 5000, sparks.maxSize, 4);
		Assert.InRange((sparks.transform.position - car.transform.TransformPoint(new Vector3(0.9f, 0, 0))).magnitude, 0, 0.001f);
		// One frame later the audible volume is 0.12 while scratchVolume was 0.22. Five frames
		// further on, with no new stay messages, both are back at zero.
		Host.Step(1);
		Assert.Equal(0.12f, sound.scratchSound.volume, 3);
		Host.Step(5);
		Assert.Equal(0, sound.scratchVolume);
		Assert.Equal(0, sound.scratchSound.volume);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void SlowContactsDoNotScrapeHoweverMany(int contacts)
	{
		IRDSCarControllerAI car = Parked();
		// At 1.5 forward speed no scrape registers, whether the collision carries one contact or
		// three at the same point, so more contacts do not add up to a scrape.
		car.GetComponent<Rigidbody>().velocity = car.transform.forward * 1.5f;
		Hit(car, "OnCollisionStay", Vector3.zero, -car.transform.right, car.GetComponent<BoxCollider>(), Enumerable.Repeat(new Vector3(0.9f, 0, 0), contacts).ToArray());
		Assert.Equal(0, car.GetComponent<IRDSSoundController>().scratchVolume);
	}

	[Theory]
	[InlineData(true, 0)]
	[InlineData(false, 0)]
	[InlineData(true, 270)]
	public void RepairEasesEverythingHomeThenSwitchesItselfOff(bool partsList, float bumperTurn)
	{
		// The cases keep or empty optionalTransformList and turn the prefab's bumper to 0 or 270
		// degrees. With 270 the final angle check needs y to come back as 270 again.
		IRDSCarControllerAI car = Parked(s =>
		{
			s.carPrefab.transform.FindChild("Bumper").localEulerAngles = new Vector3(0, bumperTurn, 0);
			if (!partsList)
			{
				s.carPrefab.GetComponent<IRDSCarDamage>().optionalTransformList = new Transform[0];
			}
		});
		IRDSCarDamage damage = car.GetComponent<IRDSCarDamage>();
		// The car is moved 5 forward before the hits. The last check only allows 0.05 of drift
		// from that spot, so repair must leave the car's own position alone.
		car.transform.position += car.transform.forward * 5;
		Vector3 carPosition = car.transform.position;
		Vector3[] body = BodyVertices(car);
		Vector3[] bumperMesh = BumperColliderVertices(car);
		Transform bumper = car.transform.FindChild("Bumper");
		MeshCollider bumperCollider = bumper.GetComponent<MeshCollider>();
		Mesh asset = bumperCollider.sharedMesh;
		Vector3 bumperPosition = bumper.localPosition;
		Hit(car, "OnCollisionEnter", new Vector3(0, 0, -10), Vector3.back, car.GetComponent<BoxCollider>(), corner);
		// The collider's sharedMesh is read after each hit, so the test holds every dented mesh
		// the damage code swaps in.
		Mesh firstDent = bumperCollider.sharedMesh;
		Hit(car, "OnCollisionEnter", new Vector3(0, 0, -10), Vector3.back, car.GetComponent<BoxCollider>(), new Vector3(0, 0, 2.1f));
		Mesh secondDent = bumperCollider.sharedMesh;
		Assert.NotEqual(bumperPosition, bumper.localPosition);
		damage.repair = true;
		Host.Step(1);
		// After one repair frame, repair is still on, the original asset still exists, and both
		// dented meshes read false. A destroyed UnityEngine.Object converts to false, so the
		// dented copies have been destroyed.
		Assert.True(damage.repair);
		Assert.True(asset && !firstDent && !secondDent);
		Host.Step(300);
		Assert.False(damage.repair);
		// Within 300 frames repair turns itself off. The vertex arrays are compared element by
		// element with exact component equality, so the meshes must be restored exactly, not just
		// closely.
		Assert.Equal(body, BodyVertices(car));
		Assert.Equal(bumperMesh, BumperColliderVertices(car));
		Assert.Equal(bumperPosition, bumper.localPosition);
		Assert.Equal(bumperTurn, bumper.localEulerAngles.y, 3);
		Assert.InRange((car.transform.position - carPosition).magnitude, 0, 0.05f);
	}
}
