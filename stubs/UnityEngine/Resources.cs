// Stand-in for the Unity engine: loading the assets registered under Resources paths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The asset registered under exactly that path, or null.</summary>
		public static Object Load(string path)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset : null;
		}

		/// <summary>Every asset of the type anywhere under the folder, in registration order;
		/// the array is of the asked type, so that "as T[]" works.</summary>
		public static Object[] LoadAll(string path, Type type)
		{
			string folder = path.TrimEnd('/') + "/";
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> pair in assets)
			{
				if ((path.Length == 0 || pair.Key.StartsWith(folder, StringComparison.Ordinal)) && type.IsInstanceOfType(pair.Value))
				{
					found.Add(pair.Value);
				}
			}
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}
	}
}
