/*
 * Node that turns particle emission on or off for a chosen GameObject. It acts either on that
 * object's own legacy ParticleEmitter or on every emitter in its hierarchy. The arguments are read
 * once in StartAction, and the action completes in that same call.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SeqAct_ParticleEmission : SequenceAction
{
	public SeqAct_ParticleEmission() 
	{
		this.classType = "SeqAct_ParticleEmission";
		this.type = "ParticleEmission";
		this.category = "Dynamic Objects";
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		this.SetDefaultLinkColours();
		this.ResizeArgArray(3);
		
		this.actionArgs[0].name = "GameObject";
		this.actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		this.actionArgs[0].takesInputAction = true;

		this.actionArgs[1].name = "Emission enabled?";
		this.actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[1].takesInputAction = true;
		// Defaults to true only when no value is stored yet, so a value set earlier survives a
		// later SetupNode.
		if(this.actionArgs[1].value == null)
		{
			this.actionArgs[1].value = true;
		}
		
		this.actionArgs[2].name = "Recursive?";
		this.actionArgs[2].attributeType = ObjectAttribute.Type.BOOL;
		this.actionArgs[2].takesInputAction = true;
		if(this.actionArgs[2].value == null)
		{
			this.actionArgs[2].value = true;
		}
	}

	public override void StartAction()
	{
		base.StartAction();
		
		if(this.actionArgs.Length > 1)
		{
			GameObject actor = this.actionArgs[0].ValueAsGameObject();
			if(!actor)
			{
				Debug.LogError("No GameObject assigned");
				actionComplete = true;
				return;
			}
			
			if(this.actionArgs[2].ValueAsBool())
			{
				// apply to all particle emitters in the hierarchy
				bool mode = this.actionArgs[1].ValueAsBool();
				// GetComponentsInChildren includes the actor's own emitter as well as those below
				// it, and by default it skips inactive children.
				ParticleEmitter[] emitterArray = actor.GetComponentsInChildren<ParticleEmitter>();
				foreach(ParticleEmitter pe in emitterArray)
				{
					pe.emit = mode;
				}
			}
			else
			{
				// only apply to this gameobject
				bool mode = this.actionArgs[1].ValueAsBool();
				ParticleEmitter pe = actor.GetComponent<ParticleEmitter>();
				// If the object itself has no emitter, nothing changes, but the action still
				// completes.
				if(pe != null)
				{
					pe.emit = mode;
				}
			}
		}
		else
		{
			Debug.LogError("Action "+this.type+" doesn't have enough actionargs");
		}
		
		actionComplete = true;
	}

}
