// Stand-in for the Unity engine: a mesh collider (keeps its mesh; rays do not hit it).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}
}
