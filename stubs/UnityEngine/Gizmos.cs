// Stand-in for the Unity engine: editor gizmos, recorded instead of drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;

		/// <summary>The wire spheres drawn, in order.</summary>
		public static List<GizmoSphere> wireSpheres = new List<GizmoSphere>();

		public static void DrawWireSphere(Vector3 center, float radius)
		{
			GizmoSphere sphere;
			sphere.center = center;
			sphere.radius = radius;
			sphere.color = color;
			wireSpheres.Add(sphere);
		}

		internal static void Reset()
		{
			wireSpheres.Clear();
			color = Color.white;
		}
	}
}
