// Stand-in for Unity's NavMeshAgent: no navigation mesh; an agent walks straight toward its destination at its speed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0 }

	public class NavMeshAgent : Behaviour
	{
		static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;

		Vector3 target;
		bool pathSet;
		Vector3 moveVelocity;

		public NavMeshAgent() { agents.Add(this); }

		public bool hasPath { get { return pathSet; } }
		/// <summary>Every point is reachable on the straight line.</summary>
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public Vector3 velocity { get { return moveVelocity; } }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			pathSet = true;
			return true;
		}

		public void ResetPath()
		{
			pathSet = false;
			moveVelocity = Vector3.zero;
		}

		/// <summary>Called by the loop once a frame: enabled agents on active objects step toward their destinations.</summary>
		internal static void Advance(float dt)
		{
			agents.RemoveAll(a => a.destroyed);
			foreach (NavMeshAgent agent in agents.ToArray())
				if (!agent.destroyed && agent.gameObject != null) agent.Walk(dt);
		}

		internal static void ResetState() { agents.Clear(); }

		void Walk(float dt)
		{
			if (!isActiveAndEnabled || !pathSet || dt <= 0f) { moveVelocity = Vector3.zero; return; }
			Transform t = transform;
			Vector3 toTarget = target - t.position;
			float distance = toTarget.magnitude;
			if (distance <= stoppingDistance || distance < 1e-4f) { moveVelocity = Vector3.zero; return; }
			float step = Mathf.Min(speed * dt, distance - stoppingDistance);
			Vector3 direction = toTarget / distance;
			t.position += direction * step;
			moveVelocity = direction * (step / dt);
			Vector3 flat = new Vector3(direction.x, 0f, direction.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f) t.rotation = Quaternion.LookRotation(flat);
		}
	}
}
