// Stand-in for the Unity engine: one wire sphere drawn by Gizmos.DrawWireSphere, as recorded.
namespace UnityEngine
{
	public struct GizmoSphere
	{
		public Vector3 center;
		public float radius;
		public Color color;
	}
}
