/*
 * Runs a wave level. Waves appear one at a time with a fading label. Deaths of charging guys or
 * horde enemies count down numToKill, and clearing a wave starts the next, with a win after wave
 * 3. Any explosion loses the level, and later deaths are ignored.
 */
using UnityEngine;
using System.Collections;

public class SceneChargingGuy : MonoBehaviour {
	
	public GameObject[] waves;
	public TweenAlpha[] wavesLabels;
	
	public Sequence endGameSequence = null;
	public Sequence wonGameSequence = null;
	
	/// <summary>
	/// Starting at -1 lets Start's first StartNextWave show wave 0.
	/// </summary>
	private int currentWave = -1;
	private int numToKill = 1;
	
	private bool lostLevel = false;
	
	void OnEnable() {
		MessageManager.RegisterReceiver("ChargingGuyExploded", ChargingGuyExploded);
		MessageManager.RegisterReceiver("ChargingGuyDied", ChargingGuyDied);
		
		MessageManager.RegisterReceiver("HordeEnemyExplode", ChargingGuyExploded);
		MessageManager.RegisterReceiver("HordeEnemyDied", ChargingGuyDied);
	}
	
	void OnDisable() {
		MessageManager.UnregisterReceiver("ChargingGuyExploded", ChargingGuyExploded);
		MessageManager.UnregisterReceiver("ChargingGuyDied", ChargingGuyDied);
		
		MessageManager.UnregisterReceiver("HordeEnemyExplode", ChargingGuyExploded);
		MessageManager.UnregisterReceiver("HordeEnemyDied", ChargingGuyDied);
	}
	
	void Start() {
		StartCoroutine(StartNextWave());
	}
	
	public void ChargingGuyExploded() {
		lostLevel = true;
		MessageManager.SendMessage("LostLevel");
		
		endGameSequence.enabled = true;
	}
	
	public void ChargingGuyDied() {
		if (lostLevel) { return; }
		
		numToKill--;
		if (numToKill > 0) {
			return;
		}
		
		if (currentWave >= 3) {
			if (lostLevel) { return; }
			StartCoroutine(Win());
		} else {
			// Sets the kill count for the next wave from the one just cleared: wave 0 needs 1,
			// wave 1 needs 2, wave 2 needs 1 and wave 3 needs 2. So waves and wavesLabels need at
			// least four entries.
			if (currentWave == 0 || currentWave == 2) {
				numToKill = 2;
			} else {
				numToKill = 1;
			}
			
			StartCoroutine(StartNextWave());
		}
	}
	
	IEnumerator StartNextWave() {
		
		currentWave++;
		// wave keeps this call's index for the fade-out, in case currentWave moves on during the
		// waits.
		int wave = currentWave;
		
		TweenAlpha.Begin(wavesLabels[currentWave].gameObject, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		
		waves[currentWave].SetActive(true);
		
		yield return new WaitForSeconds(2.0f);
		TweenAlpha.Begin(wavesLabels[wave].gameObject, 1.0f, 0.0f);
	}
	
	IEnumerator Win() {
		Achievements.SetAchievement("ACH_WinBerserker");
		yield return new WaitForSeconds(0.2f);
		
		MessageManager.SendMessage("WonLevel");
		
		wonGameSequence.enabled = true;
	}
}
