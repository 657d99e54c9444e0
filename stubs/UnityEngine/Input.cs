// Stand-in for the Unity engine: keyboard, buttons and axes, as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>();
		static HashSet<string> previousButtons = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				keys.Add(key);
			}
			else
			{
				keys.Remove(key);
			}
		}

		public static void SetButton(string name, bool down)
		{
			if (down)
			{
				buttons.Add(name);
			}
			else
			{
				buttons.Remove(name);
			}
		}

		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		/// <summary>True only in the frame where the key went down.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !previousKeys.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}

		/// <summary>True only in the frame where the button went down.</summary>
		public static bool GetButtonDown(string buttonName)
		{
			return buttons.Contains(buttonName) && !previousButtons.Contains(buttonName);
		}

		/// <summary>Remembers the current keys and buttons as the previous frame's.</summary>
		internal static void EndFrame()
		{
			previousKeys = new HashSet<KeyCode>(keys);
			previousButtons = new HashSet<string>(buttons);
		}

		internal static void Reset()
		{
			keys.Clear();
			previousKeys.Clear();
			buttons.Clear();
			previousButtons.Clear();
			axes.Clear();
		}
	}
}
