// Stand-in for the Unity engine: the base of textures.
namespace UnityEngine
{
	public class Texture : Object
	{
		int textureWidth;
		int textureHeight;

		public virtual int width
		{
			get { return textureWidth; }
			set { textureWidth = value; }
		}

		public virtual int height
		{
			get { return textureHeight; }
			set { textureHeight = value; }
		}
	}
}
