// Stand-in for the NGUI plug-in's UIButtonMessage: a scene's wiring from a button to a handler; a click on an enabled button sends functionName to the target (this object if none), passing the button.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
