// Stand-in for the Unity engine: a rigid body moved by forces, torques and gravity each fixed step.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;
		public float maxAngularVelocity = 7;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useConeFriction;
		Vector3 tensor;
		[NonSerialized] Vector3 force;
		[NonSerialized] Vector3 torque;

		/// <summary>
		/// Inertia about the body's own axes; until set, that of a one-metre cube of its mass.
		/// </summary>
		public Vector3 inertiaTensor
		{
			get { return tensor == Vector3.zero ? Vector3.one * (mass / 6) : tensor; }
			set { tensor = value; }
		}

		public Vector3 worldCenterOfMass
		{
			get { return transform.position + transform.rotation * centerOfMass; }
		}

		public void AddForce(Vector3 value)
		{
			force += value;
		}

		public void AddForceAtPosition(Vector3 value, Vector3 position)
		{
			force += value;
			torque += Vector3.Cross(position - worldCenterOfMass, value);
		}

		public void AddTorque(Vector3 value)
		{
			torque += value;
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		/// <summary>
		/// One semi-implicit Euler step about the centre of mass.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += (force / mass + Physics.gravity) * dt;
				Quaternion rotation = transform.rotation;
				Quaternion inverse = Quaternion.Inverse(rotation);
				Vector3 localTorque = inverse * torque;
				Vector3 localSpin = inverse * angularVelocity;
				Vector3 inertia = inertiaTensor;
				localSpin += new Vector3(localTorque.x / inertia.x, localTorque.y / inertia.y, localTorque.z / inertia.z) * dt;
				angularVelocity = rotation * localSpin * Mathf.Clamp01(1 - angularDrag * dt);
				if (angularVelocity.magnitude > maxAngularVelocity)
				{
					angularVelocity = angularVelocity.normalized * maxAngularVelocity;
				}
				Vector3 center = worldCenterOfMass + velocity * dt;
				float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (angle > 0)
				{
					rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * rotation;
				}
				transform.rotation = rotation;
				transform.position = center - rotation * centerOfMass;
			}
			force = Vector3.zero;
			torque = Vector3.zero;
		}
	}
}
