/*
 * In OnPreRender, draws another camera's render texture at this camera's pixel size, shifted one
 * camera-width right when the object's name contains Right. The rectangle is rebuilt on each
 * SettingChanged message.
 */
using UnityEngine;

public class DrawRT : MonoBehaviour 
{
	public Camera rtFromCamera;
	
	private Rect screenRect;
	private bool right;
	
	void OnEnable() 
	{
		right = name.Contains("Right");
        SetupRect();
		MessageManager.RegisterReceiver("SettingChanged", SetupRect);
	}
	
	void OnDisable()
	{
		MessageManager.UnregisterReceiver("SettingChanged", SetupRect);
	}
	
	void SetupRect()
	{
		screenRect = new Rect(right ? camera.pixelWidth : 0, 0, camera.pixelWidth, camera.pixelHeight);
	}
	
	void OnPreRender() 
	{
		Graphics.DrawTexture(screenRect, rtFromCamera.targetTexture);
    }
}
