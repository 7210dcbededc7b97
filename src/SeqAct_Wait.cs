/*
 * Sequence-flow node that stays running for the number of seconds in its float argument, measured
 * from timeStarted with Time.time.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_Wait : SequenceAction
{
    public SeqAct_Wait()
    {
        classType = "SeqAct_Wait";
        type = "Wait";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        base.ResizeArgArray(1);
		
        base.actionArgs[0].name = "Secs to wait";
        base.actionArgs[0].attributeType = ObjectAttribute.Type.FLOAT;
        base.actionArgs[0].takesInputAction = true;
        if(actionArgs[0].value == null)
        {
            actionArgs[0].value = 0.0f;
        }
    }

    public override void StartAction()
    {	
        base.StartAction();

        // A zero delay completes inside StartAction, without waiting for an update.
        if(actionArgs[0].ValueAsFloat() == 0.0f)
        {
            actionComplete = true;
            actionDone = true;
        }
    }

    public override void UpdateAction()
    {
        // E.g. a node started at 10.0 with 2.5 secs first passes this check at Time.time 12.5; a
        // negative delay completes on the first update.
        if(Time.time - timeStarted >= actionArgs[0].ValueAsFloat())
        {
            actionComplete = true;
        }

        base.UpdateAction();
    }
}
