// Stand-in for the Unity engine: the screen size.
namespace UnityEngine
{
	public static class Screen
	{
		static int screenWidth = 1500;
		static int screenHeight = 1000;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}

		/// <summary>
		/// Applies at once and ignores fullscreen; Unity switches at frame end.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
		}
	}
}
