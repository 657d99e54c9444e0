// Stand-in for the Unity engine: a box collider, the ground that wheel rays find.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Slab test in the box's own space; a ray starting inside hits at distance 0.
		/// </summary>
		internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(origin);
			Vector3 d = toLocal.MultiplyVector(direction);
			Vector3 min = center - size * 0.5f;
			Vector3 max = center + size * 0.5f;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			Vector3 nearNormal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Math.Abs(da) < 1e-9f)
				{
					if (oa < lo || oa > hi)
					{
						distance = 0;
						normal = Vector3.zero;
						return false;
					}
					continue;
				}
				float t1 = (lo - oa) / da;
				float t2 = (hi - oa) / da;
				float sign = -1;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
					sign = 1;
				}
				if (t1 > near)
				{
					near = t1;
					nearNormal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
				}
				far = Math.Min(far, t2);
			}
			distance = Math.Max(near, 0);
			// A ray that starts inside the box counts as a hit, with the reversed ray direction as
			// its normal, whereas Unity's raycasts do not detect a collider that the ray starts
			// inside.
			normal = near >= 0 ? (transform.rotation * nearNormal).normalized : -direction.normalized;
			return near <= far && far >= 0 && distance <= maxDistance;
		}
	}
}
