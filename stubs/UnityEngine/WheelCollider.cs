// Stand-in for the Unity engine: a wheel that casts a ray to the ground and holds its rigidbody up
// with a spring and damper, and a stiff stop past its suspension distance. It has no friction.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.1f;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;

		/// <summary>
		/// The ground under the wheel and the force that it gives the wheel.
		/// </summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			Rigidbody body = attachedRigidbody;
			Vector3 origin = transform.position;
			Vector3 down = -transform.up;
			float nearest = suspensionDistance + radius;
			foreach (Collider ground in Host.Each(typeof(Collider)))
			{
				float distance;
				Vector3 normal;
				if (ground.attachedRigidbody != body && ground.Raycast(origin, down, nearest, out distance, out normal))
				{
					nearest = distance;
					hit.point = origin + down * distance;
					hit.normal = normal;
					hit.collider = ground;
				}
			}
			if (hit.collider == null)
			{
				return false;
			}
			float compression = suspensionDistance + radius - nearest;
			float compressionSpeed = body ? -Vector3.Dot(body.GetPointVelocity(origin), transform.up) : 0;
			float force = suspensionSpring.spring * (compression - suspensionSpring.targetPosition * suspensionDistance) + suspensionSpring.damper * compressionSpeed;
			if (compression > suspensionDistance && body)
			{
				force += body.mass * (100 * (compression - suspensionDistance) + 3 * compressionSpeed);
			}
			hit.force = Mathf.Max(force, 0);
			return true;
		}

		internal void Push()
		{
			Rigidbody body = attachedRigidbody;
			WheelHit hit;
			if (body && !body.isKinematic && GetGroundHit(out hit))
			{
				body.AddForceAtPosition(hit.normal * hit.force, transform.position);
			}
		}
	}
}
