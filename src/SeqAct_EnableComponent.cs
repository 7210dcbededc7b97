/*
 * Flow node that, when started, finds a component by type name on a GameObject argument and sets
 * its enabled flag from a bool argument. SetupNode declares one in link, one out link and three
 * arguments, and StartAction reads them in the same slot order: object, name, flag.
 */
using UnityEngine;
using System;

///<summary>Enables or disables a named component on a GameObject</summary>
[System.Serializable]
public class SeqAct_EnableComponent:SequenceAction {

	public SeqAct_EnableComponent()
    {
		classType="SeqAct_EnableComponent";
		type="EnableComponent";
		category="Object Manipulation";
	}


	public override void SetupNode()
	{
		//in, out nodes
		numInputs=1;
		numOutputs=1;
		SetDefaultLinkColours();

		ResizeArgArray(3);

		actionArgs[0].name="GameObject";
		actionArgs[0].attributeType=ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;
		
		actionArgs[1].name="Component Name";
		actionArgs[1].attributeType=ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;

		actionArgs[2].name="Enable Component";
		actionArgs[2].attributeType=ObjectAttribute.Type.BOOL;
		actionArgs[2].takesInputAction = true;
	}

	///Action started
	public override void StartAction()
	{	
		base.StartAction();

		if (actionArgs.Length == 3) { //check for enough attributes
			GameObject go = actionArgs[0].ValueAsGameObject();
			
			if (go != null) {
				// GetComponent by name gives null for an unknown name, and the as-cast gives null
				// for a component that is not a Behaviour; both cases only log and still complete
				// the action.
				Behaviour script = go.GetComponent(actionArgs[1].ValueAsString()) as Behaviour;
				
				if (script != null) {
					script.enabled = actionArgs[2].ValueAsBool();
				} else {
					Debug.Log ("Component " + actionArgs[1].ValueAsString() + " not found on " + go.name);
				}
			} else {
				Debug.LogError("NULL Xforms given to " + type + " action");
			}

			actionComplete=true;
		} else {
			Debug.LogError("Action " + type + " doesn't have enough actionargs");		
		}

	}

}
