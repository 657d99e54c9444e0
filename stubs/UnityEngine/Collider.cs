// Stand-in for the Unity engine: the base of colliders; only box colliders are hit by rays.
namespace UnityEngine
{
	public class Collider : Component
	{
		PhysicMaterial surface;

		/// <summary>
		/// The surface; a collider without one answers a default one (dynamicFriction 0.6).
		/// </summary>
		public PhysicMaterial material
		{
			get
			{
				if (surface == null)
				{
					surface = new PhysicMaterial("Default (Instance)");
				}
				return surface;
			}
			set { surface = value; }
		}

		/// <summary>
		/// The nearest rigidbody up the hierarchy.
		/// </summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body)
					{
						return body;
					}
				}
				return null;
			}
		}

		internal virtual bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			return false;
		}
	}
}
