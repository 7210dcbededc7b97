using UnityEngine;

/// <summary>
/// Sets a transform's local scale over a specified number of seconds
/// </summary>
[System.Serializable]
public class SeqAct_SetScale : SequenceAction 
{
	private Vector3 startScale 		= Vector3.zero;
	private Vector3 desiredScale	= Vector3.zero;
	
	private string[]	possibleTypes		= new string[2] {"TRANSFORM", "VECTOR3"};

	public SeqAct_SetScale()
	{
		classType 				= "SeqAct_SetScale";
		type 					= "SetScale";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(4);
		
		actionArgs[0].name		= "Transform";
		actionArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[0].takesInputAction = true;
		
		actionArgs[1].name		= "Set To XForm or Scale?";
		actionArgs[1].attributeType = ObjectAttribute.Type.INT;
		actionArgs[1].takesInputAction	= false;
		if(actionArgs[1].value == null)
		{
			actionArgs[1].value 	= 1;
		}		
		
		actionArgs[2].name		= "Desired Scale";
		actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR3;
		actionArgs[2].takesInputAction	= true;
		if(actionArgs[2].value == null)
		{
			actionArgs[2].value		= Vector3.zero;
		}

		actionArgs[3].name		= "Duration (secs)";
		actionArgs[3].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[3].takesInputAction	= true;
		if(actionArgs[3].value == null)
		{
			actionArgs[3].value	= 0.0f;
		}
		
		SetForType();
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();
		
		if(actionArgs.Length > 3)
		{
			Transform tToMove 	= actionArgs[0].ValueAsTransform();
			
			//the type of object to take the scale from
			if(actionArgs[1].ValueAsInt() == 0)
			{
				if(actionArgs[2].ValueAsTransform() == null)
				{
					actionComplete	= true;
					return;
				}
				
				desiredScale		= actionArgs[2].ValueAsTransform().localScale;
			}
			else
			{	
				desiredScale		= actionArgs[2].ValueAsVector3();
			}

			//for when the duration is zero or there is no transform to scale
			if(actionArgs[3].ValueAsFloat() <= 0.0f || tToMove == null)
			{
				if(tToMove != null)
				{	
					tToMove.localScale = desiredScale;
				}
				
				actionComplete = true;
				return;
			}
			
			//store the start scale
			startScale	= tToMove.localScale;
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
		if(!actionComplete)
		{	
			//calculate time left
			percentage	= Mathf.Clamp01((Time.time - timeStarted) / actionArgs[3].ValueAsFloat());
			
			actionArgs[0].ValueAsTransform().localScale 		= Vector3.Lerp(startScale, desiredScale, percentage);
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
		switch(actionArgs[1].ValueAsInt())
		{
			case 0:
				actionArgs[2].attributeType = ObjectAttribute.Type.TRANSFORM;
			break;
			case 1:
				actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR3;
			break;
			default:
				actionArgs[1].value = 1;
				actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR3;
			break;
		}
	}
}
