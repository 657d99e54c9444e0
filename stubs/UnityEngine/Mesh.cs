// Stand-in for the Unity engine: a triangle mesh (vertices, triangles, colours, bounds).
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];
		int[] meshTriangles = new int[0];

		public Bounds bounds;
		public Color[] colors = new Color[0];

		public Mesh()
		{
		}

		/// <summary>A copy of the vertices; setting stores a copy.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		/// <summary>A copy of the triangle indices; setting stores a copy.</summary>
		public int[] triangles
		{
			get { return (int[])meshTriangles.Clone(); }
			set { meshTriangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		/// <summary>Empties the mesh.</summary>
		public void Clear()
		{
			meshVertices = new Vector3[0];
			meshTriangles = new int[0];
			colors = new Color[0];
		}

		/// <summary>Sets bounds to the box around the vertices (a zero box when there are none).</summary>
		public void RecalculateBounds()
		{
			if (meshVertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(meshVertices[0], Vector3.zero);
			foreach (Vector3 v in meshVertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}
	}
}
