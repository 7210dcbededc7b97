/*
 * Relays PlayFootstep calls on this object to the HordeEnemy on its direct parent.
 */
using UnityEngine;

public class PumpkinFootstep : MonoBehaviour {
	
	HordeEnemy hordeEnemy;
	
	void OnEnable() {
		hordeEnemy = transform.parent.GetComponent<HordeEnemy>();
	}

	void PlayFootstep(float val) {
		hordeEnemy.PlayFootstep(val);
	}
}
