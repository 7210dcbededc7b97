/*
 * On enable, tells physics to skip contacts between this object's collider and every collider in
 * ignoreColliders.
 */
using UnityEngine;

public class IgnoreCollision : MonoBehaviour {
	public Collider[] ignoreColliders;
	
	void OnEnable()
	{
		for(int i=0; i<ignoreColliders.Length; i++)
		{
			Physics.IgnoreCollision( collider, ignoreColliders[i], true );
		}
	}
}
