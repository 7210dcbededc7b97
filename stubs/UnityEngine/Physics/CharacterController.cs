// Stand-in for Unity's CharacterController: an upright capsule's box that Move sweeps and slides along what it hits.
namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;

		Vector3 moveVelocity;
		CollisionFlags flags;

		/// <summary>The speed of the last Move: its distance over that frame's deltaTime.</summary>
		public Vector3 velocity { get { return moveVelocity; } }
		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }
		public CollisionFlags collisionFlags { get { return flags; } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			flags = Physics.MoveController(this, motion);
			float dt = Time.deltaTime;
			moveVelocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			return flags;
		}

		internal override Bounds WorldBounds() { return WorldBox(center, CapsuleCollider.CapsuleSize(radius, height, 1)); }
	}
}
