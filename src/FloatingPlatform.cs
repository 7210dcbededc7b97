/*
 * Moves a platform up and down at a random speed, reversing when its height offset from the start
 * crosses a random distance. Only the host decides when to reverse. It sends direction, distance
 * and height when it picks a new target and again every updateFrequency seconds, and SyncMovement
 * applies these on the other peers. Speed is never sent, so each peer moves at the speed it drew
 * itself.
 */
using UnityEngine;
using TNet;

public class FloatingPlatform : MonoBehaviour {

	const byte TNetRFC_SyncMovement = 21;

	public Vector2 moveSpeedRange = new Vector2(0.1f, 0.2f);
	public Vector2 moveDistanceRange = new Vector2(1f, 3f);
	private float moveSpeed;
	private float moveDistance;
	private float startHeight;
	private Vector3 moveDirection = Vector3.up;

	public float updateFrequency = 0.1f;
	private float timeUntilNextUpdate;

	private Transform thisTransform;
	private TNObject tnObject;

	void Awake(){
		tnObject = GetComponent<TNObject>();
	}

	void OnEnable () {
		thisTransform = transform;
		tnObject = GetComponent<TNObject>();
	}

	// Use this for initialization
	void Start () {
		startHeight = thisTransform.position.y;
		NewMoveTarget();
	}
	
	// Update is called once per frame
	void Update () {

		// Change move target
		if(TNManager.isHosting){
			// Example: start height 0, distance 2, moving up: it reverses once above 2; if the new
			// distance is 1.5, it then falls until the offset drops below 1.5.
			if(moveDirection.y < 0f){
				// Moving down
				if(thisTransform.position.y - startHeight < moveDistance){
					moveDirection = -moveDirection;
					NewMoveTarget();
				}
			}else{
				// Moving up
				if(thisTransform.position.y - startHeight > moveDistance){
					moveDirection = -moveDirection;
					NewMoveTarget();
				}
			}
		}

		// Move
		thisTransform.position += moveDirection * moveSpeed * Time.deltaTime;

		// Stream
		if(TNManager.isHosting){
			timeUntilNextUpdate -= Time.deltaTime;
			if(timeUntilNextUpdate < 0f){
				// Carrying the overshoot forward keeps the average spacing between sends at
				// updateFrequency.
				timeUntilNextUpdate = updateFrequency + timeUntilNextUpdate;
				tnObject.SendQuickly(TNetRFC_SyncMovement, Target.OthersSaved, moveDirection.y, moveDistance, thisTransform.position.y);
			}
		}

	}

    private void NewMoveTarget()
    {
        moveSpeed = Random.Range(moveSpeedRange.x, moveSpeedRange.y);
        moveDistance = Random.Range(moveDistanceRange.x, moveDistanceRange.y);
        // Sent at once so peers reverse at the same height as the host.
        if(TNManager.isHosting)
            tnObject.Send(TNetRFC_SyncMovement, Target.OthersSaved, moveDirection.y, moveDistance, thisTransform.position.y);
    }

	[TNet.RFC(TNetRFC_SyncMovement)]
	void SyncMovement(float direction, float distance, float positionY){
		// Only the height is overwritten; x and z stay local.
		thisTransform.position = new Vector3(thisTransform.position.x, positionY, thisTransform.position.z);
		moveDirection.y = direction;
		moveDistance = distance;
	}
}
