/*
 * Scores an arrow hit on a round target by its distance from the centre, reported through
 * ArrowHit. Only the first hit counts: it detaches the target and sends TargetHit. For the
 * player's archer, it also updates achievements, stats and analytics and shows a label. Until that
 * hit, a coroutine keeps the rigidbody awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoundTarget : MonoBehaviour {
	
	/// <summary>
	/// Radii are checked in array order, and the first one larger than the hit distance gives the
	/// ring. With radii listed innermost first, that is the smallest ring containing the hit.
	/// </summary>
	public float[] radii = null;
	
	public Vector3 offset = Vector3.zero;
	
	public Vector3 cirlceAxisUp = Vector3.up;
	public Vector3 cirlceAxisRight = Vector3.right;
	
	List<Vector3> hitPoints = new List<Vector3>();
	
	private bool hasHit = false;
	
	private Rigidbody thisRigidbody = null;

	void OnDrawGizmos() {
		for (int i = 0; i < radii.Length; i++) {
			DebugDraw.GizmosCircle(
					transform.TransformPoint(offset),
					radii[i],
					transform.TransformDirection(cirlceAxisUp),
					transform.TransformDirection(cirlceAxisRight),
					30,
					i % 2 == 0 ? Color.yellow : Color.blue
				);
		}
		for (int i = 0; i < hitPoints.Count; i++) {
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(transform.TransformPoint(hitPoints[i]), 0.02f);
		}
	}
	
	private void OnEnable() {
		thisRigidbody = rigidbody;
		// A zero sleep velocity stops low speed from putting the body to sleep; Start still wakes
		// it each second until a hit.
		thisRigidbody.sleepVelocity = 0.0f;
	}
	
	private IEnumerator Start() {
		while (hasHit == false && enabled == true) {
			if (thisRigidbody.IsSleeping()) {
				thisRigidbody.WakeUp();
			}
			
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	public void ArrowHit(Archer parentArcher, Vector3 localHitPosition) {
		if (hasHit) {
			return;
		}
		hasHit = true;
		MessageManager.SendMessage("TargetHit");
		
		// Detaching happens for any archer, before the player check.
		transform.parent = null;
		
		if (parentArcher != GameManager.PlayerArcher) {
			return;
		}
		
		if ((GameManager.Steam == true) && (Achievements.GetAchievement("ACH_HitATarget") == false)) {
			Achievements.SetAchievement("ACH_HitATarget");
		}
		
		Vector3 worldHitPosition = transform.TransformPoint(localHitPosition);
		
		float distance = Vector3.Distance(worldHitPosition, transform.TransformPoint(offset));
		
		// Two static slots, shared by all targets, hold recent player hit times. If both fall
		// within 3 seconds, this is the third hit in that window, as with hits at 10.0 and 11.0
		// and then one at 12.5. The older slot then takes the current time.
		if (Archer.LastArrowHitTime1 > Time.time - 3.0f && Archer.LastArrowHitTime2 > Time.time - 3.0f) {
			Achievements.SetAchievement("ACH_Impossible");
		}
		
		if (Archer.LastArrowHitTime1 < Archer.LastArrowHitTime2) {
			Archer.LastArrowHitTime1 = Time.time;
		} else {
			Archer.LastArrowHitTime2 = Time.time;
		}
		
		string label = string.Empty;
		// Radii {0.1, 0.2, 0.3} and distance 0.15 give index 1, "Ring 1". An index above 4, or a
		// miss beyond every radius, leaves the label empty, but the text is still created.
		for (int i = 0; i < radii.Length; i++){
			if (radii[i] > distance) {
				if (i == 0) { 
					Stats.IncrementStat("TargetHit_0", 1);
					Analytics.LogSEG(Analytics.Stats.TargetHit, 0);
					Achievements.SetAchievement("ACH_Bullseye");
					label = "BULLSEYE!";
				}
				if (i == 1) {
					Stats.IncrementStat("TargetHit_1", 1);
					Analytics.LogSEG(Analytics.Stats.TargetHit, 1);
					label = "Ring 1"; 
				}
				if (i == 2) {
					Stats.IncrementStat("TargetHit_2", 1);
					Analytics.LogSEG(Analytics.Stats.TargetHit, 2);
					label = "Ring 2"; 
				}
				if (i == 3) { 
					Stats.IncrementStat("TargetHit_3", 1);
					Analytics.LogSEG(Analytics.Stats.TargetHit, 3);
					label = "Ring 3"; 
				}
				if (i == 4) { 
					Stats.IncrementStat("TargetHit_4", 1);
					Analytics.LogSEG(Analytics.Stats.TargetHit, 4);
					label = "Ring 4"; 
				}
			
				break;
			}
		}
		
		ObjectManager.CreateTargetHitText(worldHitPosition, label);
	}
}
