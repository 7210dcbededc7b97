/*
 * Moves a transform to a target position over a set duration. The target comes either from another
 * transform's position or from a Vector3. SetupNode builds five arguments and calls SetForType so
 * the target slot's type follows the mode. StartAction finds the target and records the start
 * position, and UpdateAction lerps between them each frame until the elapsed fraction reaches one.
 * A duration of zero or less, or no transform to move, snaps and completes inside StartAction.
 */
using UnityEngine;

/// <summary>
/// Moves a transform a new position over a specified number of seconds
/// </summary>
[System.Serializable]
public class SeqAct_SetPosition : SequenceAction 
{
	/// <summary>
	/// Recorded in world or local space according to the "Set Local Position" flag, so the lerp
	/// runs in the same space it writes to.
	/// </summary>
	private Vector3 startPosition 	= Vector3.zero;
	private Vector3 desiredPosition = Vector3.zero;
	
	private string[]	possibleTypes		= new string[2] {"TRANSFORM", "VECTOR3"};

	public SeqAct_SetPosition()
	{
		classType 				= "SeqAct_SetPosition";
		type 					= "SetPosition";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(5);
		
		actionArgs[0].name		= "Transform to move";
		actionArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Set Local Position";
		actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[1].takesInputAction	= false;
		// Defaults fill only empty slots, so a value already set is kept when SetupNode runs
		// again.
		if(actionArgs[1].value == null)
		{
			actionArgs[1].value		= false;
		}
		
		actionArgs[2].name		= "Move To XForm or Pos?";
		actionArgs[2].attributeType = ObjectAttribute.Type.INT;
		actionArgs[2].takesInputAction	= false;
		if(actionArgs[2].value == null)
		{
			// Mode 1 reads the target as a Vector3; mode 0 reads it from a transform.
			actionArgs[2].value 	= 1;
		}		
		
		actionArgs[3].name		= "Position to Move To";
		actionArgs[3].attributeType = ObjectAttribute.Type.VECTOR3;
		actionArgs[3].takesInputAction	= true;
		if(actionArgs[3].value == null)
		{
			actionArgs[3].value		= Vector3.zero;
		}
		
		actionArgs[4].name		= "Translation duration (secs)";
		actionArgs[4].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[4].takesInputAction	= true;
		if(actionArgs[4].value == null)
		{
			actionArgs[4].value	= 0.0f;
		}
		
		// Called last so the target slot's type matches the mode value after the defaults.
		SetForType();
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();
		
		if(actionArgs.Length > 4)
		{
			Transform tToMove 	= actionArgs[0].ValueAsTransform();
			
			//the type of object to move to
			if(actionArgs[2].ValueAsInt() == 0)
			{
				if(actionArgs[3].ValueAsTransform() == null)
				{
					actionComplete	= true;
					return;
				}
				
				// In transform mode the target's world position is taken once, here; later
				// movement of that transform is not followed.
				desiredPosition	= actionArgs[3].ValueAsTransform().position;
			}
			else
			{	
				desiredPosition	= actionArgs[3].ValueAsVector3();
			}
			
			//for when the duration is zero or there is no transform to move
			if(actionArgs[4].ValueAsFloat() <= 0.0f || tToMove == null)
			{
				if(tToMove != null)
				{	
					if(!actionArgs[1].ValueAsBool())
					{
						tToMove.position		= desiredPosition;
					}
					else
					{
						tToMove.localPosition	= desiredPosition;
					}
				}
				
				actionComplete = true;
				return;
			}
			
			//store the start position
			if(!actionArgs[1].ValueAsBool())
			{
				startPosition	= tToMove.position;
			}
			else
			{
				startPosition	= tToMove.localPosition;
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
		// Start (0,0,0), target (10,0,0) and a 2 second duration give a fraction of 0.25 at 0.5
		// seconds, which places the object at (2.5,0,0). A completed action leaves percentage at 0
		// and writes nothing.
		if(!actionComplete)
		{	
			//calculate time left
			percentage	= Mathf.Clamp01((Time.time - timeStarted) / actionArgs[4].ValueAsFloat());
			
			if(!actionArgs[1].ValueAsBool())
			{
				actionArgs[0].ValueAsTransform().position 		= Vector3.Lerp(startPosition, desiredPosition, percentage);
			}
			else
			{
				actionArgs[0].ValueAsTransform().localPosition	= Vector3.Lerp(startPosition, desiredPosition, percentage);
			}
		}
		
		//see if time's up
		if(percentage >= 1.0f)
		{
			actionComplete		= true;	
		}
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
	}
	
	
	//adjusts the possible objects based on the selected type
	private void SetForType()
	{
		// Values other than 0 or 1 are reset to 1 and use the Vector3 mode.
		switch(actionArgs[2].ValueAsInt())
		{
			case 0:
				actionArgs[3].attributeType = ObjectAttribute.Type.TRANSFORM;
			break;
			case 1:
				actionArgs[3].attributeType = ObjectAttribute.Type.VECTOR3;
			break;
			default:
				actionArgs[2].value = 1;
				actionArgs[3].attributeType = ObjectAttribute.Type.VECTOR3;
			break;
		}
	}
}
