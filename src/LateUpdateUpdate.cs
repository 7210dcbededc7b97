/*
 * Applies a fixed rotation correction after animation each frame, while the nearest ancestor
 * holding an Animation has it enabled.
 */
using UnityEngine;

public class LateUpdateUpdate : MonoBehaviour {
	
	private Transform thisTransform;
	private Animation parentAnimation;
	/// <summary>
	/// When false, the correction is added to the animated rotation; when true, it replaces the
	/// local rotation.
	/// </summary>
	public bool absolute = false;
	public Vector3 rotationCorrection = new Vector3();
	
	void OnEnable() {
		thisTransform = transform;
		for (Transform t = transform.parent; t != null; t = t.parent) {
			parentAnimation = t.animation;
			if (parentAnimation) {
				break;
			}
		}
	}
			
	void LateUpdate() {
		if (parentAnimation.enabled == true) {
			if (absolute == false) {
				thisTransform.Rotate(rotationCorrection);
			} else {
				thisTransform.localRotation = Quaternion.Euler(rotationCorrection);
			}
		}
	}
}
