/*
 * Each frame, moves the object by movement units per second, straight up by default.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {
	
	private Transform thisTransform;
	public Vector3 movement = new Vector3(0.0f, 1.0f, 0.0f);
	
	void OnEnable() {
		thisTransform = transform;
	}
	
	void Update() {
		thisTransform.position += movement * Time.deltaTime;
	}
}
