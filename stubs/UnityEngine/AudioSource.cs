// Stand-in for the Unity engine: a sound source that counts its plays.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		[NonSerialized] public bool isPlaying;
		/// <summary>How many times Play was called.</summary>
		[NonSerialized] public int playCount;

		public void Play()
		{
			isPlaying = true;
			playCount++;
		}
	}
}
