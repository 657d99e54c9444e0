// Stand-in for the Unity engine: immediate-mode GUI drawing, recorded instead of shown.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;

		/// <summary>What DrawTexture was asked to draw, in order.</summary>
		public static List<GUIDrawing> drawn = new List<GUIDrawing>();

		public static void DrawTexture(Rect position, Texture image)
		{
			GUIDrawing drawing;
			drawing.rect = position;
			drawing.texture = image;
			drawing.matrix = matrix;
			drawn.Add(drawing);
		}

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			drawn.Clear();
		}
	}
}
