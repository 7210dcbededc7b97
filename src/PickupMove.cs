/*
 * Moves a pickup in stages. Start clears its rotation and drops it straight down. Move then slides
 * it along x while Bounce bobs it, until Move destroys the object.
 */
using UnityEngine;
using System.Collections;

public class PickupMove : MonoBehaviour {
	
	public AnimationCurve bounceCurve;
	
	private Transform thisTransform;
	public float dropDistance = 10.0f;
	public float dropSpeed = 1.0f;
	public float moveSpeed = 1.0f;
	public float bounceAmount = 0.5f;
	public float bounceSpeed = 1.0f;
	public float destroyAtX = 90.0f;
	
	// Use this for initialization
	void OnEnable () {
		thisTransform = transform;
	}
	
	void Start() {
		thisTransform.rotation = Quaternion.identity;
		StartCoroutine(Drop());
	}
	
	IEnumerator Drop() {
		// t counts down the distance left, so the drop covers dropDistance units; 10 units at
		// speed 1 take about 10 seconds.
		float t = dropDistance;
		Vector3 dropVec = new Vector3(0.0f, -dropSpeed, 0.0f);
		while (t >= 0) {
			thisTransform.position += dropVec * Time.deltaTime;
			t -= dropSpeed * Time.deltaTime;
			yield return null;
		}
		
		StartCoroutine(Move());
		StartCoroutine(Bounce());
	}
	
	IEnumerator Move() {
		// The pickup heads toward +x when it starts left of zero and toward -x otherwise, so it
		// crosses the origin. From x = -5 with destroyAtX 90, it travels 95 units.
		Vector3 moveVec = new Vector3(thisTransform.position.x < 0.0f ? moveSpeed : -moveSpeed, 0.0f, 0.0f);
		while (Mathf.Abs(thisTransform.position.x) < Mathf.Abs(destroyAtX)) {
			thisTransform.position += moveVec * Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
	
	IEnumerator Bounce() {
		float originY = thisTransform.position.y;
		Vector3 bounceVec = new Vector3(0.0f, bounceSpeed, 0.0f);
		float invBounceAmount = 1.0f / bounceAmount;
		while (enabled) {
			// amount is 0 at the resting height and 1 at bounceAmount away, so the curve shapes
			// the speed across the bounce. The direction flips once either limit is passed.
			float amount = Mathf.Abs(thisTransform.position.y - originY) * invBounceAmount;
			thisTransform.position += bounceVec * bounceCurve.Evaluate(amount) * Time.deltaTime;
			
			if (thisTransform.position.y > originY + bounceAmount) {
				bounceVec.y = -bounceSpeed;
			} else if (thisTransform.position.y < originY - bounceAmount) {
				bounceVec.y = bounceSpeed;
			}
			
			yield return null;
		}
	}
}
