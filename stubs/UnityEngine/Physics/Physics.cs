// Stand-in for Unity's physics: plain motion and swept bounds, no real solver.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every shape is its collider's world box (Collider.bounds). A moving body's boxes are swept from their old to their
	/// new place against the other boxes: at a new solid hit the body stops at the contact and OnCollisionEnter goes to
	/// both sides; against a surface it already touches it slides on. A trigger on either side lets it pass and sends
	/// OnTriggerEnter. Touching pairs are looked at after each step for OnCollisionStay/Exit and OnTriggerStay/Exit.
	/// </summary>
	public static class Physics
	{
		/// <summary>How near two boxes count as touching.</summary>
		const float Skin = 0.005f;
		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

		static Vector3 gravityValue = DefaultGravity;
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
		static int stepCount;
		static List<Entry> stepColliders;
		static Dictionary<Collider, int> stepIndex;
		static bool inStep;

		/// <summary>A touching pair. a is the side that moved into b; normal points out of b towards a.</summary>
		sealed class Contact
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 point, normal;
			public int enteredStep;
		}

		/// <summary>A collider with its box (min x0,y0,z0, max x1,y1,z1) as the step last saw it; the box only narrows the search.</summary>
		struct Entry
		{
			public Collider collider;
			public float x0, y0, z0, x1, y1, z1;

			public Entry(Collider c)
			{
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				collider = c;
				x0 = lo.x; y0 = lo.y; z0 = lo.z; x1 = hi.x; y1 = hi.y; z1 = hi.z;
			}
		}

		struct Hit
		{
			public Collider own, other;
			public float t;
			public Vector3 normal;
		}

		public static Vector3 gravity { get { return gravityValue; } set { gravityValue = value; } }

		internal static void Register(Collider c) { colliders.Add(c); }
		internal static void Register(Rigidbody b) { bodies.Add(b); }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) return;
			long key = Key(collider1, collider2);
			if (ignore) { ignoredPairs.Add(key); contacts.Remove(key); }
			else ignoredPairs.Remove(key);
		}

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(origin, direction, distance, layerMask))
				if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
			return found;
		}

		/// <summary>Hits of a ray on the boxes of usable colliders whose layer is in the mask. A ray starting inside a box does not hit it.</summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Vector3 dir = direction.normalized;
			foreach (Collider c in Live())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				Bounds b = c.bounds;
				float t;
				Vector3 normal;
				if (!SweepPoint(origin, dir, b.min, b.max, 0f, out t, out normal) || t > distance) continue;
				hits.Add(new RaycastHit(origin + dir * t, normal, t, c));
			}
			return hits;
		}

		// ---- the step ----

		/// <summary>Called by the loop once per fixed step, after FixedUpdate.</summary>
		internal static void Simulate(float dt)
		{
			if (dt <= 0f) return;
			stepCount++;
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			inStep = true;
			try
			{
				foreach (Rigidbody body in bodies.ToArray())
					if (!body.destroyed && body.gameObject != null) body.Step(dt);
			}
			finally { inStep = false; stepColliders = null; stepIndex = null; }
			CheckContacts();
		}

		/// <summary>Brings the step's boxes of a body's colliders up to date after it moved.</summary>
		internal static void Moved(Rigidbody body)
		{
			if (stepColliders == null || body.destroyed) return;
			foreach (Collider c in body.GetComponentsInChildren<Collider>())
			{
				int i;
				if (stepIndex.TryGetValue(c, out i)) stepColliders[i] = new Entry(c);
			}
		}

		internal static void ResetState()
		{
			gravityValue = DefaultGravity;
			colliders.Clear();
			bodies.Clear();
			ignoredPairs.Clear();
			contacts.Clear();
			stepCount = 0;
			stepColliders = null;
			stepIndex = null;
			inStep = false;
		}

		/// <summary>Moves a body by delta, sweeping its colliders: stops at a new hit, slides along surfaces it already touches.</summary>
		internal static void MoveBody(Rigidbody body, Vector3 delta)
		{
			Transform root = body.transform;
			List<Collider> own = new List<Collider>();
			foreach (Collider c in body.GetComponentsInChildren<Collider>())
				if (c.Usable && c.attachedRigidbody == body) own.Add(c);
			for (int pass = 0; pass < 3 && delta.sqrMagnitude > 1e-12f; pass++)
			{
				Hit hit;
				bool found = Advance(own, root, delta, out hit);
				if (!found || body.destroyed || body.isKinematic || !hit.own.Usable || !hit.other.Usable) return;

				long key = Key(hit.own, hit.other);
				Contact known;
				contacts.TryGetValue(key, out known);
				Vector3 point = hit.other.bounds.ClosestPoint(hit.own.bounds.center);
				Vector3 relative = VelocityOf(hit.other) - body.velocity;
				body.StopAgainst(hit.normal);
				if (known == null || known.trigger)
				{
					Rigidbody struck = hit.other.attachedRigidbody;
					if (struck != null && struck.IsSleeping()) struck.WakeUp();
					contacts[key] = new Contact { a = hit.own, b = hit.other, point = point, normal = hit.normal, enteredStep = stepCount };
					SendCollision("OnCollisionEnter", hit.own, hit.other, point, hit.normal, relative);
					SendCollision("OnCollisionEnter", hit.other, hit.own, point, -hit.normal, -relative);
					return;
				}
				known.point = point;
				known.normal = known.a == hit.own ? hit.normal : -hit.normal;
				delta = delta * (1f - hit.t);
				float into = Vector3.Dot(delta, hit.normal);
				if (into < 0f) delta -= hit.normal * into;
			}
		}

		/// <summary>
		/// One sweep of the colliders in own (moving with root) by delta: moves root up to the first solid hit (or all the
		/// way), sends OnTriggerEnter for new trigger pairs crossed on the way. Returns whether a solid hit stopped it.
		/// </summary>
		static bool Advance(List<Collider> own, Transform root, Vector3 delta, out Hit first)
		{
			first = new Hit { t = 2f };
			if (own.Count == 0) { root.position += delta; return false; }
			List<Hit> triggers = new List<Hit>();
			Bounds[] boxes = new Bounds[own.Count];
			for (int i = 0; i < own.Count; i++) boxes[i] = own[i].bounds;
			Bounds path = boxes[0];
			foreach (Bounds b in boxes) { path.Encapsulate(b); path.Encapsulate(new Bounds(b.center + delta, b.size)); }
			path.Expand(8f * Skin);
			Vector3 lo = path.min, hi = path.max;
			foreach (Entry entry in StepColliders())
			{
				if (entry.x1 < lo.x || entry.x0 > hi.x || entry.y1 < lo.y || entry.y0 > hi.y || entry.z1 < lo.z || entry.z0 > hi.z) continue;
				Collider other = entry.collider;
				if (!other.Usable || other.transform.IsChildOf(root)) continue;
				Bounds target = other.bounds;
				for (int i = 0; i < own.Count; i++)
				{
					if (ignoredPairs.Contains(Key(own[i], other))) continue;
					Vector3 e = boxes[i].extents;
					float t;
					Vector3 normal;
					if (!SweepPoint(boxes[i].center, delta, target.min - e, target.max + e, Skin, out t, out normal, !Dynamic(other)) || t > 1f) continue;
					Hit hit = new Hit { own = own[i], other = other, t = t, normal = normal };
					if (own[i].isTrigger || other.isTrigger) triggers.Add(hit);
					else if (t < first.t) first = hit;
				}
			}
			bool stopped = first.t <= 1f;
			root.position += delta * (stopped ? first.t : 1f);
			triggers.Sort((x, y) => x.t.CompareTo(y.t));
			foreach (Hit h in triggers)
			{
				if (stopped && h.t > first.t) break;
				long key = Key(h.own, h.other);
				if (contacts.ContainsKey(key) || !h.own.Usable || !h.other.Usable) continue;
				contacts[key] = new Contact { a = h.own, b = h.other, trigger = true, enteredStep = stepCount };
				SendTrigger("OnTriggerEnter", h.own, h.other);
				SendTrigger("OnTriggerEnter", h.other, h.own);
			}
			return stopped;
		}

		/// <summary>
		/// A point moving by delta (t from 0 to 1; or a ray, t in distance) against the box min..max. t is the entry time and
		/// normal the face entered. A start inside the box is no hit, unless within skin of the face it moves into, or (movedOnto:
		/// a box that moves without physics came onto the mover) less deep in than the move, as a touching contact would be.
		/// </summary>
		static bool SweepPoint(Vector3 p, Vector3 delta, Vector3 min, Vector3 max, float skin, out float t, out Vector3 normal, bool movedOnto = false)
		{
			t = 0f;
			normal = Vector3.zero;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float d = delta[i];
				if (Math.Abs(d) < 1e-9f)
				{
					if (p[i] < min[i] - skin || p[i] > max[i] + skin) return false;
					continue;
				}
				float t1 = (min[i] - p[i]) / d, t2 = (max[i] - p[i]) / d;
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				if (near > enter) { enter = near; axis = i; }
				if (far < exit) exit = far;
			}
			if (axis < 0 || enter > exit || exit < 0f) return false;
			if (enter < 0f)
			{
				if (-enter * Math.Abs(delta[axis]) > skin && !(movedOnto && enter > -1f)) return false;
				enter = 0f;
			}
			t = enter;
			normal[axis] = delta[axis] > 0f ? -1f : 1f;
			return true;
		}

		/// <summary>After a step: pairs still touching get Stay, pairs apart get Exit; pairs no longer valid are dropped quietly.</summary>
		static void CheckContacts()
		{
			foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(contacts))
			{
				Contact c = pair.Value;
				if (!contacts.ContainsKey(pair.Key)) continue;
				if (!StillValid(c))
				{
					contacts.Remove(pair.Key);
					Wake(c);
					continue;
				}
				bool touching = Touching(c.a.bounds, c.b.bounds);
				if (touching && c.enteredStep == stepCount) continue;
				if (!touching) { contacts.Remove(pair.Key); Wake(c); }
				string message = c.trigger ? (touching ? "OnTriggerStay" : "OnTriggerExit") : (touching ? "OnCollisionStay" : "OnCollisionExit");
				if (c.trigger)
				{
					SendTrigger(message, c.a, c.b);
					SendTrigger(message, c.b, c.a);
				}
				else
				{
					Vector3 relative = VelocityOf(c.b) - VelocityOf(c.a);
					SendCollision(message, c.a, c.b, c.point, c.normal, relative);
					SendCollision(message, c.b, c.a, c.point, -c.normal, -relative);
				}
			}
		}

		static bool StillValid(Contact c)
		{
			if (!c.a.Usable || !c.b.Usable || ignoredPairs.Contains(Key(c.a, c.b))) return false;
			bool trigger = c.a.isTrigger || c.b.isTrigger;
			if (trigger != c.trigger) return false;
			if (trigger) return c.a.attachedRigidbody != null || c.b.attachedRigidbody != null || c.a is CharacterController || c.b is CharacterController;
			return Dynamic(c.a) || Dynamic(c.b);
		}

		static bool Dynamic(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null && !body.isKinematic;
		}

		static bool Touching(Bounds x, Bounds y)
		{
			Vector3 gap = x.center - y.center, reach = x.extents + y.extents;
			return Math.Abs(gap.x) <= reach.x + 2f * Skin && Math.Abs(gap.y) <= reach.y + 2f * Skin && Math.Abs(gap.z) <= reach.z + 2f * Skin;
		}

		static void Wake(Contact c)
		{
			foreach (Collider side in new[] { c.a, c.b })
			{
				Rigidbody body = side == null ? null : side.attachedRigidbody;
				if (body != null && body.IsSleeping()) body.WakeUp();
			}
		}

		// ---- messages ----

		static void SendCollision(string message, Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 relativeVelocity)
		{
			Collision collision = new Collision(other, relativeVelocity, new ContactPoint(point, normal, self, other));
			foreach (GameObject go in Receivers(self)) go.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
		}

		static void SendTrigger(string message, Collider self, Collider other)
		{
			foreach (GameObject go in Receivers(self)) go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>A collider's messages go to its Rigidbody's object and to its own object.</summary>
		static List<GameObject> Receivers(Collider c)
		{
			List<GameObject> list = new List<GameObject>();
			if (c == null || c.gameObject == null) return list;
			Rigidbody body = c.attachedRigidbody;
			if (body != null) list.Add(body.gameObject);
			if (!list.Contains(c.gameObject)) list.Add(c.gameObject);
			return list;
		}

		static Vector3 VelocityOf(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			if (body != null) return body.velocity;
			CharacterController controller = c as CharacterController;
			return controller != null ? controller.velocity : Vector3.zero;
		}

		// ---- bookkeeping ----

		/// <summary>Within a step, the boxes taken once at the first move and kept up to date as bodies move; outside it, fresh ones.</summary>
		static List<Entry> StepColliders()
		{
			if (!inStep) return Snapshot();
			if (stepColliders == null)
			{
				stepColliders = Snapshot();
				stepIndex = new Dictionary<Collider, int>();
				for (int i = 0; i < stepColliders.Count; i++) stepIndex[stepColliders[i].collider] = i;
			}
			return stepColliders;
		}

		static List<Entry> Snapshot()
		{
			List<Entry> list = new List<Entry>();
			foreach (Collider c in colliders) if (c.Usable) list.Add(new Entry(c));
			return list;
		}

		static List<Collider> Live()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in colliders) if (c.Usable) live.Add(c);
			return live;
		}

		static long Key(Collider x, Collider y)
		{
			int i = x.GetInstanceID(), j = y.GetInstanceID();
			if (i > j) { int k = i; i = j; j = k; }
			return ((long)i << 32) | (uint)j;
		}
	}
}
