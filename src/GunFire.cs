/*
 * Fires repeatedly while shooting is true, one shot per shootRate seconds: Update counts a timer
 * down and calls Shoot, which spawns the shot audio object at the flare and shows the flare for
 * 0.05 s with a random spin and size.
 */
using UnityEngine;

public class GunFire : MonoBehaviour {

	public GameObject flareObject;
	private Transform flareTransform;
	public GameObject shotAudio;
	private float timeUntilShoot = 0;
	public float shootRate = 0.25f;
	public bool shooting = false;

	void OnEnable() {
		flareTransform = flareObject.transform;
	}

	void Update() {
		if( timeUntilShoot > 0 ) {
			timeUntilShoot -= Time.deltaTime;
		}
		if( shooting && timeUntilShoot <= 0 ) {
			// Adding the negative remainder keeps the average rate: with shootRate 0.25 and a
			// timer at -0.01, the next shot comes 0.24 s later.
			timeUntilShoot = shootRate + timeUntilShoot;
			Shoot();
		}
	}
	
	public void HideFlare() {
		flareObject.SetActive( false );
	}

	public void Shoot() {
		GameObject.Instantiate( shotAudio, flareTransform.position, Quaternion.identity );
		flareTransform.Rotate( 0, Random.Range( 0f, 360f ), 0 );
		float scale = Random.Range( 0.8f, 1.2f );
		flareTransform.localScale = new Vector3( scale, scale, scale );
		flareObject.SetActive( true );
		Invoke( "HideFlare", 0.05f );
	}
	
	public void StartShooting() {
		shooting = true;
		timeUntilShoot = 0;
	}
	
	public void StopShooting() {
		shooting = false;
	}
}
