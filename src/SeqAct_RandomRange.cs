/*
 * Variable node whose float output is drawn with Random.Range between its Min and Max inputs.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_RandomRange : SequenceAction
{
    public SeqAct_RandomRange()
    {
        classType = "SeqAct_RandomRange";
        type = "RandomRange";
        category = "Variables";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        ResizeArgArray(2);
		
        actionArgs[0].name = "Min";
        actionArgs[0].attributeType = ObjectAttribute.Type.FLOAT;
        actionArgs[0].takesInputAction = true;

        actionArgs[1].name = "Max";
        actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
        actionArgs[1].takesInputAction = true;

        ResizeOutputArgArray(1);

        outputArgs[0].name = "Value";
        outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;
        // A value is drawn at setup as well, so the output holds a number before the node has ever
        // run.
        outputArgs[0].value = Random.Range(actionArgs[0].ValueAsFloat(), actionArgs[1].ValueAsFloat());
    }

    public override void StartAction()
    {	
        base.StartAction();

        actionComplete = true;

        // The output is drawn again on each start only while the array has exactly the two set-up
        // arguments; e.g. Min 1 and Max 3 give a float from 1 to 3 inclusive.
        if(actionArgs.Length == 2)
        {
            outputArgs[0].value = Random.Range(actionArgs[0].ValueAsFloat(), actionArgs[1].ValueAsFloat());
        }
    }
}
