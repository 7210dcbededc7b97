/*
 * Node action that, when started, finds a component by its type name on a chosen GameObject and
 * calls a named public method on it through reflection. SetupNode defines four arguments in order:
 * the object, the component name, the method name and a network flag. StartAction reads them in
 * that same order. At the first missing piece it logs an error, marks the action complete and
 * returns.
 */
using System;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class SeqAct_CallMethod : SequenceAction
{
	public SeqAct_CallMethod() 
	{
		this.classType = "SeqAct_CallMethod";
		this.type = "CallMethod";
		this.category = "Functions";
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		this.SetDefaultLinkColours();
		this.boxHeight = 120;
		this.ResizeArgArray(4);
		
		this.actionArgs[0].name = "GameObject";
		this.actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		this.actionArgs[0].takesInputAction = true;
		
		this.actionArgs[1].name = "Component";
		this.actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		this.actionArgs[1].takesInputAction = true;
		
		this.actionArgs[2].name = "Method";
		this.actionArgs[2].attributeType = ObjectAttribute.Type.STRING;
		this.actionArgs[2].takesInputAction = true;
		
		this.actionArgs[3].name = "Network Call";
		this.actionArgs[3].attributeType = ObjectAttribute.Type.BOOL;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		// get GameObject
		GameObject actor = this.actionArgs[0].ValueAsGameObject();
		if(!actor)
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		// get Component
		Component component = actor.GetComponent(this.actionArgs[1].ValueAsString());
		if(!component)
		{
			Debug.LogError("No Valid "+this.actionArgs[1].ValueAsString()+" Component on "+actor.name);
			actionComplete = true;
			return;
		}
		
		string method = this.actionArgs[2].ValueAsString();
		
		// get Method to call on Component
		MethodInfo info = component.GetType().GetMethod(method);
		if(info == null)
		{
			Debug.LogError("No Valid Method on Component "+method);
			actionComplete = true;
			return;
		}

		// get the mode (true = Network call, false = regular call)
		if(this.actionArgs[3].ValueAsBool() == false)
		{
			// regular method call
			info.Invoke(component, null);
		}
		else
		{
		}
		// Completion is set here in StartAction itself, so a successful call finishes the node in
		// the same step that started it.
		actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {
	}
}
