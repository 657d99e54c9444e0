// Stand-in for the Unity engine: gravity and the physics step (wheel suspensions, then bodies).
namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Simulate(float dt)
		{
			foreach (WheelCollider wheel in Host.Each(typeof(WheelCollider)))
			{
				wheel.Push();
			}
			foreach (Rigidbody body in Host.Each(typeof(Rigidbody)))
			{
				body.Integrate(dt);
			}
		}
	}
}
