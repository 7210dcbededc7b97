/*
 * Plays a random impact clip at the first contact point when a touching collision moves faster
 * than minImpact, with volume equal to the relative speed, then mutes this component for
 * timeBetweenSounds.
 */
using UnityEngine;
using System.Collections;

public class ImpactEffects : MonoBehaviour {
	private const float minImpact = 0.1f;
	private const float minImpactSqr = minImpact * minImpact;
	private const float timeBetweenSounds = 0.2f;
	/// <summary>
	/// Static, so every instance draws from one shared count; each sound spends one, and nothing in
	/// this class adds any back.
	/// </summary>
	public static int NumAllowedSounds = 10;
	public AudioClip[] impactSounds;
	private bool ignoringSound = false;

	private void OnCollisionStay( Collision collisionInfo )
	{
		if( NumAllowedSounds <= 0 || ignoringSound || collisionInfo.contacts.Length <= 0 )
			return;

		float sqrMag = collisionInfo.relativeVelocity.sqrMagnitude;
		if( sqrMag - minImpactSqr <= 0 )
			return;

		NumAllowedSounds--;
		if(NumAllowedSounds < 0)
			NumAllowedSounds = 0;
		AudioSource.PlayClipAtPoint( impactSounds[Random.Range( 0, impactSounds.Length )], collisionInfo.contacts[0].point, Mathf.Sqrt( sqrMag ) );
		StartCoroutine( PostImpactIgnore() );
	}

	private IEnumerator PostImpactIgnore()
	{
		ignoringSound = true;
		yield return new WaitForSeconds( timeBetweenSounds );
		ignoringSound = false;
	}
}
