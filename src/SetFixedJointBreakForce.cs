/*
 * Keeps the rigidbody kinematic until half a second after Start. Then it releases the body and
 * sets the FixedJoint's break force and torque to force.
 */
using UnityEngine;

public class SetFixedJointBreakForce : MonoBehaviour {
	
	public float force = 0.5f;
	
	// Use this for initialization
	void Awake () {
		rigidbody.isKinematic = true;
	}
	
	void Start() {
		Invoke("SetForce", 0.5f);
	}
	
	private void SetForce() {
		rigidbody.isKinematic = false;
		
		FixedJoint fj = GetComponent<FixedJoint>();
		fj.breakForce = force;
		fj.breakTorque = force;
	}
}
