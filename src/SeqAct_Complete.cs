/*
 * Sequence-flow node with one input and one output; once started it marks itself done and sets its
 * parent sequence's sequenceComplete flag, so the whole sequence is reported finished.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_Complete : SequenceAction
{
    public SeqAct_Complete()
    {
        classType = "SeqAct_Complete";
        type = "Complete";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();
        boxHeight = 20f;
    }

    // Action has started
    public override void StartAction()
    {	
        base.StartAction();

        actionComplete = true;
        parentSequence.sequenceComplete = true;
    }
}
