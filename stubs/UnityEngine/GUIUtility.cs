// Stand-in for the Unity engine: GUI helpers.
namespace UnityEngine
{
	public static class GUIUtility
	{
		/// <summary>Makes GUI.matrix rotate what follows by the angle (degrees) around the pivot.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Vector3 p = new Vector3(pivot.x, pivot.y, 0f);
			Matrix4x4 toPivot = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one);
			Matrix4x4 rotate = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one);
			Matrix4x4 fromPivot = Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one);
			GUI.matrix = toPivot * rotate * fromPivot * GUI.matrix;
		}
	}
}
