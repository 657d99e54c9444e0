// Stand-in for the Unity engine: a light.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float range = 10f;
		public Color color = Color.white;
		public float intensity = 1f;
	}
}
