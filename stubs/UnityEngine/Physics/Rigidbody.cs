// Stand-in for Unity's Rigidbody: plain motion by velocity, forces and gravity each fixed step; no real solver.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		/// <summary>Steps a body must stay below its sleep speeds before it falls asleep.</summary>
		const int StepsBeforeSleep = 10;

		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;
		public float maxAngularVelocity = 7f;
		/// <summary>
		/// Stays at the local origin unless a script sets it, so worldCenterOfMass is just the
		/// transform's position; Unity instead works the centre of mass out from the attached
		/// colliders until a script sets it.
		/// </summary>
		public Vector3 centerOfMass;

		bool kinematic;
		Vector3 linearVelocity, spin;
		Vector3 pendingAcceleration, pendingAngularAcceleration;
		bool sleeping;
		int stillSteps;

		public Rigidbody() { Physics.Register(this); }

		public bool isKinematic { get { return kinematic; } set { if (kinematic != value) { kinematic = value; WakeUp(); } } }
		public Vector3 velocity { get { return linearVelocity; } set { linearVelocity = value; WakeUp(); } }
		public Vector3 angularVelocity { get { return spin; } set { spin = value; WakeUp(); } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; WakeUp(); } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; WakeUp(); } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { sleeping = false; stillSteps = 0; }
		public void Sleep() { sleeping = true; linearVelocity = spin = Vector3.zero; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (kinematic) return;
			WakeUp();
			switch (mode)
			{
				case ForceMode.Force: pendingAcceleration += force / Mass; break;
				case ForceMode.Acceleration: pendingAcceleration += force; break;
				case ForceMode.Impulse: linearVelocity += force / Mass; break;
				case ForceMode.VelocityChange: linearVelocity += force; break;
			}
		}

		/// <summary>Turning is plain: the body's inertia is taken as its mass about every axis.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (kinematic) return;
			WakeUp();
			switch (mode)
			{
				case ForceMode.Force: pendingAngularAcceleration += torque / Mass; break;
				case ForceMode.Acceleration: pendingAngularAcceleration += torque; break;
				case ForceMode.Impulse: spin += torque / Mass; break;
				case ForceMode.VelocityChange: spin += torque; break;
			}
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		float Mass { get { return Mathf.Max(mass, 1e-7f); } }

		/// <summary>One fixed step: forces, gravity and drag change the velocities, a joint may hold the body, then it moves.</summary>
		internal void Step(float dt)
		{
			Vector3 acceleration = pendingAcceleration, angularAcceleration = pendingAngularAcceleration;
			pendingAcceleration = pendingAngularAcceleration = Vector3.zero;
			if (kinematic || gameObject == null || !gameObject.activeInHierarchy) return;

			Joint joint = HoldingJoint();
			if (joint == null && sleeping) return;
			Transform t = transform;
			Vector3 startPosition = t.position;
			Quaternion startRotation = t.rotation;
			Move(joint, acceleration, angularAcceleration, dt);
			if (!destroyed && (t.position != startPosition || t.rotation != startRotation)) Physics.Moved(this);
		}

		void Move(Joint joint, Vector3 acceleration, Vector3 angularAcceleration, float dt)
		{
			if (useGravity) acceleration += Physics.gravity;
			linearVelocity += acceleration * dt;
			spin += angularAcceleration * dt;
			if (joint != null && joint.Hold(this, dt)) return;
			if (joint != null && (destroyed || kinematic)) return;

			if (drag > 0f) linearVelocity *= Mathf.Clamp01(1f - drag * dt);
			if (angularDrag > 0f) spin *= Mathf.Clamp01(1f - angularDrag * dt);
			if (spin.magnitude > maxAngularVelocity) spin = spin.normalized * maxAngularVelocity;
			if (spin.sqrMagnitude > 0f)
				transform.rotation = Quaternion.AngleAxis(spin.magnitude * dt * Mathf.Rad2Deg, spin.normalized) * transform.rotation;

			Physics.MoveBody(this, linearVelocity * dt);
			if (destroyed || kinematic) return;

			if (linearVelocity.magnitude < sleepVelocity && spin.magnitude < sleepAngularVelocity) stillSteps++;
			else stillSteps = 0;
			if (stillSteps >= StepsBeforeSleep) Sleep();
		}

		/// <summary>Takes away the part of the velocity that runs into a surface with this normal.</summary>
		internal void StopAgainst(Vector3 normal)
		{
			float into = Vector3.Dot(linearVelocity, normal);
			if (into < 0f) linearVelocity -= normal * into;
		}

		/// <summary>Sets the velocities without waking the body (a joint carrying it).</summary>
		internal void Carry(Vector3 velocity, Vector3 angularVelocity) { linearVelocity = velocity; spin = angularVelocity; }

		Joint HoldingJoint()
		{
			foreach (Joint j in GetComponents<Joint>())
				if (j.Holding) return j;
			return null;
		}
	}
}
