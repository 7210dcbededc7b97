/*
 * A sequence node with no flow links that reports the length of a named animation clip as its
 * single float output. It reads its GameObject and clip-name arguments again on every output
 * request, so the result follows whatever is bound at that moment.
 */
using UnityEngine;
[System.Serializable]
public class SeqAct_AnimationInfo : SequenceAction {

	string animationName = string.Empty;
	
	Animation animationComponent;
	
	public SeqAct_AnimationInfo() : base()
	{
		this.classType = "SeqAct_AnimationInfo";
		this.type = "AnimationInfo";
		this.category = "Animation";
		
	}
	
	public override void SetupNode()
	{
		numInputs = 0;
		numOutputs = 0;
		
		SetDefaultLinkColours();

		ResizeArgArray(2);

		actionArgs[0].name = "Animation GameObject";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;
		
		actionArgs[1].name = "Animation To Wait For";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
		
		ResizeOutputArgArray(1);
		
		outputArgs[0].name = "Length";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;
		

	}

	public override object GetOutputValue (int index)
	{
		// The Animation is searched on the object and its children, not only on the object itself.
		animationComponent = actionArgs[0].ValueAsGameObject().GetComponentInChildren<Animation>();
		animationName = actionArgs[1].ValueAsString();


		// Returns null instead of a length when no Animation is found or it has no state with that
		// name, so consumers of the output must handle null.
		if(animationComponent == null || animationComponent[animationName] == null)
		{
			return null;
		}

		if(index == 0)
			outputArgs[0].value = animationComponent[animationName].length;
		return base.GetOutputValue (index);

	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{

	}
}
