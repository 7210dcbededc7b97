/*
 * Registers this object's UILabel as HUDManager.NockHelpLabel, starting it hidden.
 */
using UnityEngine;

public class SetNockHelpLabel : MonoBehaviour
{
	void OnEnable()
	{
		UILabel nockHelpLabel = GetComponent<UILabel>();
		nockHelpLabel.enabled = false;
		HUDManager.NockHelpLabel = nockHelpLabel;
	}
}
