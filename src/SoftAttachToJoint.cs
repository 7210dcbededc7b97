/*
 * Follows followTransform without parenting. Each LateUpdate it moves to localPosition in that
 * transform's space, scale included, and to its rotation plus localRotation in degrees.
 */
using UnityEngine;

public class SoftAttachToJoint : MonoBehaviour {
	
	public Transform followTransform;
	public Vector3 localPosition;
	public Vector3 localRotation;
	
	private Transform thisTransform;
	
	void OnEnable () {
		thisTransform = transform;
	}
	
	void LateUpdate() {
		thisTransform.position = followTransform.TransformPoint(localPosition);
		thisTransform.rotation = followTransform.rotation * Quaternion.Euler(localRotation);
	}
}
