/*
 * Switches a character between skinned and static arm and bow objects, or hides all four.
 */
using UnityEngine;

public class SwapArmSkinned : MonoBehaviour {
	
	/// <summary>
	/// Each method calls SetActive on all four references.
	/// </summary>
	public GameObject skinnedArms;
	public GameObject staticArms;
	
	public GameObject skinnedBows;
	public GameObject staticBow;
	
	void Start () {
	}
	
	public void ShowSkinnedArms() {
		staticArms.SetActive(false);
		skinnedArms.SetActive(true);
		staticBow.SetActive(false);
		skinnedBows.SetActive(true);
	}
	
	public void ShowStaticArms() {
		skinnedArms.SetActive(false);
		staticArms.SetActive(true);
		skinnedBows.SetActive(false);
		staticBow.SetActive(true);
	}
	
	public void HideEverything() {
		skinnedArms.SetActive(false);
		staticArms.SetActive(false);
		skinnedBows.SetActive(false);
		staticBow.SetActive(false);
	}
}
