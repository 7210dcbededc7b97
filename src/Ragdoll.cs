/*
 * Awake gathers every rigidbody below this object, skipping one on the object itself, and the
 * colliders on those limbs, and records which colliders start enabled. EnableRagdoll hands the
 * limbs to physics with all their colliders on. DisableRagdoll freezes the limbs as kinematic and
 * puts each collider back to its recorded state.
 */
using UnityEngine;
using System.Collections.Generic;

// Switches the limbs (the rigidbodies below this object) between following the animation and
// falling as a ragdoll. The body starts animated.
public class Ragdoll : MonoBehaviour {

	private Rigidbody[] limbs;
	private Collider[] limbColliders;
	/// <summary>
	/// Same order as limbColliders: each collider's enabled state as found in Awake, restored by
	/// DisableRagdoll.
	/// </summary>
	private bool[] animatedCollidersEnabled;

	void Awake() {
		List<Rigidbody> bodies = new List<Rigidbody>();
		List<Collider> colliders = new List<Collider>();
		foreach(Rigidbody body in GetComponentsInChildren<Rigidbody>(true)) {
			if(body.gameObject == gameObject)
				continue;
			bodies.Add(body);
			colliders.AddRange(body.GetComponents<Collider>());
		}
		limbs = bodies.ToArray();
		limbColliders = colliders.ToArray();
		animatedCollidersEnabled = new bool[limbColliders.Length];
		for(int i = 0; i < limbColliders.Length; i++)
			animatedCollidersEnabled[i] = limbColliders[i].enabled;

		DisableRagdoll();
	}

	public void EnableRagdoll() {
		for(int i = 0; i < limbs.Length; i++) {
			if(limbs[i]) {
				limbs[i].isKinematic = false;
				limbs[i].useGravity = true;
			}
		}
		for(int i = 0; i < limbColliders.Length; i++) {
			if(limbColliders[i])
				limbColliders[i].enabled = true;
		}
	}

	public void DisableRagdoll() {
		for(int i = 0; i < limbs.Length; i++) {
			if(limbs[i]) {
				// Velocities are cleared before going kinematic so that the limbs keep no leftover
				// motion from the fall.
				limbs[i].velocity = Vector3.zero;
				limbs[i].angularVelocity = Vector3.zero;
				limbs[i].isKinematic = true;
			}
		}
		for(int i = 0; i < limbColliders.Length; i++) {
			if(limbColliders[i])
				limbColliders[i].enabled = animatedCollidersEnabled[i];
		}
	}
}
