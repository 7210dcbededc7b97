/*
 * Each label registers itself in the HUDManager slot that matches its own name (Wrist, Elbow or
 * Shoulder label) and its parent's name (left or right anchor), then hides itself. Whenever it is
 * enabled again, it switches itself off after labelTime seconds.
 */
using UnityEngine;

public class GamepadLabel : MonoBehaviour {

	private float labelTime = 1.0f;

	// Use this for initialization
	void Awake () {
		if ( (name == "Label-Wrist") && (transform.parent.name == "Anchor-Left") ) {
			HUDManager.LeftWristLabel = gameObject;
		}
		if ( (name == "Label-Elbow") && (transform.parent.name == "Anchor-Left") ) {
			HUDManager.LeftElbowLabel = gameObject;
		}
		if ( (name == "Label-Shoulder") && (transform.parent.name == "Anchor-Left") ) {
			HUDManager.LeftShoulderLabel = gameObject;
		}
		
		if ( (name == "Label-Wrist") && (transform.parent.name == "Anchor-Right") ) {
			HUDManager.RightWristLabel = gameObject;
		}
		if ( (name == "Label-Elbow") && (transform.parent.name == "Anchor-Right") ) {
			HUDManager.RightElbowLabel = gameObject;
		}
		if ( (name == "Label-Shoulder") && (transform.parent.name == "Anchor-Right") ) {
			HUDManager.RightShoulderLabel = gameObject;
		}
		
		gameObject.SetActive(false);
	}

	void OnEnable () {
		Invoke("DisableThis", labelTime);
	}
	
	/// <summary>
	/// Cancelling here means a label turned off and on again gets a fresh full timer.
	/// </summary>
	void OnDisable () {
		CancelInvoke("DisableThis");
	}
	
	void DisableThis() {
		gameObject.SetActive(false);
	}
}
