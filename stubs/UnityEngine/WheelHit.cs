// Stand-in for the Unity engine: where a wheel touches the ground and how hard.
namespace UnityEngine
{
	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float force;
		public Collider collider;
	}
}
