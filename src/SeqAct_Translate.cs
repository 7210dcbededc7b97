/*
 * Moves a transform by a world-space offset, at once or over a number of seconds. StartAction
 * computes the target from the current position and completes immediately when the transform is
 * missing or the duration is zero or less. Otherwise UpdateAction lerps from start to target each
 * frame until the elapsed fraction reaches one.
 */
using UnityEngine;

/// <summary>
/// Moves a transform a specified amount over a specified number of seconds
/// </summary>
[System.Serializable]
public class SeqAct_Translate : SequenceAction 
{
	private Vector3 startPosition 	= Vector3.zero;
	private Vector3 desiredPosition = Vector3.zero;

	public SeqAct_Translate()
	{
		classType 				= "SeqAct_Translate";
		type 					= "Translate";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(3);
		
		actionArgs[0].name		= "Transform to move";
		actionArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Position to Move To";
		actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR3;
		actionArgs[1].takesInputAction	= true;
		if(actionArgs[1].value == null)
		{
			actionArgs[1].value			= Vector3.zero;
		}
		
		actionArgs[2].name		= "Secs to get there";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction	= true;
		if(actionArgs[2].value == null)
		{
			actionArgs[2].value			= 0.0f;
		}
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();
		
		if(actionArgs.Length > 2)
		{
			Transform tToMove	= actionArgs[0].ValueAsTransform();
			
			if(tToMove == null)
			{
				actionComplete	= true;
				return;
			}
			
			// World position is used, so the offset ignores the rotation of the parent and of the
			// object.
			startPosition		= tToMove.position;
			// A start of (1,0,0) with an offset of (0,2,0) gives a target of (1,2,0).
			desiredPosition		= startPosition + actionArgs[1].ValueAsVector3();
			
			//for when the duration is zero
			if(actionArgs[2].ValueAsFloat() <= 0.0f)
			{
				if(tToMove != null)
				{
					tToMove.position	= desiredPosition;
				}
				
				actionComplete = true;
			}	
		}
		else
		{
			Debug.LogError("Action " + type + " doesn't have enough actionargs");	
		}
	}
	
	public override void UpdateAction()
	{
		base.UpdateAction();
		
		//the percentage of time passed
		float	percentage = 0.0f;
		
		// With a 4 second duration, at 1 second the fraction is 0.25, so the earlier example sits
		// at (1,0.5,0).
		if(!actionComplete)
		{	
			//calculate time left
			percentage	= Mathf.Clamp01((Time.time - timeStarted) / actionArgs[2].ValueAsFloat());
			
			actionArgs[0].ValueAsTransform().position 		= Vector3.Lerp(startPosition, desiredPosition, percentage);
		}
		
		//see if time's up
		if(percentage >= 1.0f)
		{
			actionComplete		= true;	
		}
	}
}
