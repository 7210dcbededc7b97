/*
 * A sequence node that blends a named animation on a GameObject or its children toward a target
 * weight over a fade time. StartAction reads the arguments and starts the blend. UpdateAction
 * counts the fade time down each frame and completes the node once it reaches zero or below.
 */
using UnityEngine;
[System.Serializable]
public class SeqAct_BlendAnimation : SequenceAction {

	string animationName= string.Empty;

	float waitTime = 0;

	Animation animationComponent;

	public SeqAct_BlendAnimation() : base()
	{
		this.classType = "SeqAct_BlendAnimation";
		this.type = "BlendAnimation";
		this.category = "Animation";

	}

	public override void SetupNode()
	{
		numInputs = 1;
		numOutputs = 1;
		SetDefaultLinkColours();

		ResizeArgArray(4);

		actionArgs[0].name = "GameObject to Animate";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Animation To Play";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;

		actionArgs[2].name = "Target Weight";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT; //it's a float arg
		actionArgs[2].takesInputAction = true;
		

		actionArgs[3].name = "Fade Time";
		actionArgs[3].attributeType = ObjectAttribute.Type.FLOAT; //it's a float arg
		actionArgs[3].takesInputAction = true;
		
	}

	public override void StartAction()
	{
		base.StartAction();
		// A missing object or Animation component ends the node immediately, so the sequence
		// carries on without blending.
		if(!actionArgs[0].ValueAsGameObject())
		{
		if(DEBUG)
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}

		animationComponent = actionArgs[0].ValueAsGameObject().GetComponentInChildren<Animation>();
		if(!animationComponent)
		{
			if(DEBUG)
				Debug.LogError("No Animation component on GO");

			actionComplete = true;
			return;
		}
		animationName = actionArgs[1].ValueAsString();
		waitTime = actionArgs[3].ValueAsFloat();

		// A zero fade time completes the node at once, though the blend below is still issued.
		if(waitTime == 0)
			actionComplete = true;

		animationComponent.Blend(animationName, actionArgs[2].ValueAsFloat(), waitTime);
	}
	
	public override void UpdateAction ()
	{
		base.UpdateAction ();
		// Example: a 0.5 s fade at 60 fps counts down by about 0.0167 per frame, finishing after
		// roughly 30 frames.
		waitTime -= Time.deltaTime;
	
		if(waitTime <= 0)
		actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{

	}
}
