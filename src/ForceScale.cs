/*
 * Waits until the checked renderer is hidden or the nearest Animation on this object or an
 * ancestor stops playing, then applies localScale. With destroySelf it counter-scales a visible
 * child AppleChildCollider, so a scale of 0.3 becomes 1/0.3, about 3.33, and then removes itself.
 * Without destroySelf it switches between a scale of one and localScale as playback resumes and
 * stops.
 */
using UnityEngine;

public class ForceScale : MonoBehaviour {

	public Vector3 localScale = new Vector3 (0.3f, 0.3f, 0.3f);
	public Renderer checkRenderer;
	public bool destroySelf = true;

	private Transform thisTransform;
	private Animation parentAnim;

	private bool isScaled;

	void OnEnable(){
		thisTransform = transform;
		// Real parent
		Transform temp = thisTransform;
		parentAnim = null;
		while(parentAnim == null && temp != null){
			parentAnim = temp.GetComponent<Animation>();
			temp = temp.parent;
		}
	}

	void LateUpdate () {

		// It it still animating, stop it for the current frame
		if(checkRenderer.enabled && parentAnim.isPlaying){
			if(!destroySelf && isScaled){
				thisTransform.localScale = Vector3.one;
				isScaled = false;
			}
			return;
		}

		// Scale and remove me
		thisTransform.localScale = localScale;
		isScaled = true;

		if(destroySelf){

			// Scale back the apple
			AppleChildCollider appleChildCollider = GetComponentInChildren<AppleChildCollider>();
			if(appleChildCollider && appleChildCollider.renderer.enabled){
				appleChildCollider.transform.localScale = new Vector3(1f / localScale.x, 1f / localScale.y, 1f / localScale.z);
			}

			// Destroy me
			Destroy(this);

		}
	}
}
