// Stand-in for the Unity engine: a text shown on the screen.
using System;

namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
		public TextAnchor anchor;
		public Font font;
		public FontStyle fontStyle;
		Material assignedMaterial;
		[NonSerialized] Material defaultMaterial;

		/// <summary>The assigned material, else a text material of this GUIText's own.</summary>
		public Material material
		{
			get
			{
				if (assignedMaterial != null)
				{
					return assignedMaterial;
				}
				if (defaultMaterial == null)
				{
					defaultMaterial = new Material(Shader.Find("GUI/Text Shader"));
				}
				return defaultMaterial;
			}
			set { assignedMaterial = value; }
		}
	}
}
