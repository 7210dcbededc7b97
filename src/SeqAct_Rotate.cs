/*
 * Turns a transform toward a target rotation over a set duration. The target comes either from
 * another transform or from Euler angles. SetupNode sets up five arguments and calls SetForType so
 * the target slot's type matches the chosen mode. StartAction finds the target and records the
 * start rotation, then UpdateAction slerps between the two each frame until the elapsed fraction
 * reaches one. A duration of zero or less, or a missing transform to rotate, is handled entirely
 * in StartAction by snapping at once and completing.
 */
using UnityEngine;

/// <summary>
/// Rotates a transform to a new rotation over a specified number of seconds
/// </summary>
[System.Serializable]
public class SeqAct_Rotate : SequenceAction 
{
	/// <summary>
	/// Captured in StartAction in world or local space, following the "Set Local Rotation" flag, so
	/// UpdateAction interpolates in the same space it writes to.
	/// </summary>
	private Quaternion 	startRotation 		= Quaternion.identity;
	private Quaternion 	desiredRotation 	= Quaternion.identity;
	
	private string[]	possibleTypes		= new string[2] {"TRANSFORM", "VECTOR3"};

	public SeqAct_Rotate()
	{
		classType 				= "SeqAct_Rotate";
		type 					= "Rotate";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(5);
		
		actionArgs[0].name		= "Transform to rotate";
		actionArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Set Local Rotation";
		actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[1].takesInputAction	= false;
		// Defaults are written only when a slot holds no value, so a value already set is kept if
		// SetupNode runs again.
		if(actionArgs[1].value == null)
		{
			actionArgs[1].value		= false;
		}
		
		actionArgs[2].name		= "Move To XForm or Vec3?";
		actionArgs[2].attributeType = ObjectAttribute.Type.INT;
		actionArgs[2].takesInputAction	= false;
		if(actionArgs[2].value == null)
		{
			// Mode 1 reads the target as Euler angles; mode 0 reads it from a transform.
			actionArgs[2].value 	= 1;
		}
		
		actionArgs[3].name		= "Rotation to rotate To";
		actionArgs[3].attributeType = ObjectAttribute.Type.VECTOR3;
		actionArgs[3].takesInputAction	= true;
		if(actionArgs[3].value == null)
		{
			actionArgs[3].value		= Vector3.zero;
		}
		
		actionArgs[4].name		= "Rotation Duraction (secs)";
		actionArgs[4].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[4].takesInputAction	= true;
		if(actionArgs[4].value == null)
		{
			actionArgs[4].value	= 0.0f;
		}
		
		// Runs after the defaults so the target slot's attribute type follows the mode value just
		// settled.
		SetForType();
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();
		
		if(actionArgs.Length > 4)
		{
			Transform tToMove = actionArgs[0].ValueAsTransform();
			
			//the type of object to move to
			if(actionArgs[2].ValueAsInt() == 0)
			{
				if(actionArgs[3].ValueAsTransform() == null)
				{
					actionComplete	= true;
					return;	
				}
				
				desiredRotation	= actionArgs[3].ValueAsTransform().rotation;
			}
			else
			{	
				// Euler angles are in degrees, so (0, 90, 0) gives a quarter turn about the Y
				// axis.
				desiredRotation	= Quaternion.Euler(actionArgs[3].ValueAsVector3());
			}
			
			//for when the duration is zero or there is no transform to rotate
			if(actionArgs[4].ValueAsFloat() <= 0.0f || tToMove == null)
			{
				if(tToMove != null)
				{	
					if(!actionArgs[1].ValueAsBool())
					{
						tToMove.rotation		= desiredRotation;
					}
					else
					{
						tToMove.localRotation	= desiredRotation;
					}
				}
				
				actionComplete = true;
				return;
			}
			
			//store the start rotation
			if(!actionArgs[1].ValueAsBool())
			{
				startRotation	= tToMove.rotation;
			}
			else
			{
				startRotation	= tToMove.localRotation;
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
		// While running, the fraction is elapsed time over duration, clamped to 0..1: with a 2
		// second duration, 0.5 seconds in gives 0.25, a quarter of the way along the slerp. Once
		// complete, percentage stays 0 and nothing is written.
		if(!actionComplete)
		{	
			//calculate time left
			percentage	= Mathf.Clamp01((Time.time - timeStarted) / actionArgs[4].ValueAsFloat());
			
			if(!actionArgs[1].ValueAsBool())
			{
				actionArgs[0].ValueAsTransform().rotation		= Quaternion.Slerp(startRotation, desiredRotation, percentage);
			}
			else
			{
				actionArgs[0].ValueAsTransform().localRotation	= Quaternion.Slerp(startRotation, desiredRotation, percentage);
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
		// Any mode other than 0 or 1 is reset to 1, so a stored 2 becomes the Euler-angle mode.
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
