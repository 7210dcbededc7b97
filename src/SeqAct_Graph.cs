/*
 * Sequence-flow node that runs another Sequence as a subgraph. Argument 0 names a template
 * sequence, which is kept disabled; each start in play mode clones it, copies this node's extra
 * arguments into the clone's first action and starts the clone. When drawn, the node resizes its
 * argument list to the count held in the child sequence's first action and labels each extra slot
 * after the Reference link feeding it. UpdateAction finishes the node when the clone completes or
 * has no running actions, or at once if no clone was made.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_Graph : SequenceAction
{
    /// <summary>
    /// Template sequence read from argument 0; it is disabled and marked startsDisabled so that
    /// only its clones run.
    /// </summary>
    private Sequence originalSequence;
    /// <summary>
    /// Clone made by the most recent start in play mode; its first action receives this node's
    /// parameter values.
    /// </summary>
    private Sequence instantiatedSequence;

    public SeqAct_Graph()
    {
        classType = "SeqAct_Graph";
        type = "Graph";
        category = "Sequence Flow";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;

        SetDefaultLinkColours();

        // Only a node with no arguments yet gets the default Sequence slot, so an argument array
        // restored from file is kept as it is.
        int numArgs = 0;
        if(this.actionArgs != null)
        {
            numArgs = this.actionArgs.Length;
        }
        if(numArgs == 0)
        {
            ResizeArgArray(1);
            
            actionArgs[0].attributeType = ObjectAttribute.Type.SEQUENCE;
            actionArgs[0].name = "Sequence Graph";
            actionArgs[0].takesInputAction = true;
        }

        if(actionArgs.Length > 0)
        {
            // Switching the referenced template off at setup keeps it from running on its own
            // alongside the clones.
            if(actionArgs[0].value != null)
            {
                originalSequence = actionArgs[0].ValueAsSequence();

                originalSequence.enabled = false;
                originalSequence.startsDisabled = true;
            }
        }
    }

    // Action has started
    public override void StartAction()
    {	
        // The value is remembered before base.StartAction, and the template is looked up again
        // only if the value differs afterwards.
        object prevSequence = actionArgs[0].value;

        base.StartAction();

        if(actionArgs[0].value != prevSequence && actionArgs[0].value != null)
        {
            prevSequence = actionArgs[0].value;

            // The value may arrive as a GameObject, Sequence or Transform; any other type leaves
            // no template.
            if(prevSequence is GameObject)
            {
                originalSequence = actionArgs[0].ValueAsGameObject().GetComponent<Sequence>();
            }
            else if(prevSequence is Sequence)
            {
                originalSequence = actionArgs[0].ValueAsSequence();
            }
            else if(prevSequence is Transform)
            {
                originalSequence = actionArgs[0].ValueAsTransform().GetComponent<Sequence>();
            }
            else
            {
                originalSequence = null;
            }
            
            if(originalSequence != null)
            {
                originalSequence.enabled = false;
                originalSequence.startsDisabled = true;
            }
        }

        // Cloning happens only in play mode; otherwise instantiatedSequence keeps whatever it
        // already held.
        if(originalSequence != null && Application.isPlaying)
        {
            instantiatedSequence = originalSequence.CloneObject(originalSequence) as Sequence;
            if(instantiatedSequence != null)
            {
                instantiatedSequence.transform.parent = originalSequence.transform.parent;
                instantiatedSequence.DestroyOnDelete = true;
            }
        }

        // Without a clone the node finishes straight away, so flow continues past it.
        if(instantiatedSequence == null)
        {
            actionComplete = true;
        }
        else
        {
            
            // Set the params of the instantiated sequence to those in this node
            if(instantiatedSequence.sequenceActions[0].actionArgs.Length != actionArgs.Length)
            {

                Debug.LogError(parentSequence.name + " ActionArgs length " + actionArgs.Length + " != Instantiated Sequence ActionArgs length " + instantiatedSequence.sequenceActions[0].actionArgs.Length);

            }

            // Index 0 is skipped because here it holds the sequence reference and in the clone's
            // first action it holds the parameter count; e.g. with 3 args, slots 1 and 2 are
            // copied. On a length mismatch only the shorter range is copied.
            for(int i = 1; i < actionArgs.Length && i < instantiatedSequence.sequenceActions[0].actionArgs.Length; i++)
            {
                SequenceAttribute newActionArg = instantiatedSequence.sequenceActions[0].actionArgs[i];
                if(newActionArg != null)
                {
                    newActionArg.value = actionArgs[i].value;
                }
            }

            instantiatedSequence.enabled = true;
            instantiatedSequence.StartSequence();
        }
    }

    // Update action
    public override void UpdateAction()
    {
        // A null clone also finishes the node, which covers a start that made no clone.
        if(instantiatedSequence == null || instantiatedSequence != null && (instantiatedSequence.sequenceComplete || instantiatedSequence.NumCurrentActions <= 0))
        {
            actionComplete = true;
        }

        base.UpdateAction();
    }

    public override void Render(Vector2 offsetPosition, float scale, string[] actionTypeNames)
    {
        // Argument slots are refreshed on every draw, so the node follows edits to the child
        // sequence.
        this.SetupParamArgs();
        base.Render(offsetPosition, scale, actionTypeNames);
    }

    // Add/remove/set up parameter args
    private void SetupParamArgs()
    {
        // Each early return leaves the argument array as it is: no child sequence, no actions in
        // it, no arguments on its first action, or no parameter count even after loading the saved
        // value.
        Sequence childSequence = ChildSequence();
        if(childSequence != null)
        {
            if(childSequence.sequenceActions.Count <= 0)
            {
                return;
            }

            if(childSequence.sequenceActions[0].actionArgs.Length <= 0)
            {
                return;
            }

            if(childSequence.sequenceActions[0].actionArgs[0].value == null)
            {
                // The count may not be loaded yet, so the stored value is fetched before giving
                // up.
                childSequence.sequenceActions[0].actionArgs[0].GetSavedValue();
            }

            if(childSequence.sequenceActions[0].actionArgs[0].value == null)
            {
                return;
            }

            // Get the first action args to see how many external parameters are needed
            int numChildParams = childSequence.sequenceActions[0].actionArgs[0].ValueAsInt();

            // Slot 0 stays the sequence reference; e.g. a count of 2 gives slots 1 and 2 for
            // parameters.
            ResizeArgArray(1 + numChildParams);

            for(int i = 1; i < actionArgs.Length; i++)
            {
                bool foundRef = false;

                // A slot takes its type and a REF: label from the argument that feeds it inside
                // the child sequence; otherwise it falls through to the NONE case below.
                SequenceAttribute foundArg = GetReferencedArgument(childSequence.sequenceActions[0], i);
                if(foundArg != null)
                {
                    actionArgs[i].attributeType = foundArg.attributeType;
                    actionArgs[i].name = "REF: " + foundArg.name;
                    foundRef = true;
                }
                if(foundRef)
                {
                    continue;
                }
                
                // No valid ref found
                actionArgs[i].attributeType = ObjectAttribute.Type.NONE;
                actionArgs[i].name = "No reference set for param";
            }
        }
    }

    // Returns nothing if no children sequences exist in the args
    private Sequence ChildSequence()
    {
        if((actionArgs.Length > 0 && actionArgs[0].attributeType == ObjectAttribute.Type.SEQUENCE))
        {
            return actionArgs[0].ValueAsSequence();
        }

        return null;
    }

    public SequenceAttribute GetReferencedArgument(SequenceAction startAction, int argIndex)
    {
        // Only find references from links in the prefab, not this sequence

        Sequence seqToUse = originalSequence;
        // When no template has been recorded yet, the sequence in argument 0 is used instead.
        if(seqToUse == null)
        {
            seqToUse = ChildSequence();
        }

        foreach(SequenceLink link in seqToUse.sequenceLinks)
        {
            // Should always be linking to the root of the child sequence, index 0
            if(link.linkTo == 0 && link.linkToIndex == argIndex && link.type == SequenceLink.Type.Reference)
            {
                // Returns the source argument of the first matching Reference link into action 0
                // at this index; if no link matches, the result is null.
                return seqToUse.sequenceActions[link.linkFrom].actionArgs[link.linkFromIndex];
            }
        }
        
        return null;
    }
}
