// Stand-in for the Unity engine: one texture drawn by GUI.DrawTexture, as recorded.
namespace UnityEngine
{
	public struct GUIDrawing
	{
		public Rect rect;
		public Texture texture;
		public Matrix4x4 matrix;

		/// <summary>The rotation about z, in degrees, that the matrix applies.</summary>
		public float angle
		{
			get { return Mathf.Atan2(matrix.m10, matrix.m00) * Mathf.Rad2Deg; }
		}
	}
}
