/*
 * After animation runs each frame, turns this bone a further -13 degrees about its local Y axis,
 * but only while the nearest ancestor Animation is enabled.
 */
using UnityEngine;

public class ChargingGuyHandCorrection : MonoBehaviour {

	private Transform thisTransform;
	private Animation parentAnimation;

	void OnEnable(){
		thisTransform = transform;
		for(Transform temp = transform.parent; temp != null; temp = temp.parent){
			parentAnimation = temp.animation;
			if(parentAnimation){
				break;
			}
		}
	}

	void LateUpdate () {
		if(parentAnimation.enabled){
			thisTransform.Rotate(0f, -13f, 0f); // It just fits the skeleton
		}
	}
}
