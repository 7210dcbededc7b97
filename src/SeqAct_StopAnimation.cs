/*
 * Node that stops a named clip on the legacy Animation component of a chosen GameObject. It reads
 * the object and the clip name in StartAction and completes in that same call.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SeqAct_StopAnimation : SequenceAction
{
	Animation animationComponent = null;
	string animationName = string.Empty;
	
	public SeqAct_StopAnimation() 
	{
		this.classType = "SeqAct_StopAnimation";
		this.type = "StopAnimation";
		this.category = "Animation";
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		this.SetDefaultLinkColours();
		this.ResizeArgArray(3);
		
		this.actionArgs[0].name = "GameObject to Animate";
		this.actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		this.actionArgs[0].takesInputAction = true;

		this.actionArgs[1].name = "Animation To Stop";
		this.actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		this.actionArgs[1].takesInputAction = true;
		
		this.actionArgs[2].name = "Fade out time";
		this.actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		this.actionArgs[2].takesInputAction = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		// Completion is set up front, so a missing object or component only logs an error and the
		// sequence still advances.
		actionComplete = true;

		if(  !this.actionArgs[0].ValueAsGameObject() )
		{
			Debug.LogError("No GO set");
			return;
		}

		// Only the object itself is searched here, not its children as in SetAnimation.
		this.animationComponent = this.actionArgs[0].ValueAsGameObject().GetComponent<Animation>();
		this.animationName = this.actionArgs[1].ValueAsString();
		
		if(!this.animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			return;
		}
		
		// Stop with a name halts only the state with that name and rewinds it to the start.
		animationComponent.Stop(this.animationName);
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {
	}

}
