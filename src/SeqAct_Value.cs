/*
 * Variable node that holds one value, whose type is chosen by an integer in argument 0, and hands
 * that value to its output whenever the output is read.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_Value : SequenceAction
{
    public SeqAct_Value()
    {
        classType = "SeqAct_Value";
        type = "Value";
        category = "Variables";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        boxHeight = 80f;

        ResizeArgArray(2);
		
        actionArgs[0].name = "Value Type";
        actionArgs[0].attributeType = ObjectAttribute.Type.INT;
        actionArgs[0].takesInputAction = false;
        if(actionArgs[0].value == null)
        {
            actionArgs[0].value = 0;
        }

        actionArgs[1].name = "Value";
        // The integer is cast to ObjectAttribute.Type, so the Value slot and the output take
        // whichever type that number picks; the default 0 picks the member whose value is 0.
        actionArgs[1].attributeType = (ObjectAttribute.Type)actionArgs[0].ValueAsInt();
        actionArgs[1].takesInputAction = true;

        ResizeOutputArgArray(1);

        outputArgs[0].name = "";
        outputArgs[0].attributeType = actionArgs[1].attributeType;
    }

    public override void StartAction()
    {	
        base.StartAction();

        actionComplete = true;
        actionDone = true;
    }

    public override void RenderArguments(Vector2 offsetPosition, float scale)
    {
    }

    // Get Value when requested
    public override object GetOutputValue(int index)
    {
        // The output is copied from the Value slot on every read, so it follows later changes to
        // that slot.
        this.outputArgs[0].value = actionArgs[1].value;
        return base.GetOutputValue(index);
    }
}
