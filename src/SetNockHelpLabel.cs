using UnityEngine;

public class SetNockHelpLabel : MonoBehaviour
{
	void OnEnable()
	{
		UILabel temp = GetComponent<UILabel>();
		temp.enabled = false;
		HUDManager.NockHelpLabel = temp;
	}
}
