// Stand-in for the NGUI plug-in's UISprite: holds its sprite name; draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = "";

	// No atlas here, so only the position is snapped to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}
