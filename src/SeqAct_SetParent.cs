/*
 * Puts a child transform under a new parent transform and completes in the same call. A missing
 * child is logged, and the action still completes.
 */
using UnityEngine;

/// <summary>
/// Sets the parent of an object for a provided GameObject
/// </summary>
[System.Serializable]
public class SeqAct_SetParent : SequenceAction 
{
	public SeqAct_SetParent()
	{
		classType 				= "SeqAct_SetParent";
		type 					= "SetParent";
		category				= "Object Manipulation";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(2);
		
		actionArgs[0].name		= "Child Xform";
		actionArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "New Parent Xform";
		actionArgs[1].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[1].takesInputAction	= true;
	}
	
	public override void StartAction()
	{
		//store the time the action started
		base.StartAction();
		
		if(actionArgs.Length == 2)
		{
			Transform tChild	= actionArgs[0].ValueAsTransform();
			Transform tParent	= actionArgs[1].ValueAsTransform();
			
			if(tChild != null)
			{
				// A null parent moves the child to the scene root. Assigning Transform.parent
				// keeps the child's world position, rotation and scale, and changes its local
				// values to match.
				tChild.parent	= tParent;
			}
			else
			{
				Debug.LogError("NULL Child Xform given to SetParent action");	
			}
			
			actionComplete = true;
		}
		else
		{
			Debug.LogError("Action " + type + " doesn't have enough actionargs");	
		}
	}
}
