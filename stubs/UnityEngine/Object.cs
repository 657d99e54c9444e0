// Stand-in for the Unity engine: the base of every engine object (identity, null on destroy, instantiate, find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of engine objects. Once destroyed it compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return id;
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = a;
			bool bAlive = b;
			if (!aAlive || !bAlive)
			{
				return aAlive == bAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Copies a game object (or the object of a component) with its children, as Unity does.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Serializer.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Serializer.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					c.destroyed = true;
				}
				if (go.transform.parent)
				{
					go.transform.parent.children.Remove(go.transform);
				}
				Host.objects.Remove(go);
			}
			else if (component != null)
			{
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Host.Each(type))
			{
				return c;
			}
			return null;
		}

		/// <summary>
		/// Returns an array of the asked type, so that "as T[]" works.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>(Host.Each(type));
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = found[i];
			}
			return result;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}
}
