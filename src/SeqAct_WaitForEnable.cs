/*
 * Waits for a GameObject to become active. If the object is already active in the hierarchy, the
 * node completes at start. Otherwise the node attaches a helper component whose OnEnable sets the
 * node's actionDone flag and then removes the helper.
 */
using UnityEngine;

public class WaitForEnable : MonoBehaviour
{
    SeqAct_WaitForEnable sequenceAction;
    /// <summary>
    /// Write-only link back to the waiting node; OnEnable needs it to be set.
    /// </summary>
    public SeqAct_WaitForEnable SequenceAction { set { sequenceAction = value; } }

    void OnEnable()
    {
        // The helper destroys itself after the first enable, so each attach fires only once.
        sequenceAction.actionDone = true;
        Destroy(this);
    }
}

[System.Serializable]
public class SeqAct_WaitForEnable : SequenceAction
{
    public SeqAct_WaitForEnable()
    {
        classType = "SeqAct_WaitForEnable";
        type = "WaitForEnable";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        boxHeight = 60f;
        ResizeArgArray(1);

        actionArgs[0].name = "Object";
        actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
        actionArgs[0].takesInputAction = true;
        if(actionArgs[0].value == null)
        {
            actionArgs[0].value = string.Empty;
        }
    }

    // Action has started
    public override void StartAction()
    {	
        base.StartAction();

        GameObject go = actionArgs[0].ValueAsGameObject();
        if(go.activeInHierarchy)
        {
            actionComplete = true;
            return;
        }
        go.AddComponent<WaitForEnable>().SequenceAction = this;
    }
}
