/*
 * Sets a GameObject's active state in a single call and completes at once. It logs an error
 * instead when the GameObject is missing or the argument count is not exactly three.
 */
using UnityEngine;

/// <summary>
/// Sets the provided GameObject's active state immediately	
/// </summary>
[System.Serializable]
public class SeqAct_SetActive : SequenceAction 
{
	public SeqAct_SetActive()
	{
		classType 				= "SeqAct_SetActive";
		type 					= "SetActive";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(3);
		
		actionArgs[0].name		= "GameObject";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Active State";
		actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[1].takesInputAction	= true;
		
		actionArgs[2].name		= "Recursive?";
		actionArgs[2].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[2].takesInputAction	= false;
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();
		
		if(actionArgs.Length == 3)
		{
			GameObject goActive	= actionArgs[0].ValueAsGameObject();
			
			if(goActive != null)
			{	
				if(!actionArgs[2].ValueAsBool())
				{
					// Only this object's own active flag changes; its children keep their own
					// flags.
					goActive.SetActive(actionArgs[1].ValueAsBool());
				}
			}
			else
			{
				Debug.LogError("NULL Xforms given to " + type + " action");
			}
			
			// Completion is set even after a missing GameObject, so the sequence still moves on.
			actionComplete = true;
		}
		else
		{
			Debug.LogError("Action " + type + " doesn't have enough actionargs");	
		}
	}
}
