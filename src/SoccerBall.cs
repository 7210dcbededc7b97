/*
 * Keeps a networked ball in step. The host broadcasts its physics state every frame, and other
 * clients apply it to a ghost ball that the visible ball follows.
 */
using UnityEngine;
using TNet;

public class SoccerBall : MonoBehaviour {
	private const byte TNet_Sync = 1;
	public Transform ghostBall;
	
	private Rigidbody ghostRigidbody;
	private Transform thisTransform;
	private Rigidbody thisRigidbody;
	private TNObject tnObject;
	
	void OnEnable()
	{
		thisTransform = transform;
		thisRigidbody = rigidbody;
		tnObject = GetComponent<TNObject>();
		ghostRigidbody = ghostBall.rigidbody;
	}
	

	void LateUpdate()
	{
		if (TNManager.isHosting)
		{
			tnObject.SendQuickly(TNet_Sync, Target.Others, thisTransform.position, thisRigidbody.velocity, thisRigidbody.angularVelocity);
		}
		else
		{
			// Closes 65% of the gap each frame, so a 1 m offset shrinks to 0.35 m, then to about
			// 0.12 m.
			thisTransform.position = Vector3.Lerp(thisTransform.position, ghostBall.position, 0.65f);
		}
	}
	
	/// <summary>
	/// The ghost takes the full state and keeps simulating between packets. The visible ball takes
	/// only the velocities, and LateUpdate pulls its position along.
	/// </summary>
	[RFC(TNet_Sync)]
	private void Sync( Vector3 position, Vector3 velocity, Vector3 angularVelocity)
	{
		thisRigidbody.velocity = velocity;
		thisRigidbody.angularVelocity = angularVelocity;
		ghostBall.position = position;
		ghostRigidbody.position = position;
		ghostRigidbody.velocity = velocity;
		ghostRigidbody.angularVelocity = angularVelocity;
	}
	

	void BatHit( int playerId)
	{
		
		ZoccerScene.Instance.BallHitSound(thisTransform.position);
	}
}
