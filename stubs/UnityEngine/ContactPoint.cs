// Stand-in for the Unity engine: one contact of a collision, plain data the host hands on.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}
}
