using UnityEngine;

public class BalloonExploder : MonoBehaviour
{
	public GameObject explodeParticles;		// Particle effect
	public GameObject balloon;				// Balloon objects

	// Exploded by archer
	public void Explode()
	{
		Invoke( "DoExplode", UnityEngine.Random.Range( 0f, 3f ) );
	}

	// Create particles and deactivate
	private void DoExplode()
	{
		Instantiate( explodeParticles, balloon.transform.position, explodeParticles.transform.rotation );
		balloon.SetActive( false );
	}
}
