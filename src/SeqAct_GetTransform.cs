/*
 * Variable node with no flow links that turns a GameObject argument into its Transform and
 * computes the output only when another node asks for it.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_GetTransform : SequenceAction
{
    public SeqAct_GetTransform()
    {
        classType = "SeqAct_GetTransform";
        type = "GetTransform";
        category = "Variables";
    }

    public override void SetupNode()
    {
        numInputs = 0;
        numOutputs = 0;

        SetDefaultLinkColours();

        boxHeight = 80f;

        ResizeArgArray(1);

        actionArgs[0].name = "Game Object";
        actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
        actionArgs[0].takesInputAction = true;

        ResizeOutputArgArray(1);

        outputArgs[0].name = "Transform";
        outputArgs[0].attributeType = ObjectAttribute.Type.TRANSFORM;
    }

    // Get Value when requested
    public override object GetOutputValue(int index)
    {
        // The Transform is cached in the output slot, and inputs are pulled only while that slot
        // is null, so once a value is stored a later change to the GameObject input is not picked
        // up.
        if(outputArgs[0].value == null)
        {
            GetInputValues();
            outputArgs[0].value = actionArgs[0].ValueAsGameObject() != null ? actionArgs[0].ValueAsGameObject().transform : null;
        }

        return base.GetOutputValue(index);
    }
}
