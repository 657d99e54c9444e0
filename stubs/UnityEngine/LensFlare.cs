// Stand-in for the Unity engine: a lens flare.
namespace UnityEngine
{
	public class LensFlare : Behaviour
	{
	}
}
