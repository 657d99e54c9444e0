// Stand-in for the Unity engine: the global pseudo-random number generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int s_Seed = Environment.TickCount;
		private static System.Random s_Random = new System.Random(s_Seed);

		/// <summary>The last seed set; setting it reseeds the generator.</summary>
		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Random = new System.Random(value);
			}
		}

		/// <summary>Integer in [min, max); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_Random.Next(min, max);
		}

		/// <summary>Float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			float t = value;
			return t >= 1f ? max : min + (max - min) * t;
		}

		/// <summary>Float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return s_Random.Next(0, 16777217) / 16777216f; }
		}

		/// <summary>Uniformly distributed point on the unit sphere.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Random.NextDouble() * 2.0 - 1.0;
				double phi = s_Random.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(r * Math.Cos(phi)), (float)(r * Math.Sin(phi)), (float)z);
			}
		}
	}
}
