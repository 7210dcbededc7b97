// Stand-in for Unity's CharacterController: an upright capsule's box.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;

		Vector3 moveVelocity;

		/// <summary>Zero: nothing moves a controller here.</summary>
		public Vector3 velocity { get { return moveVelocity; } }

		internal override Bounds WorldBounds() { return WorldBox(center, CapsuleCollider.CapsuleSize(radius, height, 1)); }
	}
}
