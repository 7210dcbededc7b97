// Stand-in for the NGUI plug-in's UIToggle: holds its checked state. A player's click flips it; in a group (group above
// 0) it checks itself and unchecks the rest of its group, and stays checked when clicked again. The click then sends
// functionName to the target (this object if none), passing the toggle, as the scene wires it; the game's own
// assignments to value send nothing.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
	public int group;
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (group == 0) value = !value;
		else
		{
			foreach (UIToggle toggle in FindObjectsOfType<UIToggle>())
				if (toggle.group == group) toggle.value = false;
			value = true;
		}
		if (!string.IsNullOrEmpty(functionName)) (target ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
