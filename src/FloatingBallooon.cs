using UnityEngine;

public class FloatingBallooon : MonoBehaviour {

	private Transform thisTransform;
	private Vector3 upSpeed = new Vector3(0f, 2f, 0f);

	void OnEnable () {
		thisTransform = transform;
	}

	// Update is called once per frame
	void Update () {
		thisTransform.position += upSpeed * Time.deltaTime;
	}
}
