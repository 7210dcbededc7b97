/*
 * Fits the main menu to the screen shape by choosing a full-size or shrunk layout, applied at
 * Start and again on each "ResolutionChanged" message while enabled.
 */
using UnityEngine;

public class MenuAspectRatio : MonoBehaviour
{
	public UIAnchor menuAnchor;
	public Transform zombieButton;
	public Transform multiplayerButton;

	void OnEnable()
	{
		MessageManager.RegisterReceiver("ResolutionChanged",ResChanged);
	}

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("ResolutionChanged",ResChanged);
	}

	void Start()
	{
		ResChanged();
	}

	void ResChanged()
	{
		// A threshold of 1.4 separates wide screens (16:10 is 1.6, 16:9 about 1.78) from narrower
		// ones such as 4:3 (about 1.33), which get 0.75 scale, closer buttons and a 50-pixel
		// anchor offset.
		if(HUDManager.AspectRatio >= 1.4f)
		{
			menuAnchor.transform.localScale = Vector3.one;
			menuAnchor.pixelOffset = Vector2.zero;
			zombieButton.localPosition = new Vector3(180f, 300f, 0f);
			multiplayerButton.localPosition = new Vector3(-180f, 300f, 0f);
			zombieButton.localScale = Vector3.one;
			multiplayerButton.localScale = Vector3.one;
		}
		else
		{
			menuAnchor.transform.localScale = Vector3.one * 0.75f;
			menuAnchor.pixelOffset = new Vector2(0f, 50f);
			zombieButton.localPosition = new Vector3(150f, 250f, 0f);
			multiplayerButton.localPosition = new Vector3(-150f, 250f, 0f);
			zombieButton.localScale = Vector3.one * 0.75f;
			multiplayerButton.localScale = Vector3.one * 0.75f;
		}
		// Called directly so the anchor repositions now with the new pixelOffset.
		menuAnchor.Update();
	}
}
