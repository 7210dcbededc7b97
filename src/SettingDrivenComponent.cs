/*
 * Enables or disables a target Behaviour from a boolean saved setting, checking on enable and
 * again on every SettingChanged message until the component is disabled.
 */
using UnityEngine;

public class SettingDrivenComponent : MonoBehaviour
{
	public Behaviour behaviour;
	public bool isSSAO = false;
	public bool isShafts = false;
	public string settingString = string.Empty;

	public void OnEnable()
	{
		MessageManager.RegisterReceiver("SettingChanged", CheckSetting);

		CheckSetting();
	}

	public void OnDisable()
	{
		MessageManager.UnregisterReceiver("SettingChanged", CheckSetting);
	}

	public void CheckSetting()
	{
		//SSAO and light shafts must also be allowed by the current scene setup
		if(SceneSetup.CurrentSceneSetup)
		{
			// When the scene disallows SSAO or light shafts, the method returns without touching
			// behaviour, which keeps whatever enabled state it already had.
			if(isSSAO && !SceneSetup.CurrentSceneSetup.useSSAO)
				return;
			
			if(isShafts && !SceneSetup.CurrentSceneSetup.useLightShafts)
				return;
		}


		behaviour.enabled = SettingsManager.GetValueBool(settingString);
	}
}
