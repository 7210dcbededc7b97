/*
 * Once a second, checks whether the chosen axis points below horizontal: up when useUpDir is set,
 * forward otherwise. The first time it does, it grants the table-flip achievement and the loop
 * stops.
 */
using UnityEngine;
using System.Collections;

public class TableFlip : MonoBehaviour {
	
	public bool useUpDir = false;
	
	private Transform thisTransform = null;
	
	private bool flipped = false;
	
	void OnEnable () {
		thisTransform = transform;
	}
	
	IEnumerator Start () {
		while (flipped == false) {
			yield return new WaitForSeconds(1.0f);

			if (useUpDir == true) {
				if (thisTransform.up.y < 0.0f) {
					Achievements.SetAchievement("ACH_FlipTable");
					flipped = true;
				}
			} else {
				if (thisTransform.forward.y < 0.0f) {
					Achievements.SetAchievement("ACH_FlipTable");
					flipped = true;
				}
			}
		}
	}
}
