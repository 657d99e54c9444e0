// Stand-in for the Unity engine: the serializer's part (filling new scripts' fields, copying objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		static bool IsEngine(Type type)
		{
			return type.Assembly == typeof(Object).Assembly;
		}

		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>
		/// The fields that Unity saves: every field of engine types, and the public or
		/// [SerializeField] fields of the project's types.
		/// </summary>
		static IEnumerable<FieldInfo> Fields(Type type, bool projectOnly)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngine(t);
				if (engine && projectOnly)
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						yield return f;
					}
				}
			}
		}

		/// <summary>
		/// Null arrays, lists, strings and serializable objects become empty ones, as on a new
		/// component.
		/// </summary>
		internal static void Fill(object target, int depth)
		{
			if (depth > 7)
			{
				return;
			}
			foreach (FieldInfo f in Fields(target.GetType(), true))
			{
				Type type = f.FieldType;
				if (f.GetValue(target) != null)
				{
					continue;
				}
				if (type == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if (type.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(target, Activator.CreateInstance(type));
				}
				else if (IsSerializableClass(type))
				{
					object value = Activator.CreateInstance(type, true);
					Fill(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		/// <summary>
		/// Copies the object's hierarchy; references into it point at the copies.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			// Only game objects and components are accepted: any other object, such as a material,
			// fails this cast, whereas Unity's Instantiate copies such an object on its own.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			if (Application.isPlaying)
			{
				Host.Awaken(copy);
			}
			return (Object)map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					map[c] = copy.Attach(c.GetType());
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CopyHierarchy(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType(), false))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (value is Array)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (IsSerializableClass(type))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// A field holding a dictionary, or an object of a class without [Serializable], is
			// shared by reference with the clone here, whereas Unity does not serialize such a
			// field and the clone keeps its own initial value.
			return value;
		}
	}
}
