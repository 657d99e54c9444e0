// Stand-in for the Unity engine: plays the editor's and player's part. It keeps the scene, plays
// it frame by frame (Start, FixedUpdate, physics, Update, LateUpdate, OnGUI) and registers prefab
// assets.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Empties the scene and the assets and goes back to edit mode, as a new editor scene.
		/// </summary>
		public static void NewScene()
		{
			foreach (GameObject go in objects.ToArray())
			{
				Object.Destroy(go);
			}
			Resources.assets.Clear();
			Application.isPlaying = false;
			Time.time = 0;
			Time.timeScale = 1;
			Time.deltaTime = Time.fixedDeltaTime;
			Screen.SetResolution(1500, 1000, false);
			Input.Reset();
			GUI.Reset();
			Gizmos.Reset();
		}

		/// <summary>
		/// Registers a prefab under a Resources path; it leaves the scene and gets no messages.
		/// </summary>
		public static void RegisterResource(string path, GameObject asset)
		{
			Resources.assets[path] = asset;
			foreach (Transform t in asset.GetComponentsInChildren<Transform>())
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
			}
		}

		/// <summary>
		/// Enters play mode: Awake on every active scene object.
		/// </summary>
		public static void Play()
		{
			Application.isPlaying = true;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Awaken(go);
				}
			}
		}

		/// <summary>
		/// Plays frames: Start where due, FixedUpdate and the physics step, Update, LateUpdate, OnGUI.
		/// </summary>
		public static void Step(int frames)
		{
			for (int frame = 0; frame < frames; frame++)
			{
				Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
				Time.time += Time.deltaTime;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (!b.started && b.enabled && !b.destroyed)
					{
						b.started = true;
						Call(b, "Start", null);
					}
				}
				if (Time.timeScale != 0)
				{
					Broadcast("FixedUpdate");
					Physics.Simulate(Time.deltaTime);
				}
				Broadcast("Update");
				Broadcast("LateUpdate");
				Broadcast("OnGUI");
				Input.EndFrame();
			}
		}

		/// <summary>
		/// Destroys every object but those given to DontDestroyOnLoad, as a level load does.
		/// </summary>
		public static void UnloadScene()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go && go.transform.parent == null && !go.keepOnLoad)
				{
					Object.Destroy(go);
				}
			}
		}

		/// <summary>
		/// The editor's gizmo pass: OnDrawGizmos on every script in the scene.
		/// </summary>
		public static void DrawGizmos()
		{
			foreach (MonoBehaviour b in Each(typeof(MonoBehaviour)))
			{
				Call(b, "OnDrawGizmos", null);
			}
		}

		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Awaken(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Awaken(child.gameObject);
			}
		}

		internal static void Awaken(Component component)
		{
			MonoBehaviour b = component as MonoBehaviour;
			if (b != null && !b.awoken && !b.destroyed)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
		}

		internal static IEnumerable<Component> Each(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						if (!c.destroyed && type.IsInstanceOfType(c))
						{
							yield return c;
						}
					}
				}
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in Each(typeof(MonoBehaviour)))
			{
				MonoBehaviour b = (MonoBehaviour)c;
				if (b.awoken)
				{
					list.Add(b);
				}
			}
			return list;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					Call(b, message, null);
				}
			}
		}

		/// <summary>
		/// Calls a script's method by name, with the value when it takes one, else without.
		/// </summary>
		internal static void Call(Component target, string name, object value)
		{
			MethodInfo method = Find(target.GetType(), name, value);
			if (method == null)
			{
				return;
			}
			object[] arguments = method.GetParameters().Length == 1 ? new object[] { value } : null;
			try
			{
				method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static MethodInfo Find(Type type, string name, object value)
		{
			string key = type.FullName + "." + name + (value == null ? "" : ":" + value.GetType().FullName);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] parameters = m.GetParameters();
					if (m.Name != name || parameters.Length > 1)
					{
						continue;
					}
					if (parameters.Length == 1 && (value == null || !parameters[0].ParameterType.IsInstanceOfType(value)))
					{
						continue;
					}
					if (found == null || parameters.Length == 1)
					{
						found = m;
					}
				}
			}
			methods[key] = found;
			return found;
		}
	}
}
