/*
 * Resets world rotation to identity every frame, whatever the parent's rotation is.
 */
using UnityEngine;

public class ForwardXform : MonoBehaviour {

	private Transform thisTransform;

	void OnEnable(){
		thisTransform = transform;
	}

	void Update() {

		// Forward orientation
		thisTransform.rotation = Quaternion.identity;

	}
}
