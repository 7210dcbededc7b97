/*
 * On LevelStart, jumps forward from its enabled position by the distance covered during the intro,
 * then removes itself; the defaults give 2 × 13 = 26 units.
 */
using UnityEngine;

public class HordePositioning : MonoBehaviour {
	
	private Vector3 startPosition;
	public float speed = 2;
	public float introTime = 13;

	void OnEnable() {
		MessageManager.RegisterReceiver( "LevelStart", StartPosition );
		startPosition = transform.position;
	}

	void OnDisable() {
		MessageManager.UnregisterReceiver( "LevelStart", StartPosition );
	}

	void StartPosition() {
		transform.position = startPosition + ( transform.forward * introTime * speed );
		Destroy( this );
	}
}
