// Stand-in for the Unity engine: a legacy particle.
namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float size;
		public float energy;
		public Color color;
	}
}
