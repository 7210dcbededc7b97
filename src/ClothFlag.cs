/*
 * Checks the child InteractiveCloth once a second and grants the flag achievement the first time
 * it is torn, then stops checking.
 */
using UnityEngine;
using System.Collections;

public class ClothFlag : MonoBehaviour {

	private InteractiveCloth interactiveCloth;

	void OnEnable(){
		interactiveCloth = GetComponentInChildren<InteractiveCloth>();
	}

	// Use this for initialization
	IEnumerator Start () {

		while(this.enabled){

			if(interactiveCloth.isTeared){

				Achievements.SetAchievement("ACH_DestroyFlag");
				yield break;

			}

			yield return new WaitForSeconds(1f);
		}
	
	}
}
