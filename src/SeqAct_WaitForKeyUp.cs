/*
 * Node that waits for a key release. StartAction reads the key code once, and UpdateAction
 * completes the action in the frame that key is released.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForKeyUp : SequenceAction
{
	private KeyCode keyCode = KeyCode.N;
	public SeqAct_WaitForKeyUp() 
	{
		this.classType = "SeqAct_WaitForKeyUp";
		this.type = "WaitForKeyUp";
		this.category = "Input";
	}

	public override void SetupNode() 
	{
		this.numInputs = 1;
		this.numOutputs = 1;
		this.SetDefaultLinkColours();
		this.ResizeArgArray(1);
		this.boxHeight = 50;
		
		this.actionArgs[0].name = "Key To Hit";
		this.actionArgs[0].attributeType = ObjectAttribute.Type.INT;
		this.actionArgs[0].takesInputAction = true;
		// The key is stored as its integer KeyCode value, and N is written only when nothing is
		// stored yet.
		if(this.actionArgs[0].value == null)
		{
			this.actionArgs[0].value = (int)KeyCode.N;
		}
	}

	public override void StartAction()
	{
		base.StartAction();
		
		this.keyCode = (KeyCode)this.actionArgs[0].ValueAsInt();
	}
	
	public override void UpdateAction()
	{
		base.UpdateAction();

		// GetKeyUp is true only in the frame of release, so holding the key down does not count.
		if(Input.GetKeyUp(keyCode))
		{
			actionComplete = true;
            Debug.Log("Keu UP " + keyCode.ToString());
        }
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {
	}
}
