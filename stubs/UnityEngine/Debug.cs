// Stand-in for the Unity engine: debug lines (not rendered) and the log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
}
