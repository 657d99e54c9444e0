// Stand-in for the Unity engine: a collision, plain data the host hands to OnCollisionEnter/Stay.
namespace UnityEngine
{
	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Rigidbody rigidbody;
	}
}
