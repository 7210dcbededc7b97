/*
 * Spawns this player's archer on start: the host at the origin, a client six units along z and
 * turned 180 degrees about y.
 */
using UnityEngine;

public class MultiplayerBattleSetup : MultiplayerSetup {
	
	void Start () {
		if ( TNManager.isHosting ) {
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity, true);
		} else {
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, new Vector3(0f, 0f, 6f), Quaternion.Euler(0f, 180f, 0f), true);
		}
	}
}
