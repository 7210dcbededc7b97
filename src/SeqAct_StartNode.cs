/*
 * Entry node of a sequence: it has no input and one output, completes as soon as it starts, and
 * declares the graph's external parameters. Argument 0 holds the parameter count. At setup and on
 * every draw, the array is kept one slot longer than that count, and each extra slot is labelled
 * after the Argument link that feeds it.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_StartNode : SequenceAction
{
    public SeqAct_StartNode()
    {
        classType = "SeqAct_StartNode";
        type = "Start";
    }

    public override void SetupNode()
    {
        numInputs = 0;
        numOutputs = 1;

        SetDefaultLinkColours();
        canBeSelected = false;

        int numArgs = 0;
        if(this.actionArgs != null)
        {
            numArgs = this.actionArgs.Length;
        }
        // A fresh node gets a count of zero; a loaded node is resized from its stored count, e.g.
        // 3 gives four slots.
        if(numArgs == 0)
        {
            ResizeArgArray(1);
            
            actionArgs[0].attributeType = ObjectAttribute.Type.INT;
            actionArgs[0].name = "Graph Params";
            actionArgs[0].takesInputAction = false;
            actionArgs[0].value = 0;
        }
        else
        {
            ResizeArgArray(1 + actionArgs[0].ValueAsInt());
        }

        UpdateReferenceArgs();

        // The height grows by 30 per slot, with a floor of 160; e.g. 7 slots give 210.
        boxHeight = Mathf.Max(160f, actionArgs.Length * 30f);
    }

    public override void Render(Vector2 offsetPosition, float scale, string[] actionTypeNames)
    {
        // If exception occured loading values from file
        if(this.actionArgs == null)
        {
            return;
        }

        if(actionArgs.Length <= 0)
        {
            Debug.LogError("StartNode has no action args");
            return;
        }
        int oldNumArgs = actionArgs.Length;
        // Resizing here lets an edit to the count show on the next draw; the height is recomputed
        // only when the number of slots changed.
        ResizeArgArray(1 + actionArgs[0].ValueAsInt());

        if(oldNumArgs != actionArgs.Length)
        {
            boxHeight = Mathf.Max(160f, actionArgs.Length * 30f);
        }

        UpdateReferenceArgs();

        base.Render(offsetPosition, scale, actionTypeNames);
    }

    // Action has started
    public override void StartAction()
    {	
        base.StartAction();

        actionComplete = true;
    }

    // Called when action completed to clean up
    public override void EndAction()
    {
        base.EndAction();
    }

    private void UpdateReferenceArgs()
    {
        actionArgs[0].name = "Graph Params";
        
        for(int i = 1; i < actionArgs.Length; i++)
        {
            SequenceAttribute actionArg = actionArgs[i];
            // Parameter slots are flagged as references that accept links, unlike slot 0.
            actionArg.takesInputAction = true;
            actionArg.isReference = true;

            string name = "Arg " + i;

            // If several Argument links reach the same slot, the last one in sequenceLinks sets
            // the name.
            foreach(SequenceLink seqLink in parentSequence.sequenceLinks)
            {
                if(seqLink.type == SequenceLink.Type.Argument && seqLink.linkTo == parentSequence.sequenceActions.IndexOf(this) && seqLink.linkToIndex == i)
                {
                    name = "Ref: " + parentSequence.sequenceActions[seqLink.linkFrom].actionArgs[seqLink.linkFromIndex].name;
                }
            }

            actionArg.name = name;
        }
    }
}
