/*
 * Switches the NGUI sprite to heldShiftSprite while either Shift key is down and back to
 * unheldShiftSprite on release, once gameplay has started. isHeld limits the swap and the
 * MakePixelPerfect resize to the frame on which the state changes.
 */
using UnityEngine;

[RequireComponent(typeof (UISprite))]
public class SetSpriteOnShift : MonoBehaviour {

	bool isHeld = false;
	UISprite uiSprite;

	public string unheldShiftSprite = "ControlInfo_Right_PC";
	public string heldShiftSprite = "ControlInfo_Right_PC-2";

	// Use this for initialization
	void OnEnable()
	{
		 uiSprite = GetComponent<UISprite>();	
	}
	
	// Update is called once per frame
	void Update () {

		if (!SceneSetup.GameplayStarted)
			return;

		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			if(!isHeld)
			{
				isHeld = true;
				uiSprite.spriteName = heldShiftSprite;
				uiSprite.MakePixelPerfect();
			}
		}
		else
		{
			if(isHeld)
			{
				isHeld = false;
				uiSprite.spriteName = unheldShiftSprite;
				uiSprite.MakePixelPerfect();
			}
		}
	}
}
