/*
 * Moves this object under newParent, optionally zeroes its local position and then adds
 * addPosBeforeAdd, either in Awake or, with changeLate, one frame later in Start. After a further
 * frame, swapToFixedJoint adds a FixedJoint and detaches the object from its parent.
 */
using UnityEngine;
using System.Collections;

public class SetObjectParent : MonoBehaviour {

	public Transform newParent;
	public bool resetLocalPosition;
	public bool changeLate = false;
	public bool doParentChange = true;
	public Vector3 addPosBeforeAdd = new Vector3(0,0,0);
	public bool swapToFixedJoint;

	void Awake ()
	{
		if(doParentChange == false)
			return;
		
		if(changeLate)
			return;

		transform.parent = newParent;
	
		if(resetLocalPosition)
			transform.localPosition = Vector3.zero;

		// The offset is added after the optional reset, so with resetLocalPosition it becomes the
		// exact local position.
		transform.localPosition += addPosBeforeAdd;
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		if(changeLate && doParentChange)
		{
			//Wait for the awake functions of any props to spawn first
			yield return null;
			
			transform.parent = newParent;
			
			if(resetLocalPosition)
				transform.localPosition = Vector3.zero;
			
			transform.localPosition += addPosBeforeAdd;
		}
	
		//Wait for spawning to be done before applying a fixed joint on the player so they don't get knocked around
		yield return null;

		if (swapToFixedJoint)
		{
			var fJoint = gameObject.AddComponent<FixedJoint>();
			transform.parent = null;
		}
	
	}

}
