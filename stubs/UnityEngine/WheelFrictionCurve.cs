// Stand-in for the Unity engine: a wheel collider's friction settings (kept, not applied).
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float stiffness;
	}
}
