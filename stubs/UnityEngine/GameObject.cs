// Stand-in for the Unity engine: a scene object holding a transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = (Transform)Attach(typeof(Transform));
			Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value && Application.isPlaying && !isAsset)
			{
				Host.Awaken(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds a component; in play mode its Awake runs at once.
		/// </summary>
		public Component AddComponent(Type type)
		{
			Component component = Attach(type);
			if (Application.isPlaying && !isAsset && activeInHierarchy)
			{
				Host.Awaken(component);
			}
			return component;
		}

		internal Component Attach(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			Serializer.Fill(component, 0);
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return transform.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return transform.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return transform.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// Calls the method on every script of this object, with or without the parameter.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					Host.Call(c, methodName, value);
				}
			}
		}
	}
}
