using UnityEngine;

public class PumpkinFootstep : MonoBehaviour {
	
	HordeEnemy he;
	
	void OnEnable() {
		he = transform.parent.GetComponent<HordeEnemy>();
	}

	void PlayFootstep(float val) {
		he.PlayFootstep(val);
	}
}
