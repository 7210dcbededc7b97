/*
 * Counts hits on a level's targets and reports the outcome through MessageManager. Hits and
 * charging-enemy explosions arrive as messages registered while the component is enabled. Reaching
 * the target count broadcasts "WonLevel"; an explosion broadcasts "LostLevel". Each outcome then
 * enables its optional Sequence.
 */
using UnityEngine;

public class SceneTargets : MonoBehaviour
{
		public int numTargets = 8;
		private int targetsHit;
		
		public Sequence endGameSequence;
		public Sequence wonGameSequence;

		private bool lostLevel;
	
		void OnEnable()
		{
				MessageManager.RegisterReceiver("TargetHit", TargetHit);

				MessageManager.RegisterReceiver("ChargingGuyExploded", ChargingGuyExploded);
				targetsHit = 0;
				
		}
		void OnDisable()
		{
				MessageManager.UnregisterReceiver("TargetHit", TargetHit);
				MessageManager.UnregisterReceiver("ChargingGuyExploded", ChargingGuyExploded);
	
		}
		void Start()
		{
				targetsHit = 0;
		}
		void TargetHit()
		{
				targetsHit++;
				// The equality test fires the win only once, on the hit that reaches the count; a
				// numTargets of zero or less is never reached, and a lost level is not won after.
				if(targetsHit == numTargets && !lostLevel){
						LevelWon();
				}
		}
		void LevelWon()
		{
				MessageManager.SendMessage("WonLevel");
				if (wonGameSequence)
						wonGameSequence.enabled = true;
		}
		
		public void ChargingGuyExploded()
		{
				lostLevel = true;
				
				MessageManager.SendMessage("LostLevel");
				
				if (endGameSequence)
						endGameSequence.enabled = true;
		}
}
