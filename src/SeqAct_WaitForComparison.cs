/*
 * Sequence-flow node that waits until a comparison between two float inputs holds. At start it
 * records, for each argument that takes input, which action and output index feeds it through an
 * Argument link. On every update it pulls fresh values from those outputs, applies the operator
 * picked by argument 0, and completes once the result is true.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SeqAct_WaitForComparison : SequenceAction
{
	/// <summary>
	/// Argument 0 indexes this table; e.g. 4 selects "&gt;=".
	/// </summary>
	private string[] possibleCompares = { "==", "!=", ">", "<", ">=", "<=" };
	
	// Store input nodes
	private int[] linksFrom;
    /// <summary>
    /// Runs parallel to linksFrom and holds the output index on the source action; -1 in both
    /// arrays means the slot has no feeding link.
    /// </summary>
    private int[] linksFromIndices;

    public SeqAct_WaitForComparison()
    {
        classType = "SeqAct_WaitForComparison";
        type = "WaitForComparison";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        ResizeArgArray(3);

        actionArgs[0].name = "Comparison Type";
        actionArgs[0].attributeType = ObjectAttribute.Type.INT;
        actionArgs[0].takesInputAction = false;
        if(actionArgs[0].value == null)
        {
            actionArgs[0].value = 0;
        }

        actionArgs[1].name = "Val 1 (left side)";
        actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
        actionArgs[1].takesInputAction = true;

        actionArgs[2].name = "Val 2 (right side)";
        actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
        actionArgs[2].takesInputAction = true;
    }

    // Action has started
    public override void StartAction()
    {	
        base.StartAction();

        FindInputArgs();
    }

    // Update action
    public override void UpdateAction()
    {
        // Values are read again each frame, so the node reacts to inputs that change while it
        // waits.
        UpdateInputValues();

        if(Result())
        {
            actionComplete = true;
        }

        base.UpdateAction();
    }

    public override void RenderArguments(Vector2 offsetPosition, float scale)
    {
    }

    private bool Result()
    {
        // Any null argument, or a type other than INT on argument 0, skips the comparison, logs an
        // error and yields false, so the node keeps waiting.
        if(actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null)
        {
            if(actionArgs[0].attributeType == ObjectAttribute.Type.INT)
            {
                bool retVal = false;
                // E.g. type 2 with values 5 and 3 takes the ">" case and returns true.
                string compareType = possibleCompares[actionArgs[0].ValueAsInt()];
                switch(compareType)
                {
                    case "==":
                    {
                        retVal = actionArgs[1].ValueAsFloat() == actionArgs[2].ValueAsFloat();
                        break;
                    }
                    case "!=":
                    {
                        retVal = actionArgs[1].ValueAsFloat() != actionArgs[2].ValueAsFloat();
                        break;
                    }
                    case ">":
                    {
                        retVal = actionArgs[1].ValueAsFloat() > actionArgs[2].ValueAsFloat();
                        break;
                    }
                    case "<":
                    {
                        retVal = actionArgs[1].ValueAsFloat() < actionArgs[2].ValueAsFloat();
                        break;
                    }
                    case ">=":
                    {
                        retVal = actionArgs[1].ValueAsFloat() >= actionArgs[2].ValueAsFloat();
                        break;
                    }
                    case "<=":
                    {
                        retVal = actionArgs[1].ValueAsFloat() <= actionArgs[2].ValueAsFloat();
                        break;
                    }
                }

                return retVal;
            }
        }

        Debug.LogError("Error in value compare args");

        return false;
    }
    // Look at this nodes inputs (parents)
    private void FindInputArgs()
    {
        // Both arrays are sized to the argument list and reset to -1 on every start, so links
        // added since the last run are picked up.
        linksFrom = new int[actionArgs.Length];
        linksFromIndices = new int[actionArgs.Length];

        for(int i = 0; i < actionArgs.Length; i++)
        {
            linksFrom[i] = -1;
            linksFromIndices[i] = -1;

            SequenceAttribute currAttr = actionArgs[i];
            if(currAttr.takesInputAction)
            {
                foreach(SequenceLink currLink in parentSequence.sequenceLinks)
                {
                    // Only Argument links into this node count; if several target the same slot,
                    // the last one in sequenceLinks wins.
                    if(parentSequence.sequenceActions[currLink.linkTo] == this && currLink.type == SequenceLink.Type.Argument && currLink.linkToIndex == i)
                    {
                        linksFrom[i] = currLink.linkFrom;
                        linksFromIndices[i] = currLink.linkFromIndex;
                    }
                }
            }
        }
    }

    private void UpdateInputValues()
    {
        for(int i = 0; i < actionArgs.Length; i++)
        {
            SequenceAttribute attr = actionArgs[i];

            // Slots without a link keep their stored value, such as the comparison type in slot 0,
            // which takes no input.
            if(linksFrom[i] >= 0)
            {
                attr.value = parentSequence.sequenceActions[linksFrom[i]].GetOutputValue(linksFromIndices[i]);
            }
        }
    }
}
