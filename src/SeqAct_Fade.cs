/*
 * Fade node with one integer "Fade Type" argument. Its start and update steps only defer to the
 * base action. EndAfterXSeconds is a coroutine that marks the action complete after the given
 * number of seconds, once something starts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SeqAct_Fade : SequenceAction
{
	private float prevFadePercent = 0f;
	public SeqAct_Fade() 
	{
		this.classType = "SeqAct_Fade";
		this.type = "Fade";
		this.category = "Effects"; 
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		
		this.SetDefaultLinkColours();
		this.ResizeArgArray(1);
		
		this.actionArgs[0].name = "Fade Type";
		this.actionArgs[0].attributeType = ObjectAttribute.Type.INT;
		this.actionArgs[0].takesInputAction = false;
		// The value is reset to 0 on every SetupNode, unlike nodes that keep a value stored
		// earlier.
		this.actionArgs[0].value = 0;
	}
	
	public override void StartAction()
	{
		base.StartAction();
	}
	
	public override void UpdateAction()
	{
		base.UpdateAction();
	}
	
    IEnumerator EndAfterXSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        actionComplete = true;
    }

	public override void RenderArguments(Vector2 offsetPosition, float scale) {
	}
}
