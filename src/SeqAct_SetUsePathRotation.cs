/*
 * Sets the usePathRotation flag on a GameObject's PathFollower component from a bool argument, and
 * completes in the same call. A missing GameObject or a missing PathFollower is logged with the
 * parent sequence's name, and the method returns before writing.
 */
using UnityEngine;

/// <summary>
/// This action sets a flag to determine whether a rotation should follow the direction of the
/// currently followed path waypoints
/// </summary>
[System.Serializable]
public class SeqAct_SetUsePathRotation : SequenceAction 
{
	public SeqAct_SetUsePathRotation()
	{
		classType 				= "SeqAct_SetUsePathRotation";
		type 					= "SetUsePathRotation";
		category				= "Pathing";
	}
	
	public override void SetupNode()
	{
		numInputs 				= 1;
		numOutputs 				= 1;
		SetDefaultLinkColours();
		ResizeArgArray(2);
		boxHeight				= 80.0f;
		
		actionArgs[0].name		= "Follower";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Use Path Rotation";
		actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[1].takesInputAction	= false;
	}
	
	public override void StartAction()
	{
		base.StartAction();	
		
		GameObject goFollower	= actionArgs[0].ValueAsGameObject();
		
		if(goFollower == null)
		{
			Debug.LogError("No GameObject assigned as the Follower in the Sequence attached to " + parentSequence.name);	
			return;
		}
		
		PathFollower pFollower	= goFollower.GetComponent<PathFollower>();
		
		if(pFollower == null)
		{
			Debug.LogError("GameObject assigned as the Follower in the Sequence attached to " + parentSequence.name + " has no PathFollower Component");	
			return;
		}
		
		// The argument is read once here, so a later change to it has no effect until the action
		// starts again.
		pFollower.usePathRotation	= actionArgs[1].ValueAsBool();
		
		actionComplete				= true;
	}
}
