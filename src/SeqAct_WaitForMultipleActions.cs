/*
 * Join node that completes only after it has been started the number of times set in Wait Count,
 * which defaults to 2, and resets its counter when it ends.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForMultipleActions : SequenceAction
{
    private int count;

    public SeqAct_WaitForMultipleActions()
    {
        classType = "SeqAct_WaitForMultipleActions";
        type = "WaitForMultipleActions";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        base.ResizeArgArray(1);
		
        base.actionArgs[0].name = "Wait Count";
        base.actionArgs[0].attributeType = ObjectAttribute.Type.INT;
        base.actionArgs[0].takesInputAction = false;
        if(actionArgs[0].value == null)
        {
            actionArgs[0].value = 2;
        }
    }

    // Action has started
    public override void StartAction()
    {	
        count++;

        base.StartAction();

        // E.g. with a count of 2, the first start only increments; the second start brings count
        // to 2 and completes the node.
        if(count == actionArgs[0].ValueAsInt())
        {
            actionComplete = true;
        }
    }

    public override void EndAction()
    {
        count = 0;

        base.EndAction();
    }

}
