/*
 * Sets the AudioSource priority once, at Start, from the squared distance to the camera, going
 * from closePriority near the camera to farPriority far away.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]  
public class DistanceBasedAudioPriority : MonoBehaviour
{
	public int closePriority = 100;					//closest priority value.
	public int farPriority = 150;					//furthest priority value.
	public float closeDistance = 5.0f;				//close distance value.
	public float farDistance = 100.0f;				//far distance value.
	
	private float closeDistanceSqr;					//squared close distance (faster computation).
	private float farDistanceSqr;					//squared far distance (faster computation).
	private float oneOverFarDistanceSqr;			//1 / squaredfar distance (faster computation).
	private Transform cameraXform;					//cached camera transform.

	void OnEnable()
	{
		cameraXform = CameraManager.CameraBase;
			
		if(cameraXform == null)
		{
			cameraXform = Camera.main.transform;
		}

		closeDistanceSqr = closeDistance * closeDistance;
		farDistanceSqr = farDistance * farDistance;
		oneOverFarDistanceSqr = 1.0f / farDistanceSqr;
	}

	void Start()
	{
		// Here t is (d² − closeDistance²) / farDistance², which Lerp clamps to 0..1; with the
		// defaults at 50 units, t = (2500−25)/10000 ≈ 0.25, giving 112, and anything within 5
		// units gets 100.
		GetComponent<AudioSource>().priority = (int)Mathf.Lerp (closePriority, farPriority, (((cameraXform.position - transform.position).sqrMagnitude) - closeDistanceSqr) * oneOverFarDistanceSqr);
	}
}
