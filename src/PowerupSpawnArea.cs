/*
 * Returns a random world point inside a box given in this object's local space. The gizmo is
 * centred on the box but drawn with the raw local size, unscaled and unrotated.
 */
using UnityEngine;

public class PowerupSpawnArea : MonoBehaviour {
	
	public Vector3 minPoint = Vector3.zero;
	public Vector3 maxPoint = Vector3.one;
	
	public Vector3 GetPowerupPoint() {
		return transform.TransformPoint(
			new Vector3(
				UnityEngine.Random.Range(minPoint.x, maxPoint.x),
				UnityEngine.Random.Range(minPoint.y, maxPoint.y),
				UnityEngine.Random.Range(minPoint.z, maxPoint.z)
			)
		);
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(transform.TransformPoint(Vector3.Lerp(minPoint, maxPoint, 0.5f)), maxPoint - minPoint);
	}
}
