// Stand-in for Unity's joints: they hold their data, and plainly keep a body fixed to the world or to its connected body until they break.
namespace UnityEngine
{
	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = Mathf.Infinity;
		public float breakTorque = Mathf.Infinity;

		bool broken;
		Rigidbody heldTo;
		Vector3 heldOffset;
		Quaternion heldRotation = Quaternion.identity;

		internal bool Holding { get { return !broken && !destroyed && !destroyPending; } }

		/// <summary>
		/// Called in the body's step once its velocities have taken this step's forces. The force the joint would need to
		/// undo them (mass times the change of velocity over the step) breaks it when above breakForce (or breakTorque);
		/// otherwise the body takes the velocities of its connected body (none: it stays still) and keeps its pose to it.
		/// Returns false when the joint broke.
		/// </summary>
		internal bool Hold(Rigidbody body, float dt)
		{
			Rigidbody other = connectedBody != null && connectedBody != body ? connectedBody : null;
			Vector3 v = other != null ? other.velocity : Vector3.zero;
			Vector3 w = other != null ? other.angularVelocity : Vector3.zero;
			float mass = Mathf.Max(body.mass, 1e-7f);
			if (mass * (body.velocity - v).magnitude > breakForce * dt || mass * (body.angularVelocity - w).magnitude > breakTorque * dt)
			{
				broken = true;
				gameObject.SendMessage("OnJointBreak", breakForce, SendMessageOptions.DontRequireReceiver);
				Object.Destroy(this);
				return false;
			}
			body.Carry(v, w);
			if (other == null) { heldTo = null; return true; }
			Transform own = body.transform, to = other.transform;
			if (heldTo != other)
			{
				heldTo = other;
				heldOffset = Quaternion.Inverse(to.rotation) * (own.position - to.position);
				heldRotation = Quaternion.Inverse(to.rotation) * own.rotation;
			}
			own.position = to.position + to.rotation * heldOffset;
			own.rotation = to.rotation * heldRotation;
			return true;
		}
	}

	public class FixedJoint : Joint { }

	/// <summary>Held like a fixed joint.</summary>
	public class SpringJoint : Joint
	{
	}
}
