/*
 * Copies position, rotation and scale from one transform onto another in a single call and
 * completes at once. It works in world or local space depending on the flag. There is no
 * interpolation, so the action never spans several frames.
 */
using UnityEngine;

/// <summary>
/// Sets a transform to have a new position, rotation and scale that it copies from
/// the provided transform.
/// </summary> 
[System.Serializable]
public class SeqAct_SetTransform : SequenceAction 
{
	/// <summary>
	/// These hold references to the scene transforms, not snapshots; startTransform is the one that
	/// gets changed.
	/// </summary>
	private Transform startTransform;	
	private Transform desiredTransform;
	
	public SeqAct_SetTransform()
	{
		classType 				= "SeqAct_SetTransform";
		type 					= "SetTransform";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(3);
		
		actionArgs[0].name		= "Transform to Set";
		actionArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Set Local Position";
		actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[1].takesInputAction	= false;
		if(actionArgs[1].value == null)
		{
			actionArgs[1].value		= false;		
		}
		
		actionArgs[2].name		= "Transform to Copy";
		actionArgs[2].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[2].takesInputAction	= true;
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();	
		
		//get the transforms
		startTransform	= actionArgs[0].ValueAsTransform();	
		desiredTransform= actionArgs[2].ValueAsTransform();
		
		// If either transform is missing, the action completes without changing anything.
		if(startTransform == null || desiredTransform == null)
		{
			actionComplete						= true;
			return;
		}
		
		if(actionArgs.Length > 2)
		{
			if(!actionArgs[1].ValueAsBool())
			{
				startTransform.position 		= desiredTransform.position;
				startTransform.rotation			= desiredTransform.rotation;
				// Scale is copied as localScale in both branches.
				startTransform.localScale		= desiredTransform.localScale;
			}
			else
			{
				// Local values are relative to each object's own parent, so two objects with
				// different parents can end up in different world places.
				startTransform.localPosition	= desiredTransform.localPosition;
				startTransform.localRotation	= desiredTransform.localRotation;
				startTransform.localScale		= desiredTransform.localScale;
			}
			
			actionComplete						= true;
		}
		else
		{
			Debug.LogError("action " + type + " doesn't have enough actionargs");
		}
	}
}
