/*
 * Runs two timers from Start: particle emission stops after emissionTime seconds, and the object
 * is destroyed after destroyTime seconds.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {

	public ParticleSystem thisParticleSystem;
	public float emissionTime = 5f;
	public float destroyTime = 10f;
	
	void OnEnable(){
		// Falls back to the particle system on this object when none is assigned.
		if(thisParticleSystem == null){
			thisParticleSystem = particleSystem;
		}
	}

	// Use this for initialization
	void Start () {
		
		// Stop emission after emissionTime seconds
		StartCoroutine(StopEmission(emissionTime));
		
		// Destroy after destroyTime seconds
		StartCoroutine(DestroyObject(destroyTime));
	
	}
	
	IEnumerator StopEmission(float timeToStop){
		yield return new WaitForSeconds(timeToStop);
		thisParticleSystem.enableEmission = false;
	}
	
	IEnumerator DestroyObject(float timeToStop){
		yield return new WaitForSeconds(timeToStop);
		Destroy(this.gameObject);
	}
}
