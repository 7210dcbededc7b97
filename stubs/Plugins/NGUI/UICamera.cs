// Stand-in for the NGUI plug-in's UICamera, with the game's fake-mouse additions: holds the selection and fake-mouse state; a requested fake screen resize re-anchors every UIAnchor.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static UICamera current;
	public static GameObject selectedObject;
	public static bool useFakeMouse;
	public static Vector2 fakeMousePosition;
	public static bool FakeScreenResize;

	void Update()
	{
		if (!FakeScreenResize) return;
		FakeScreenResize = false;
		foreach (UIAnchor anchor in FindObjectsOfType<UIAnchor>()) anchor.Update();
	}
}
