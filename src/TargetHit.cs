using UnityEngine;

public class TargetHit : MonoBehaviour {
	
	public Material hitMaterial  = null; //material to switch to on hit
	
	private bool hasHit = false; //do nothing if has already hit
	
	void OnCollisionEnter () {
		if (hasHit == true){
			return;
		}
		hasHit = true;
		renderer.sharedMaterial = hitMaterial;
		
		if (SceneSetup.SetGravityOnHitTargets) {
			//gravity has to be turned on or the target will stay where it was hit
			rigidbody.useGravity = true; 
		}
	}
	
}
