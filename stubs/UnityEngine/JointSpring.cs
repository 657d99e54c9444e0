// Stand-in for the Unity engine: a suspension spring's settings.
namespace UnityEngine
{
	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}
}
