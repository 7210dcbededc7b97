/*
 * Breaks an object when a collision is fast enough or when AppleHit is called directly. Breaking
 * hides every child renderer and spawns a chunk object, from the pool if one exists or else by
 * instantiation. It also spawns every createOnBreak object and one random createOnBreakRandom
 * object, forwards the collision to the parent, sends the configured message, and then destroys or
 * hides the object. hasHit stops repeat breaks.
 */
using UnityEngine;

public class AppleChildCollider : MonoBehaviour {
	public GameObject appleChunks;
	public GameObject parentObject;
	public Vector3 chunkObjectRotation = new Vector3(90, 0, 0);
	public float velocityRequirement;
	public string sendMessageOnBreak = string.Empty;
	
	public bool collisionActivates = true;
	
	private bool hasHit;
	
	public GameObject[] createOnBreak;
	public GameObject[] createOnBreakRandom;
	public bool destroyOnBreak;
	public bool hideOnBreak;
	
	private void OnCollisionEnter(Collision collisionInfo)
	{
		if(!collisionActivates)
			return;
		
		// A requirement of zero or less lets every collision through.
		if(velocityRequirement > 0)
			if(collisionInfo.relativeVelocity.magnitude < velocityRequirement)
				return;
		
		AppleHit(collisionInfo);
	}
	
	public void AppleHit(Collision collisionInfo)
	{
		// After a break, later calls return early unless hideOnBreak is set and this object's own
		// renderer is enabled again.
		if(hasHit)
		{
			if(hideOnBreak && renderer.enabled)
				hasHit = false;
			else
				return;
		}
		
		hasHit = true;
		
		if(gameObject.name=="bottle")
			Stats.IncrementStat("GP_SP_Break_Bottle", 1);
		
		
		foreach(Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
			renderer.enabled = false;
	
		// With hideOnBreak the collider stays enabled, so later collisions still reach this
		// method.
		if(!this.hideOnBreak && collider)
			collider.enabled = false;
		
		if(appleChunks)
		{
			GameObject chunks = null;
			if(PoolManager.Instance)
				chunks = PoolManager.Instance.GetObject(appleChunks);
			else
				chunks = (GameObject)Instantiate(appleChunks);
			
			chunks.transform.position = transform.position;
			chunks.transform.rotation = transform.rotation;
			
			// Rotate works in local space, so the default (90, 0, 0) tilts the chunks 90 degrees
			// about their own X axis.
			chunks.transform.Rotate(chunkObjectRotation);
		}
		
		for(int i=0; i < createOnBreak.Length; i++)
		{
			Instantiate(createOnBreak[i], transform.position, Quaternion.identity);
		}
		
		if(createOnBreakRandom.Length > 0)
		{
			// The integer Random.Range excludes its upper bound, so a length of 3 yields index 0,
			// 1 or 2.
			int random = Random.Range(0, createOnBreakRandom.Length);
			Instantiate(createOnBreakRandom[random], transform.position, Quaternion.identity);
		}
		
		// A direct call with a null collision skips the parent.
		if(parentObject && collisionInfo != null)
			parentObject.SendMessage("OnCollisionEnter", collisionInfo);
		
		if(sendMessageOnBreak != string.Empty)
			MessageManager.SendMessage(sendMessageOnBreak);
		
		
		if(destroyOnBreak)
			GameObject.Destroy(gameObject);
		else if(hideOnBreak)
			renderer.enabled = false;
	}
}
