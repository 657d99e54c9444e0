// Stand-in for the Unity engine: the base of the project's scripts; the host calls their messages.
using System;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
	}
}
