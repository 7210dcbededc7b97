/*
 * Sequence-flow node with one input, one output and no arguments that marks itself complete as
 * soon as it starts.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForEndOfFrame : SequenceAction
{
    public SeqAct_WaitForEndOfFrame()
    {
        classType = "SeqAct_WaitForEndOfFrame";
        type = "WaitForEndOfFrame";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        base.ResizeArgArray(0);
    }

    // Action has started
    public override void StartAction()
    {	
        base.StartAction();

        actionComplete = true;
    }
}
