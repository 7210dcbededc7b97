/*
 * Sequence-flow node that reads its GameObject input again on every update and completes once that
 * input holds a non-null value.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForNotNull : SequenceAction
{
    public SeqAct_WaitForNotNull()
    {
        classType = "SeqAct_WaitForNotNull";
        type = "WaitForNotNull";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        ResizeArgArray(1);

        actionArgs[0].name = "Object";
        actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
        actionArgs[0].takesInputAction = true;
    }

    // Action has started
    public override void StartAction()
    {
        base.StartAction();
    }

    // Update action
    public override void UpdateAction()
    {
        // Inputs are pulled before the check, so a value produced by a linked node during the wait
        // is seen.
        GetInputValues();

        if(Result())
        {
            actionComplete = true;
        }

        base.UpdateAction();
    }

    private bool Result()
    {
        if(actionArgs[0].value != null)
        {
            // The slot keeps the GAMEOBJECT type set in SetupNode, so in practice the non-null
            // test decides.
            if(actionArgs[0].attributeType == ObjectAttribute.Type.GAMEOBJECT)
            {
                return true;
            }
        }

        return false;
    }
}
