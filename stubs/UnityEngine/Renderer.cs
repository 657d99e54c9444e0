// Stand-in for the Unity engine: the component that draws an object with its materials.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		[NonSerialized] bool ownCopies;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return shared; }
			set { shared = value ?? new Material[0]; }
		}

		/// <summary>This renderer's own first material (copies the shared ones on first use).</summary>
		public Material material
		{
			get
			{
				Material[] own = materials;
				return own.Length > 0 ? own[0] : null;
			}
		}

		/// <summary>This renderer's own materials: on first use the shared ones are replaced by copies.</summary>
		public Material[] materials
		{
			get
			{
				if (!ownCopies)
				{
					ownCopies = true;
					Material[] copies = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++)
					{
						if (shared[i] != null)
						{
							copies[i] = new Material(shared[i]);
							copies[i].name = shared[i].name + " (Instance)";
						}
					}
					shared = copies;
				}
				return shared;
			}
		}

		/// <summary>World axis-aligned box around the mesh of this object's MeshFilter.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 lo = mesh.bounds.min;
				Vector3 hi = mesh.bounds.max;
				Bounds result = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z);
					result.Encapsulate(m.MultiplyPoint3x4(corner));
				}
				return result;
			}
		}
	}
}
