/*
 * Sound node that plays the AudioSource on a GameObject argument and stays running until playback
 * stops; a missing object or AudioSource logs an error and completes the node at once.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_PlaySound : SequenceAction
{
    /// <summary>
    /// Kept from StartAction so that UpdateAction can poll whether playback has ended.
    /// </summary>
    AudioSource source;
	
	// Set up action, called when first loaded
	public SeqAct_PlaySound()
	{
		classType = "SeqAct_PlaySound";
		type = "PlaySound";
		category = "Sound";
	}

	public override void SetupNode()
	{
		numInputs = 1;
		numOutputs = 1;

		SetDefaultLinkColours();
		
		ResizeArgArray(1);
		
		actionArgs[0].name = "GO to Play Sound";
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
		
		source = actionArgs[0].ValueAsGameObject().audio;
		
		if(!source)
		{
			Debug.LogError("No AudioSource component on GO");
			actionComplete = true;		
			return;
		}
		
		source.Play();
		
		// A looping source would never stop playing, so the node completes right away and leaves
		// it running.
		if(source.loop)
		{
			actionComplete = true;
		}
	}
	
	public override void UpdateAction()
	{
		if(source && !source.isPlaying)
		{
			actionComplete = true;
		}
		
		base.UpdateAction();
	}
}
