/*
 * On start, pushes each child rigidbody away from an offset point in local space, with a random
 * force scale between the minimum and maximum.
 */
using UnityEngine;

public class AppleChunksExplode : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	    Rigidbody[] bodies = transform.GetComponentsInChildren<Rigidbody>();
		
		Vector3 explosionPos = transform.TransformPoint(explosionOffset);
		
		foreach(Rigidbody body in bodies)
		{
			// The push is not normalized, so bodies farther from the point get a stronger push.
			Vector3 explForce = body.position - explosionPos;
			
			body.AddForce(explForce * Random.Range(explosionForceMin, explosionForceMax));
		}
	}
	
	public float explosionForceMin = 20;
	public float explosionForceMax = 40;
	public float explosionRadius = 2;
	public Vector3 explosionOffset = Vector3.zero;
}
