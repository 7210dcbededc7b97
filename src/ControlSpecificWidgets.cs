/*
 * Shows the on-screen hint widgets that match the current screen and input mode.
 * SetWidgetsForControlMode first disables every group. It then enables groups chosen from
 * SceneSetup's GameplayStarted, Paused, LevelFinished and ShowControls flags and from
 * ControlManager.controlMode. It runs on enable, once more on the first Update, and on every
 * "SetHUD" or "ControlModeChanged" message.
 */
using UnityEngine;

public class ControlSpecificWidgets : MonoBehaviour
{
	public UIWidget[] introScreenPCWidgets;
	public UIWidget[] introScreenGamepadWidgets;

	public UIWidget[] pauseScreenPCWidgets;
	public UIWidget[] pauseScreenGamepadWidgets;

	public UIWidget[] gamePCWidgets;
	public UIWidget[] gameGamepadWidgets;

	public UIWidget[] levelFinishedPcWidgets;
	public UIWidget[] levelFinishedGamepadWidgets;

	public UIWidget[] pcControlWidgets;
	public UIWidget[] gamepadControlWidgets;

	/// <summary>
	/// Lets the first Update apply the widgets again, so state that changed between OnEnable and
	/// the first frame is shown.
	/// </summary>
	private bool firstUpdate = true;

	void OnEnable()
	{
		MessageManager.RegisterReceiver("SetHUD", SetWidgetsForControlMode);
		MessageManager.RegisterReceiver("ControlModeChanged", SetWidgetsForControlMode);

		SetWidgetsForControlMode();
	}

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("SetHUD", SetWidgetsForControlMode);
		MessageManager.UnregisterReceiver("ControlModeChanged", SetWidgetsForControlMode);
	}

	void Update()
	{
		if(firstUpdate)
		{
			SetWidgetsForControlMode();
			firstUpdate = false;
		}
	}

	public void SetWidgetsForControlMode()
	{
		// Clearing everything first means only the groups enabled below stay visible; in Hydra
		// mode no group is enabled, because only PC and GamePad are matched.
		DisableAll();
		
		if(!SceneSetup.GameplayStarted && !SceneSetup.Paused)
		{
			if(ControlManager.controlMode == ControlManager.ControlMode.PC)
			{
				for(int i = 0; i < introScreenPCWidgets.Length; ++i)
					introScreenPCWidgets[i].enabled = true;
			}
			else if(ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for(int i = 0; i < introScreenGamepadWidgets.Length; ++i)
					introScreenGamepadWidgets[i].enabled = true;
			}
		}
		else if(!SceneSetup.Paused && !SceneSetup.LevelFinished)
		{
			// Reached with gameplay started, not paused and not finished, because the intro test
			// failed while Paused was false.
			if(ControlManager.controlMode == ControlManager.ControlMode.PC)
			{
				for(int i = 0; i < gamePCWidgets.Length; ++i)
					gamePCWidgets[i].enabled = true;
			}
			else if(ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for(int i = 0; i < gameGamepadWidgets.Length; ++i)
					gameGamepadWidgets[i].enabled = true;
			}
		}

		// Independent of the checks above, so the pause and level-finished groups can both show if
		// both flags are set.
		if(SceneSetup.Paused)
		{
			if(ControlManager.controlMode == ControlManager.ControlMode.PC)
			{
				for(int i = 0; i < pauseScreenPCWidgets.Length; ++i)
					pauseScreenPCWidgets[i].enabled = true;
			}
			else if(ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for(int i = 0; i < pauseScreenGamepadWidgets.Length; ++i)
					pauseScreenGamepadWidgets[i].enabled = true;
			}
		}

		if(SceneSetup.LevelFinished)
		{
			if(ControlManager.controlMode == ControlManager.ControlMode.PC)
			{
				for(int i = 0; i < levelFinishedPcWidgets.Length; ++i)
					levelFinishedPcWidgets[i].enabled = true;
			}
			else if(ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for(int i = 0; i < levelFinishedGamepadWidgets.Length; ++i)
					levelFinishedGamepadWidgets[i].enabled = true;
			}
		}

		// Control hints show during unfinished gameplay when ShowControls is set, and always while
		// paused, alongside the pause widgets.
		if((SceneSetup.GameplayStarted && !SceneSetup.LevelFinished && SceneSetup.ShowControls) || SceneSetup.Paused)
		{
			if(ControlManager.controlMode == ControlManager.ControlMode.PC)
			{
				for(int i = 0; i < pcControlWidgets.Length; ++i)
					pcControlWidgets[i].enabled = true;
			}
			else if(ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for(int i = 0; i < gamepadControlWidgets.Length; ++i)
					gamepadControlWidgets[i].enabled = true;
			}
		}
		
	}

	/// <summary>
	/// Every array must be assigned: an empty array is skipped and a null one throws.
	/// </summary>
	public void DisableAll()
	{
		for(int i = 0; i < introScreenPCWidgets.Length; ++i)
			introScreenPCWidgets[i].enabled = false;

		for(int i = 0; i < introScreenGamepadWidgets.Length; ++i)
			introScreenGamepadWidgets[i].enabled = false;

		for(int i = 0; i < pauseScreenPCWidgets.Length; ++i)
			pauseScreenPCWidgets[i].enabled = false;

		for(int i = 0; i < pauseScreenGamepadWidgets.Length; ++i)
			pauseScreenGamepadWidgets[i].enabled = false;

		for(int i = 0; i < gamePCWidgets.Length; ++i)
			gamePCWidgets[i].enabled = false;

		for(int i = 0; i < gameGamepadWidgets.Length; ++i)
			gameGamepadWidgets[i].enabled = false;

		for(int i = 0; i < levelFinishedPcWidgets.Length; ++i)
			levelFinishedPcWidgets[i].enabled = false;

		for(int i = 0; i < levelFinishedGamepadWidgets.Length; ++i)
			levelFinishedGamepadWidgets[i].enabled = false;

		for(int i = 0; i < pcControlWidgets.Length; ++i)
			pcControlWidgets[i].enabled = false;

		for(int i = 0; i < gamepadControlWidgets.Length; ++i)
			gamepadControlWidgets[i].enabled = false;
	}
}
