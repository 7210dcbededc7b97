// Stand-in for Unity's contact data: Collision and ContactPoint as collision messages carry them, and RaycastHit.
namespace UnityEngine
{
	/// <summary>What a collision message tells its receiver about the other side.</summary>
	public class Collision
	{
		readonly Collider otherCollider;
		readonly ContactPoint[] contactPoints;
		readonly Vector3 relVelocity;

		/// <summary>other: the collider hit; relativeVelocity: the other side's velocity less the receiver's.</summary>
		public Collision(Collider other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			otherCollider = other;
			relVelocity = relativeVelocity;
			contactPoints = contacts ?? new ContactPoint[0];
		}

		public Vector3 relativeVelocity { get { return relVelocity; } }
		public Rigidbody rigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
		/// <summary>The other side's Rigidbody object if it has one, else its collider's.</summary>
		public GameObject gameObject
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) return body.gameObject;
				return otherCollider != null ? otherCollider.gameObject : null;
			}
		}
		public ContactPoint[] contacts { get { return contactPoints; } }
	}

	public struct ContactPoint
	{
		Vector3 contactPoint, contactNormal;
		Collider own, other;

		/// <summary>normal points away from the other collider, towards this one.</summary>
		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			contactPoint = point; contactNormal = normal; own = thisCollider; other = otherCollider;
		}
		public Vector3 point { get { return contactPoint; } }
		public Vector3 normal { get { return contactNormal; } }
		public Collider otherCollider { get { return other; } }
	}

	public struct RaycastHit
	{
		Vector3 hitPoint, hitNormal;
		float hitDistance;
		Collider hitCollider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			hitPoint = point; hitNormal = normal; hitDistance = distance; hitCollider = collider;
		}
		public Vector3 point { get { return hitPoint; } set { hitPoint = value; } }
		public Vector3 normal { get { return hitNormal; } set { hitNormal = value; } }
		public float distance { get { return hitDistance; } set { hitDistance = value; } }
	}
}
