/*
 * Faces target once at Start; setYToZero levels the aim point so the object only turns
 * horizontally.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {
	public Transform target;
	public bool setYToZero = true;
	
	void Start()
	{
		Vector3 pos = target.position;
		if(setYToZero)
		{
			pos.y = transform.position.y;
		}
		transform.LookAt( pos );
	}
}
