/*
 * Runs a timed balloon level. Start shows the intro sequence, and a SkipIntro message swaps it for
 * the start sequence. StartGameplay launches BalloonScale, which grows the balloon and drains the
 * health slider over timeLimit seconds. Running out of time or a head hit loses the level. RopeHit
 * wins it unless the loss already happened, and the number of ChargingGuyDied messages decides an
 * achievement.
 */
using UnityEngine;
using System.Collections;

public class HangmanScene : MonoBehaviour {

	public Transform balloon;
	public GameObject balloonParticlesGO;
	public AudioSource balloonPop;
	public float timeLimit = 10;
	public float minScale = 0.5f;
	public float maxScale = 1.5f;
	private Vector3 startPos = new Vector3( 0, 1.785952f, -0.0168048f );
	private Vector3 endPos = new Vector3( 0, 2, -0.0168048f );
	private bool ropeHit = false;
	private bool lostLevel = false;
	public UISlider healthPanel;
	public delegate void HealthChanged( float health );
	public HealthChanged healthChangedCallback;
	public bool headHit = false;
	public Sequence introSequence;
	public Sequence startSequence;
	private int numGuysKilled = 0;

	void OnEnable() {
		numGuysKilled = 0;
		MessageManager.RegisterReceiver( "SkipIntro", SkipIntro );
		MessageManager.RegisterReceiver( "ChargingGuyDied", GuyDied );
	}

	/// Unregister our object as a message receiver when this component is disabled.
	void OnDisable() {
		MessageManager.UnregisterReceiver( "SkipIntro", SkipIntro );
		MessageManager.UnregisterReceiver( "ChargingGuyDied", GuyDied );
	}

	// Use this for initialization
	void Start() {
		introSequence.gameObject.SetActive( true );
	}

	public void StartGameplay() {
		SceneSetup.CurrentSceneSetup.GameplayStart();
		StartCoroutine( BalloonScale() );
	}

	void SkipIntro() {
		introSequence.enabled = false;
		introSequence.gameObject.SetActive( false );
		startSequence.gameObject.SetActive( true );
	}

	IEnumerator BalloonScale() {
		float timeStarted = Time.time;
		float progress = 0;
		while( progress < 1 ) {
			if( ropeHit ) {
				yield break;
			}
			// A head hit ends the wait at once and falls through to the losing steps below.
			if( headHit ) {
				progress = 1;
				break;
			}
			if( !SceneSetup.Paused ) {
				// Example: timeLimit 10 and 5 s elapsed give progress 0.5, a balloon scale of 1.0
				// between 0.5 and 1.5, and health 0.5.
				progress = (Time.time - timeStarted) / timeLimit;
				if( progress > 1 ) {
					break;
				}
				balloon.localScale = Vector3.one * Mathf.Lerp( minScale, maxScale, progress );
				healthPanel.value = 1 - progress;
				if( healthChangedCallback != null ) healthChangedCallback( healthPanel.value );
			}
			yield return 0;
		}
		if( ropeHit ) {
			yield break;
		}
		lostLevel = true;
		MessageManager.SendMessage( "LostLevel" );
		progress = 1;
		balloonPop.Play();
		healthPanel.value = 0;
		if( healthChangedCallback != null ) healthChangedCallback( 0 );
		balloonParticlesGO.SetActive( true );
		balloon.gameObject.SetActive( false );
	}

	public void RopeHit() {
		// Setting this also makes BalloonScale stop at its next check without running the losing
		// steps.
		ropeHit = true;
		if( !lostLevel ) {
			if( numGuysKilled >= 2 ) {
				Achievements.SetAchievement( "ACH_Hangman2Guys" );
			}
			MessageManager.SendMessage( "WonLevel" );
			StopCoroutine( "BalloonScale" );
			balloon.localScale = Vector3.one * minScale;
		}
	}
	
	void GuyDied() {
		numGuysKilled++;
	}
}
