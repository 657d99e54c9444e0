// Stand-in for the Unity engine: a legacy particle emitter, keeping what it emitted.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public float maxSize;
		public float maxEnergy;
		public Vector3 rndVelocity;
		public bool emit;
		[NonSerialized] List<Particle> emitted = new List<Particle>();

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Particle p;
			p.position = pos;
			p.velocity = velocity;
			p.size = size;
			p.energy = energy;
			p.color = color;
			emitted.Add(p);
		}

		/// <summary>How many particles were emitted so far.</summary>
		public int particleCount
		{
			get { return emitted.Count; }
		}

		/// <summary>The particles emitted so far, in order.</summary>
		public Particle[] particles
		{
			get { return emitted.ToArray(); }
		}
	}
}
