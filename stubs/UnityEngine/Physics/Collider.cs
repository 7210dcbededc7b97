// Stand-in for Unity's colliders: each shape gives a world bounding box (AABB), which is all the plain physics tests against.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Collider() { Physics.Register(this); }

		/// <summary>The world box of the shape: its local box carried through the transform's position, rotation and scale.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal virtual Bounds WorldBounds() { return WorldBox(Vector3.zero, Vector3.one); }

		internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
		{
			Transform t = transform;
			if (t == null) return new Bounds(localCenter, localSize);
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 e = localSize * 0.5f;
			Vector3 ext = new Vector3(
				Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
				Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
				Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
			return new Bounds(m.MultiplyPoint3x4(localCenter), ext * 2f);
		}

		/// <summary>Enabled, not destroyed, on an active object: the colliders physics and raycasts see.</summary>
		internal bool Usable { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds WorldBounds() { return WorldBox(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		// A sphere's box does not turn with the object; it grows with the largest scale.
		internal override Bounds WorldBounds()
		{
			Transform t = transform;
			if (t == null) return new Bounds(center, Vector3.one * (2f * radius));
			Vector3 s = t.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Bounds(t.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis the capsule lies along: 0 X, 1 Y, 2 Z.</summary>
		public int direction = 1;
		internal override Bounds WorldBounds() { return WorldBox(center, CapsuleSize(radius, height, direction)); }
		internal static Vector3 CapsuleSize(float radius, float height, int direction)
		{
			Vector3 s = Vector3.one * (2f * radius);
			s[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(height, 2f * radius);
			return s;
		}
	}
}
