using UnityEngine;

// Like NGUI's UIButtonMessage, but the message carries a string parameter: when clicked, sends
// functionName(param) to the target (this object if none is set).
public class UIButtonMessageParam : MonoBehaviour {

	public GameObject target;
	public string functionName;
	public string param;

	void OnClick() {
		if(string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
	}
}
