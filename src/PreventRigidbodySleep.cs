/*
 * Sets the rigidbody's sleep velocity to zero at Start; CheckSleep wakes the body if it is
 * sleeping.
 */
using UnityEngine;

public class PreventRigidbodySleep : MonoBehaviour {
	
	private Rigidbody thisRigidbody;

	// Use this for initialization
	void OnEnable () {
		thisRigidbody = rigidbody;
	}
	
	void Start() {
		thisRigidbody.sleepVelocity = 0.0f;
	}
	
	private void CheckSleep() {
		if (thisRigidbody.IsSleeping()) {
			thisRigidbody.WakeUp();
		}
	}
	
}
