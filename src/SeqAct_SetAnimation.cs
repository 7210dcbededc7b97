/*
 * Node that changes properties of one named clip state on a legacy Animation component. Arguments
 * come in pairs: a boolean "Set" flag followed by its value. StartAction changes only the
 * properties whose flag is true and leaves the rest as they were. The component is looked up on
 * the chosen GameObject first and then in its children. All the work happens in StartAction, which
 * completes immediately.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SeqAct_SetAnimation : SequenceAction
{
	/// <summary>
	/// Cached by StartAction so that every state lookup below reuses the same component.
	/// </summary>
	Animation animationComponent = null;
	string animationName = string.Empty;
	
	public SeqAct_SetAnimation() 
	{
		this.classType = "SeqAct_SetAnimation";
		this.type = "SetAnimation";
		this.category = "Animation";
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		this.SetDefaultLinkColours();
		this.ResizeArgArray(21);
		this.boxHeight = 600f;
		
		// A running index assigns the slots in order, while StartAction reads them by fixed
		// numbers. Inserting or reordering an argument here therefore needs matching changes
		// there; for example, the "Weight" value must stay at 5, right after its flag at 4.
		int index = 0;
		this.actionArgs[index].name = "GameObject with Animation";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Animation To Play";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.STRING;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Set Enabled";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Enabled";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;

		this.actionArgs[index].name = "Set Weight";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Weight";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.FLOAT;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Set Wrap Mode";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Wrap Mode";
		// Read as an int and cast to WrapMode in StartAction, so the stored number must be a valid
		// WrapMode value.
		this.actionArgs[index].attributeType = ObjectAttribute.Type.INT;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Set Time";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Time";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.FLOAT;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Set Normalized Time";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Normalized Time";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.FLOAT;
		this.actionArgs[index].takesInputAction = true;
		index++;

		this.actionArgs[index].name = "Set Speed";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Speed";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.FLOAT;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Set Normalized Speed";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Normalized Speed";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.FLOAT;
		this.actionArgs[index].takesInputAction = true;
		index++;

		this.actionArgs[index].name = "Set Layer";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Layer";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.INT;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Set Blend Mode";
		this.actionArgs[index].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[index].takesInputAction = true;
		index++;
		
		this.actionArgs[index].name = "Blend Mode";
		// Also cast in StartAction, here to AnimationBlendMode, where 0 is Blend and 1 is
		// Additive.
		this.actionArgs[index].attributeType = ObjectAttribute.Type.INT;
		this.actionArgs[index].takesInputAction = true;
		index++;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		// Setting completion first means that each early return below still lets the sequence move
		// on.
		actionComplete = true;
		
		GameObject actor = this.actionArgs[0].ValueAsGameObject();
		if(!actor)
		{
			// parentSequence supplies the owning object's name, so the message shows which
			// sequence lacks a target.
			Debug.LogError("No GO set for SeqAct_SetAnimation in the Sequence attached to "+parentSequence.transform.name);
			return;
		}
		
		this.animationComponent = actor.GetComponent<Animation>();
		// Unity's bool conversion treats a missing component as false. The child search therefore
		// runs only when the object itself has no Animation.
		if(!this.animationComponent)
		{
			this.animationComponent = actor.GetComponentInChildren<Animation>();
		}
		if(!this.animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			return;
		}

		// change some action variables
		this.animationName = this.actionArgs[1].ValueAsString();
		
		// set Enabled
		if(this.actionArgs[2].ValueAsBool())
		{
			this.animationComponent[this.animationName].enabled = this.actionArgs[3].ValueAsBool();
		}
		
		// set Weight
		if(this.actionArgs[4].ValueAsBool())
		{
			this.animationComponent[this.animationName].weight = this.actionArgs[5].ValueAsFloat();
		}
		
		// set Wrap Mode
		if(this.actionArgs[6].ValueAsBool())
		{
			this.animationComponent[this.animationName].wrapMode = (WrapMode)this.actionArgs[7].ValueAsInt();
		}
		
		// set Time
		if(this.actionArgs[8].ValueAsBool())
		{
			this.animationComponent[this.animationName].time = this.actionArgs[9].ValueAsFloat();
		}
		
		// set Normalized Time
		if(this.actionArgs[10].ValueAsBool())
		{
			// Normalized time is time as a fraction of the clip length; for example, 0.5 jumps to
			// the middle of the clip. If both time flags are set, this write comes second and
			// wins.
			this.animationComponent[this.animationName].normalizedTime = this.actionArgs[11].ValueAsFloat();
		}

		// set Speed
		if(this.actionArgs[12].ValueAsBool())
		{
			this.animationComponent[this.animationName].speed = this.actionArgs[13].ValueAsFloat();
		}
		
		// set Normalized Speed
		if(this.actionArgs[14].ValueAsBool())
		{
			// Speed and normalized speed describe the same playback rate. When both flags are set,
			// this later write decides the result.
			this.animationComponent[this.animationName].normalizedSpeed = this.actionArgs[15].ValueAsFloat();
		}
		
		// set Layer
		if(this.actionArgs[16].ValueAsBool())
		{
			// In legacy animation, states on higher layers take precedence over lower ones when
			// weights are distributed.
			this.animationComponent[this.animationName].layer = this.actionArgs[17].ValueAsInt();
		}
		
		// set Blend Mode
		if(this.actionArgs[18].ValueAsBool())
		{
			this.animationComponent[this.animationName].blendMode = (AnimationBlendMode)this.actionArgs[19].ValueAsInt();
		}
		
		// finish
		actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {
	}
}
