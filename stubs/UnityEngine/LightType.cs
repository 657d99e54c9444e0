// Stand-in for the Unity engine: the kinds of light.
namespace UnityEngine
{
	public enum LightType
	{
		Spot,
		Directional,
		Point
	}
}
