/*
 * Debugging node that, when started, writes its three string arguments to the Unity console as a
 * normal message, a warning and an error, skipping any that are null or empty, and then completes
 * at once.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_Log : SequenceAction
{
	// Set up action, called when first loaded
	public SeqAct_Log()
	{
		classType = "SeqAct_Log";
		type = "Log";
		category = "Debugging";
	}

	public override void SetupNode()
	{
		numInputs = 1;
		numOutputs = 1;

		SetDefaultLinkColours();

		// Unset message slots default to empty strings, which StartAction treats as nothing to
		// log.
		ResizeArgArray(4);
		
		actionArgs[0].name = "Normal Log";
		actionArgs[0].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[0].takesInputAction = true;
		if(actionArgs[0].value == null)
		{
			actionArgs[0].value = string.Empty;
		}

		actionArgs[1].name = "Warning Log";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
		if(actionArgs[1].value == null)
		{
			actionArgs[1].value = string.Empty;
		}
	
		actionArgs[2].name = "Error Log";
		actionArgs[2].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[2].takesInputAction = true;
		if(actionArgs[2].value == null)
		{
			actionArgs[2].value = string.Empty;
		}

		actionArgs[3].name = "Pause?";
		actionArgs[3].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[3].takesInputAction = false;
		if(actionArgs[3].value == null)
		{
			actionArgs[3].value = false;
		}
	}
	
	// Action has started
	public override void StartAction()
	{	
		base.StartAction();
		
		// SetupNode sizes the array to four, so a set-up node passes this check and completes in
		// the same start; the three levels are checked separately, so one start can log at several
		// levels.
		if(actionArgs.Length > 0)
		{
			if(actionArgs[0].value != null)
			{
				string logString = actionArgs[0].ValueAsString();
				if(logString != string.Empty)
				{
					Debug.Log(logString);
				}
			}

			if(actionArgs[1].value != null)
			{
				string logString = actionArgs[1].ValueAsString();
				if(logString != string.Empty)
				{
					Debug.LogWarning(logString);
				}
			}
			
			if(actionArgs[2].value != null)
			{
				string logString = actionArgs[2].ValueAsString();
				if(logString != string.Empty)
				{
					Debug.LogError(logString);
				}
			}

			actionComplete = true;
		}
	}
}
