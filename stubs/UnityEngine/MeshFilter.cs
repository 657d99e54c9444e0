// Stand-in for the Unity engine: the component holding an object's mesh.
using System;

namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool ownCopy;

		/// <summary>This filter's own mesh: on first use a copy of the shared one replaces it.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownCopy && sharedMesh != null)
				{
					ownCopy = true;
					Mesh copy = new Mesh();
					copy.vertices = sharedMesh.vertices;
					copy.triangles = sharedMesh.triangles;
					copy.bounds = sharedMesh.bounds;
					copy.name = sharedMesh.name + " Instance";
					sharedMesh = copy;
				}
				return sharedMesh;
			}
		}
	}
}
