/*
 * Defines a box between minPoint and maxPoint in this transform's local space. It returns random
 * points inside that box, converted to world space.
 */
using UnityEngine;

public class SpawnArea : MonoBehaviour {
	public Vector3 minPoint = Vector3.zero;
	public Vector3 maxPoint = Vector3.one;
	
	/// <summary>
	/// Always samples at local height 0. With the default box, x and z fall in 0..1 before
	/// TransformPoint applies this transform's position, rotation and scale.
	/// </summary>
	public Vector3 GetRandomPoint( bool zeroY)
	{
		return GetRandomPoint(true, 0f);
	}
	

	public Vector3 GetRandomPoint( bool setYSpecific, float setY)
	{
		if (setYSpecific)
		{
			return transform.TransformPoint(new Vector3(Random.Range(minPoint.x, maxPoint.x), setY, Random.Range(minPoint.z, maxPoint.z)));
		}
		return transform.TransformPoint(new Vector3(Random.Range(minPoint.x, maxPoint.x), Random.Range(minPoint.y, maxPoint.y), Random.Range(minPoint.z, maxPoint.z)));
	}
	

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(transform.TransformPoint(Vector3.Lerp(minPoint, maxPoint, 0.5f)), maxPoint - minPoint);
	}
}
