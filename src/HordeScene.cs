/*
 * Controls the horde level. It swaps the intro for the start sequence on SkipIntro, starts
 * gameplay, broadcasts LevelStart, and counts ChargingGuyDied messages toward a win. A
 * ChargingGuyExploded message marks the level lost and enables the lost sequence. LoseLevel
 * broadcasts LostLevel, destroys the player's archer object and kills the other archers' heads at
 * random moments.
 */
using UnityEngine;
using System.Collections;

public class HordeScene : MonoBehaviour {

	public SwapArmSkinned[] swapArms;
	/// <summary>
	/// Winning needs exactly this many deaths, counted before any loss.
	/// </summary>
	private int numGuys = 22;
	public BalloonExploder[] balloonExploders;
	public Archer[] otherArchers;
	public PathFollower pathFollower;
	public int numDead = 0;
	private bool lost = false;
	public Sequence wonSequence;
	public Sequence lostSequence;
	public Sequence introSequence;
	public Sequence startSequence;

	void OnEnable() {
		MessageManager.RegisterReceiver( "ChargingGuyExploded", ChargingGuyExploded );
		MessageManager.RegisterReceiver( "ChargingGuyDied", ChargingGuyDied );
		MessageManager.RegisterReceiver( "SkipIntro", SkipIntro );
	}

	/// Unregister our object as a message receiver when this component is disabled.
	void OnDisable() {
		MessageManager.UnregisterReceiver( "ChargingGuyExploded", ChargingGuyExploded );
		MessageManager.UnregisterReceiver( "ChargingGuyDied", ChargingGuyDied );
		MessageManager.UnregisterReceiver( "SkipIntro", SkipIntro );
	}

	void SkipIntro() {
		introSequence.enabled = false;
		introSequence.gameObject.SetActive( false );
		startSequence.gameObject.SetActive( true );
	}

	public void SetArmsSkinned() {
	}

	public void SetArmsStatic() {
	}
	
	public void AllowControl() {
		Archer[] archers = (Archer[])FindObjectsOfType( typeof( Archer ) );
		for( int i = 0; i < archers.Length; i++ ) {
			archers[i].AllowControl();
		}
	}
	
	/// <summary>
	/// Each other archer gets a random time from 0.1 to 3 s; each frame kills the heads whose time
	/// lies in the window just passed, so each head dies once.
	/// </summary>
	public IEnumerator DoExploding() {
		System.Collections.Generic.List<float> explodeTimes = new System.Collections.Generic.List<float>( otherArchers.Length );
		for( int i = 0; i < otherArchers.Length; i++ ) {
			explodeTimes.Add( Random.Range( 0.1f, 3 ) );
		}
		float t = 0;
		float tp = 0;
		int remaining = otherArchers.Length;
		// The loop ends when all heads have died or the component is disabled.
		while( enabled && remaining > 0 ) {
			for( int i = 0; i < otherArchers.Length; i++ ) {
				if( !enabled || remaining == 0 ) {
					yield break;
				}
				// Example: with a previous time of 0.48 and a current time of 0.5, a head
				// scheduled at 0.49 dies this frame.
				if( explodeTimes[i] <= t && explodeTimes[i] > tp ) {
					otherArchers[i].head.Die();
					remaining--;
				}
			}
			tp = t;
			t += Time.deltaTime;
			yield return null;
		}
	}

	void ChargingGuyExploded() {
		lost = true;
		lostSequence.enabled = true;
	}

	void ChargingGuyDied() {
		// Deaths after a loss are not counted.
		if( lost ) {
			return;
		}
		numDead++;
		if( numDead == numGuys ) {
			wonSequence.enabled = true;
		}
	}
	
	public void StopPathFollower() {
		pathFollower.StopPath();
	}
	
	[ContextMenu( "Find All Arms" )]
	void FindAllArms() {
		// Editor menu command that fills swapArms with every SwapArmSkinned in the scene.
		swapArms = (SwapArmSkinned[])FindObjectsOfType( typeof( SwapArmSkinned ) );
	}
	
	public void StartLevel() {
		SceneSetup.CurrentSceneSetup.GameplayStart();
		MessageManager.SendMessage( "LevelStart" );
	}

	public void WinLevel() {
		MessageManager.SendMessage( "WonLevel" );
	}
	
	public void LoseLevel() {
		MessageManager.SendMessage( "LostLevel" );
		StartCoroutine( DoExploding() );
		Destroy( GameManager.PlayerArcherObject );
	}
}
