// Stand-in for the Unity engine: whether the scene is playing (false while it is being built).
namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying
		{
			get;
			internal set;
		}
	}
}
