/*
 * A sequence node that plays a named animation on a GameObject's own Animation component, either
 * instantly or with a cross-fade, optionally queued. StartAction issues the play call and decides
 * whether the node waits. Clips whose wrap mode is not Once complete the node at once. Once clips
 * keep it running until UpdateAction sees the clip stop.
 */
using UnityEngine;
[System.Serializable]
public class SeqAct_PlayAnimation : SequenceAction {

	string animationName= string.Empty;
	
	Animation animationComponent;
	
	public SeqAct_PlayAnimation() : base()
	{
		this.classType = "SeqAct_PlayAnimation";
		this.type = "PlayAnimation";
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
		
		actionArgs[2].name = "CrossFade time";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT; //it's a float arg
		actionArgs[2].takesInputAction = true;

		// Sets the 0.3 s cross-fade default only when no value is stored, so a value already
		// stored is kept.
		if(actionArgs[2].value == null)
			actionArgs[2].value = 0.3f;
		
		actionArgs[3].name = "Play Queued?";
		actionArgs[3].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[3].takesInputAction = true;
		
	}
	
	public override void StartAction()
	{
		base.StartAction();
		GameObject go =  actionArgs[0].ValueAsGameObject();
		if(!go)
		{//fail
			if(DEBUG)
				Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		// Unlike the blend and info nodes, this looks only on the object itself, not its children.
		animationComponent = go.GetComponent<Animation>();
		if(!animationComponent)
		{//fail
			if(DEBUG)
				Debug.LogError("No Animation component on GO "+go.transform.name);
			
			actionComplete = true;
			return;
		}
		animationName = actionArgs[1].ValueAsString();
		
		// A cross-fade of exactly zero switches to a hard Play or PlayQueued; any other value
		// cross-fades over that many seconds.
		if(actionArgs[2].ValueAsFloat() == 0)
		{
			if(actionArgs[3].ValueAsBool())
				animationComponent.PlayQueued(animationName);
			else
				animationComponent.Play(animationName);
		}
		else
		{
			if(actionArgs[3].ValueAsBool())
				animationComponent.CrossFadeQueued(animationName, actionArgs[2].ValueAsFloat());
			else
				animationComponent.CrossFade(animationName, actionArgs[2].ValueAsFloat());
		}
		
		//weird hackery to figure out whether the animation will wait for playback to complete (usually for timing)
		AnimationState animState = animationComponent[animationName];
		// If the state is missing, only a log line is written and the node is left for
		// UpdateAction to finish.
		if(animState)
		{
			// Looping or clamped clips would keep playing indefinitely, so only Once clips hold
			// the node open.
			if(animState.wrapMode != WrapMode.Once)
			{
				actionComplete = true;
			}
		}
		else
			Debug.Log("No state '" + animationName + "' on "+go.transform.name);
	}
	
	public override void UpdateAction ()
	{
		base.UpdateAction ();
		
		// Polls every frame and ends the node on the first frame the named clip is not playing.
		if(!animationComponent.IsPlaying(animationName))
			actionComplete = true;
	
	
	}
	
	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}
