/*
 * Spins the object in local space at rotateAngle degrees per second about rotateAxis.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	private Transform thisTransform = null;	
	public Vector3 rotateAxis = Vector3.up;
	public float rotateAngle = 45f;
	
	void OnEnable() {
		thisTransform = transform;
	}
	
	void Update () {
		thisTransform.Rotate(rotateAxis * rotateAngle * Time.deltaTime);
	}
}
