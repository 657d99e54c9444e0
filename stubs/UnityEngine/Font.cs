// Stand-in for the Unity engine: a font.
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material;
	}
}
