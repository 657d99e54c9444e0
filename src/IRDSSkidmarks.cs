using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The scene's skid marks and tyre particles. The marks are drawn by the object's MeshFilter;
/// its children hold the ParticleEmitters named "Smoke", "Grass", "Powder" and "Sparks".
/// </summary>
public class IRDSSkidmarks : MonoBehaviour
{
	public const int maxMarks = 1024;
	/// <summary>
	/// Particles emitted along each segment from the last position to the new one.
	/// </summary>
	private const int particlesPerSegment = 4;
	/// <summary>
	/// Ring of marks; markIndex is where the next one is stored.
	/// </summary>
	public MarkSection[] skidmarks = Enumerable.Range(0, maxMarks).Select(i => new MarkSection()).ToArray();
	public int markIndex;
	private ParticleEmitter smokeEmitter;
	private ParticleEmitter grassEmitter;
	private ParticleEmitter powderEmitter;
	private Mesh marksMesh;
	private bool marksAdded;

	/// <summary>
	/// One mark; lastIndex is the mark it continues, -1 when it starts a new strip.
	/// </summary>
	public class MarkSection
	{
		public Vector3 pos;
		public Vector3 normal;
		public float intensity;
		public float width;
		public int lastIndex = -1;
	}

	void Awake()
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>())
		{
			if (emitter.name == "Smoke")
			{
				smokeEmitter = emitter;
			}
			else if (emitter.name == "Grass")
			{
				grassEmitter = emitter;
			}
			else if (emitter.name == "Powder")
			{
				powderEmitter = emitter;
			}
		}
		marksMesh = new Mesh();
		GetComponent<MeshFilter>().sharedMesh = marksMesh;
	}

	/// <summary>
	/// Rebuilds the marks' mesh when marks were added this frame: two triangles from each mark's
	/// earlier mark to it, as wide as each mark, with its intensity as the vertices' alpha.
	/// </summary>
	void LateUpdate()
	{
		if (!marksAdded)
		{
			return;
		}
		marksAdded = false;
		List<Vector3> vertices = new List<Vector3>();
		List<Color> colors = new List<Color>();
		List<int> triangles = new List<int>();
		foreach (MarkSection mark in skidmarks)
		{
			if (mark.lastIndex < 0)
			{
				continue;
			}
			MarkSection last = skidmarks[mark.lastIndex];
			Vector3 across = Vector3.Cross(mark.pos - last.pos, mark.normal).normalized;
			int first = vertices.Count;
			vertices.AddRange(new[] { last.pos - across * last.width / 2, last.pos + across * last.width / 2, mark.pos - across * mark.width / 2, mark.pos + across * mark.width / 2 });
			colors.AddRange(new[] { new Color(1, 1, 1, last.intensity), new Color(1, 1, 1, last.intensity), new Color(1, 1, 1, mark.intensity), new Color(1, 1, 1, mark.intensity) });
			triangles.AddRange(new[] { first, first + 1, first + 2, first + 1, first + 3, first + 2 });
		}
		marksMesh.Clear();
		marksMesh.vertices = vertices.ToArray();
		marksMesh.colors = colors.ToArray();
		marksMesh.triangles = triangles.ToArray();
		marksMesh.RecalculateBounds();
	}

	/// <summary>
	/// Stores a mark and returns its index, to be passed back as lastIndex; returns -1 and stores
	/// nothing when intensity is 0 or less.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex, float width)
	{
		if (intensity <= 0)
		{
			return -1;
		}
		int index = markIndex;
		MarkSection mark = skidmarks[index];
		mark.pos = pos;
		mark.normal = normal;
		mark.intensity = Mathf.Clamp01(intensity);
		mark.width = width;
		mark.lastIndex = lastIndex;
		markIndex = (markIndex + 1) % maxMarks;
		marksAdded = true;
		return index;
	}

	/// <summary>
	/// Emits tyre smoke sized by intensity and radius; returns pos, to be passed back as lastPos.
	/// </summary>
	public Vector3 addSmoke(Vector3 pos, Vector3 normal, float intensity, Vector3 velocity, IRDSWheel wheel, Vector3 lastPos, float lastTime, float radius, bool atModel)
	{
		return Emit(smokeEmitter, pos, intensity, velocity, lastPos, lastTime, intensity * radius);
	}

	/// <summary>
	/// Emits grass sized by intensity; returns pos, to be passed back as lastPos.
	/// </summary>
	public Vector3 addGrass(Vector3 pos, Vector3 normal, float intensity, Vector3 velocity, Transform wheel, Vector3 lastPos, float lastTime)
	{
		return Emit(grassEmitter, pos, intensity, velocity, lastPos, lastTime, intensity);
	}

	/// <summary>
	/// Emits sand powder sized by intensity; returns pos, to be passed back as lastPos.
	/// </summary>
	public Vector3 addPowder(Vector3 pos, Vector3 normal, float intensity, Vector3 velocity, Transform wheel, Vector3 lastPos, float lastTime)
	{
		return Emit(powderEmitter, pos, intensity, velocity, lastPos, lastTime, intensity);
	}

	/// <summary>
	/// Spreads particles from lastPos to pos, or emits one at pos when lastTime is -1 or lastPos is
	/// zero; nothing when intensity is 0 or less.
	/// </summary>
	private Vector3 Emit(ParticleEmitter emitter, Vector3 pos, float intensity, Vector3 velocity, Vector3 lastPos, float lastTime, float size)
	{
		if (intensity > 0)
		{
			if (lastTime == -1 || lastPos == Vector3.zero)
			{
				emitter.Emit(pos, velocity, size, emitter.maxEnergy, Color.white);
			}
			else
			{
				for (int i = 1; i <= particlesPerSegment; i++)
				{
					emitter.Emit(Vector3.Lerp(lastPos, pos, (float)i / particlesPerSegment), velocity, size, emitter.maxEnergy, Color.white);
				}
			}
		}
		return pos;
	}
}
