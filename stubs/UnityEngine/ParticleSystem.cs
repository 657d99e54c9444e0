// Stand-in for the Unity engine: a particle system.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public bool enableEmission = true;
	}
}
