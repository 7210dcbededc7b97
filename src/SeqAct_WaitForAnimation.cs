/*
 * Node that holds the sequence until a named clip on a legacy Animation component stops playing.
 * StartAction finds the component on the object or its children and caches it along with the clip
 * name. UpdateAction then polls IsPlaying on each update until it reports false.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForAnimation : SequenceAction
{
	Animation animationComponent = null;
	string animationName = string.Empty;
	
	public SeqAct_WaitForAnimation() 
	{
		this.classType = "SeqAct_WaitForAnimation";
		this.type = "WaitForAnimation";
		this.category = "Animation";
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		this.SetDefaultLinkColours();
		this.ResizeArgArray(2);
		
		this.actionArgs[0].name = "Animation GameObject";
		this.actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		this.actionArgs[0].takesInputAction = true;
		
		this.actionArgs[1].name = "Animation To Wait For";
		this.actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		this.actionArgs[1].takesInputAction = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		if(  !this.actionArgs[0].ValueAsGameObject() )
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}

		this.animationComponent = this.actionArgs[0].ValueAsGameObject().GetComponentInChildren<Animation>();
		
		if(!this.animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			actionComplete = true;
			return;
		}

		// change some action variables
		this.animationName = this.actionArgs[1].ValueAsString();
		// If the clip is not playing at start, for example because it already ended or never
		// began, the action completes at once instead of waiting.
		if( !this.animationComponent.IsPlaying(this.animationName) )
		{
			actionComplete = true;
			return;
		}
	}
	
	public override void UpdateAction()
	{
		base.UpdateAction();
		
		// Uses the component and name cached by StartAction.
		if( !this.animationComponent.IsPlaying(this.animationName) )
		{
			actionComplete = true;
		}
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {
	}

}
