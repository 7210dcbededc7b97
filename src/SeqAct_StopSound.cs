/*
 * Sound node that stops the AudioSource on a GameObject argument and completes in the same start;
 * a missing object or AudioSource logs an error and still completes the node.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_StopSound : SequenceAction
{	
	// Set up action, called when first loaded
	public SeqAct_StopSound()
	{
		classType = "SeqAct_StopSound";
		type = "StopSound";
		category = "Sound";
	}

	public override void SetupNode()
	{
		numInputs = 1;
		numOutputs = 1;

		SetDefaultLinkColours();
		
		ResizeArgArray(1);
		
		actionArgs[0].name = "GO to Stop Sound";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;
	}
	
	// Action has started
	public override void StartAction()
	{	
		base.StartAction();
		
		if(!actionArgs[0].ValueAsGameObject())
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		AudioSource source = actionArgs[0].ValueAsGameObject().audio;
		
		if(!source)
		{
			Debug.LogError("No AudioSource component on GO");
			actionComplete = true;		
			return;
		}
		
		// Stopping needs no waiting, so completion follows straight after.
		source.Stop();
		
		actionComplete = true;
	}
}
