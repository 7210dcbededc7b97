using UnityEngine;

public class RotateAround : MonoBehaviour
{
	public Vector3 rotateAroundAxis = Vector3.up;
	public float rotateSpeed = 1f;
	
	// Update is called once per frame
	private void Update()
	{
		transform.Rotate(rotateAroundAxis, rotateSpeed * Time.deltaTime);
	}
}
