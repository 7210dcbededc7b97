/*
 * Shrinks and shifts the multiplayer left panel on narrower screens, applied at Start and on each
 * "ResolutionChanged" message while enabled.
 */
using UnityEngine;

public class MultiplayerMenuAspectRatio : MonoBehaviour
{
	public UIPanel leftPanel;

	void OnEnable()
	{
		MessageManager.RegisterReceiver("ResolutionChanged",new MessageManager.ReceiveMessage(ResChanged));
	}

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("ResolutionChanged",new MessageManager.ReceiveMessage(ResChanged));
	}

	void Start()
	{
		ResChanged();
	}

	void ResChanged()
	{
		if(HUDManager.AspectRatio < 1.7f)
		{
			// Maps aspect 1.3 to 1.7 onto t 0 to 1: at 1.5, t is 0.5, giving x -25 and scale 0.8;
			// below 1.3 the clamp holds them at -50 and 0.6.
			float t = Mathf.Clamp01((HUDManager.AspectRatio - 1.3f) / (0.4f));
			leftPanel.transform.localPosition = new Vector3(Mathf.Lerp(-50f, 0f, t), 0f, 0f);
			leftPanel.transform.localScale = Vector3.Lerp(new Vector3(0.6f, 0.6f, 0.6f), Vector3.one, t);
		}
		else
		{
			leftPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
			leftPanel.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
