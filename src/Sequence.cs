/*
 * Runs a graph of SequenceAction nodes joined by SequenceLink records, which refer to actions by
 * their index in sequenceActions. Awake rebuilds the actions from serialized data. Start begins at
 * sequenceActions[0], adding a start node when the list is empty. Update and LateUpdate drive
 * every current action; when one reports done, its flow links start their targets and it leaves
 * the current set. The editing methods add and remove actions and links and renumber link indices
 * so they stay aligned with the list. The sequence is flagged complete once no action is current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[AddComponentMenu("Sequence/Sequence")]
[Serializable]
public class Sequence : MonoBehaviour
{
    /// <summary>
    /// Order is significant: index 0 is the entry action, and links store positions in this list,
    /// so any reordering must update sequenceLinks.
    /// </summary>
    public List<SequenceAction> sequenceActions = new List<SequenceAction>();
    public List<SequenceLink> sequenceLinks = new List<SequenceLink>();

    /// <summary>
    /// Runtime-only set of started, unfinished actions; being private and unmarked, Unity does not
    /// serialize it.
    /// </summary>
    List<SequenceAction> currentActions = new List<SequenceAction>();
    List<int> currentActionIndices = new List<int>();

    public bool showInSequenceEditor = true; // Whether to display this sequence in the editor (setting this to false allows one to run "extra" sequences, like editor look-up tables)

    /// <summary>
    /// Set by RestartSequence and cleared by StopSequence; while false, UpdateSequence does
    /// nothing.
    /// </summary>
    private bool started;
    private bool destroyOnComplete;

    public bool startsDisabled;
    public bool runOnClients;
    public bool sequenceComplete;

    /* STATIC Dictionary */

    static public Dictionary<string, string> actionTypes = new Dictionary<string, string>();

    /* PROPERTIES */

    public bool IsStarted
    {
        get { return started; }
    }

    /// <summary>
    /// Write-only; when set true, the GameObject is destroyed once the last current action
    /// finishes.
    /// </summary>
    public bool DestroyOnDelete
    {
        set { destroyOnComplete = value;}
    }

    public int NumCurrentActions
    {
        get { return currentActions.Count; }
    }

    /* BEHAVIOR FUNCTIONS */
    void Awake()
    {
        // Rebuilding in Awake gives each action a fresh instance with restored values before Start
        // can run it.
        RebuildActionList();
    }
    
    // Use this for initialization
    void Start ()
    {
        // The guard skips restarting when StartSequence was already called before Unity's Start,
        // so running actions aren't cleared.
        if (!started)
            StartSequence();
    }
    
    // Update is called once per frame
    void Update ()
    {
        UpdateSequence(false);

    }
    
    void LateUpdate()
    {
        UpdateSequence(true);   
    }

    /* SEQUENCE CONTROL FUNCTIONS */

    // Starts the sequence
    public void StartSequence()
    {
        RestartSequence();
    }

    public void UpdateSequence(bool isLateUpdate)
    {
        if (!started)
            return;
        // Indexed loop because the list changes inside it: finished actions are removed, and
        // actions started by CheckAction are appended and still visited in this same pass.
        for (int i = 0; i < currentActions.Count; i++)
        {
            SequenceAction act = currentActions[i];
            if (!act.actionDone)
            {
                // Completion is checked in both the Update and LateUpdate passes, so a done
                // action's successors can start in either.
                if (!isLateUpdate)
                    act.UpdateAction();
                else
                    act.LateUpdateAction();
            }
            else
            {
                foreach (SequenceLink link in sequenceLinks)
                {
                    if (link.type == SequenceLink.Type.Flow)
                    {
                        if (link.linkFrom == sequenceActions.IndexOf(act))
                        {
                            
                            // Example: a done action at index 2 with proceedDownLinkNums {1} and a
                            // Flow link (linkFrom 2, linkFromIndex 1, linkTo 3) starts
                            // sequenceActions[3]; several matching links can start several
                            // targets.
                            foreach (int linkToEvent in act.proceedDownLinkNums)
                            {
                                if (link.linkFromIndex == linkToEvent)
                                {
                                    // Links pointing past the end of the list are skipped.
                                    if (link.linkTo < sequenceActions.Count)
                                    {
                                        CheckAction(sequenceActions[link.linkTo]);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                currentActions.Remove(act);
                act.CleanUp();

                // Steps back so the element shifted into slot i after Remove is not skipped.
                i--;

                if (currentActions.Count == 0)
                {
                    sequenceComplete = true;
                    if (destroyOnComplete)
                    {
                        // Unity's Destroy is deferred, so the loop can finish this pass.
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
    
    // Pauses the sequence
    public void PauseSequence()
    {
        
    }
    
    // Resumes the sequence
    public void ResumeSequence()
    {
        
    }

    // Restarts the sequence
    public void RestartSequence()
    {    
        started = true;
        sequenceComplete = false;
        
        currentActions.Clear();
        
        // Make sure there is a starting action before checking actions
        if (sequenceActions.Count <= 0)
        {
            SetupStartAction();
        }
        
        // The entry is always index 0; SetupStartAction guarantees one exists.
        CheckAction(sequenceActions[0]);
    }
    
    // Stops the sequence
    public void StopSequence()
    {
        // Only clears the flag; current actions stay listed until the next RestartSequence clears
        // them.
        started = false;
        
    }
    
    // Checks starting actions, preparing them for execution
    private void CheckAction(SequenceAction action)
    {
        // Prevents duplicates, but StartAction still runs when the action is already current,
        // restarting it.
        if (!currentActions.Contains(action))
            currentActions.Add(action);
        
        // Values are verified before the action starts.
        action.VerifyValues();
        
        // Start the action
        action.StartAction();
    }

    // Adds the "start" action, the first action in the routine
    public void SetupStartAction()
    {
        // Add the Route Start action
        if (sequenceActions.Count <= 0)
        {
            sequenceActions.Add(new SeqAct_StartNode()); // the only action that doesn't link to anything
            sequenceActions[0].parentSequence = this;
        }
    }

    public bool IsActionCurrent(SequenceAction act)
    {
        return currentActions.Contains(act);
    }

    public void AddAction(string type)
    {
        AddAction (type, Vector2.zero);
    }

    // Adds an action of type 'type' to the sequence
    public void AddAction(string type, Vector2 position)
    {
        // The null assembly name makes Activator search the executing assembly; the type needs a
        // public parameterless constructor and must derive from SequenceAction, or this throws.
        SequenceAction action = (SequenceAction)Activator.CreateInstance((string)null, type).Unwrap();
        action.parentSequence = this;
        action.renderPosX = position.x;
        action.renderPosY = position.y;
        action.SetupNode();
        // Appending keeps the indices used by existing links valid.
        sequenceActions.Add(action);
    }
    
    // Removes an action from the sequence
    public void RemoveAction(SequenceAction action)
    {
        if (action == null)
            return;
        
        if (sequenceActions.Contains(action))
        {
            // First, remove all of our links
            int index = sequenceActions.IndexOf(action);

            // Example: removing index 2 deletes links from or to 2, and renumbers a link 1→3 to
            // 1→2 and a link 3→4 to 2→3.
            for (int i = 0; i < sequenceLinks.Count; i++)
            {
                SequenceLink link = sequenceLinks[i];
                
                // Links after the removed action get decremented
                if (link.linkFrom > index)
                    link.linkFrom = link.linkFrom - 1;
                else if (link.linkFrom == index)
                {
                    // This link is going from the removed action, which we need to purge
                    link.Delete ();
                    sequenceLinks.Remove(link);
                    // Step back and skip the linkTo checks, since this link has been removed and
                    // the next one shifted into slot i.
                    i--;
                    continue;
                }
                
                if (link.linkTo > index)
                    link.linkTo = link.linkTo - 1;
                else if (link.linkTo == index)
                {
                    // This link is going to the removed action so it gets purged
                    link.Delete ();
                    link.Delete ();
                    sequenceLinks.Remove(link);
                    i--;
                }
                else
                {   
                    // Otherwise leave the link alone
                }
            }
            
            action.Delete();
            sequenceActions.Remove(action);
        }
    }
            
    
    // Adds an event-type link to the sequence
    public void AddLink(SequenceAction linkFrom, SequenceAction linkTo,
                        int linkFromIndex, int linkToIndex)
    {
        // Rejects port numbers at or beyond the target's input count or the source's output count.
        if (linkTo.numInputs <= linkToIndex)
        {
            return;
        }
        
        if (linkFrom.numOutputs <= linkFromIndex)
        {
            return;
        }
        

        int linkFromInt = sequenceActions.IndexOf(linkFrom);
        int linkToInt = sequenceActions.IndexOf(linkTo);
        // The duplicate test looks only at Flow links with the same endpoints and ports.
        foreach (SequenceLink link in sequenceLinks)
        {
            // Don't add a link if we already have it
            if (link.type == SequenceLink.Type.Flow && link.linkFrom == linkFromInt && link.linkTo == linkToInt &&
                link.linkFromIndex == linkFromIndex && link.linkToIndex == linkToIndex)
                return;
        }
            
        SequenceLink newLink = new SequenceLink(linkFromInt, linkToInt, linkFromIndex, linkToIndex);
        newLink.parentSequence = this;
        sequenceLinks.Add(newLink);
    }


    public void RemoveLink(SequenceLink link)
    {
        if (link == null)
            return;

        if (sequenceLinks.Contains(link))
        {
            link.Delete();
            sequenceLinks.Remove(link);
        }
    }
        
    public SequenceLink AddRefLink(SequenceAction linkFrom, SequenceAction linkTo,
                            int linkFromIndex, int linkToIndex)
    {
        // Returns null when an identical Argument link already exists; otherwise the new link is
        // retyped as Reference.
        SequenceLink link = AddArgLink(linkFrom, linkTo, linkFromIndex, linkToIndex);
        if (link != null)
            link.type = SequenceLink.Type.Reference;

        return link;
    }

    public SequenceLink AddArgLink(SequenceAction linkFrom, SequenceAction linkTo,
                        int linkFromIndex, int linkToIndex)
    {
        int linkFromInt = sequenceActions.IndexOf(linkFrom);
        int linkToInt = sequenceActions.IndexOf(linkTo);
        foreach (SequenceLink link in sequenceLinks)
        {
            // Don't add a link if we already have it
            if (link.type == SequenceLink.Type.Argument && link.linkFrom == linkFromInt && link.linkTo == linkToInt &&
                link.linkFromIndex == linkFromIndex && link.linkToIndex == linkToIndex)
                return null;
        }
        
        SequenceLink newLink = new SequenceLink(linkFromInt, linkToInt, linkFromIndex, linkToIndex);
        newLink.parentSequence = this;
        newLink.type = SequenceLink.Type.Argument;
        sequenceLinks.Add(newLink);

        return newLink;
    }
    
    public void RemoveArgLink(SequenceLink link)
    {
        if (link == null)
            return;

        if (sequenceLinks.Contains(link))
        {
            link.Delete();
            sequenceLinks.Remove(link);
        }
    }


    // Generic method to rebuild the action list from the serialized sequenceActions
    public void RebuildActionList()
    {
        // Every action is re-created from its classType and given the saved fields, keeping list
        // order so link indices stay valid.
        List<SequenceAction> tempActionList = new List<SequenceAction>();

        // First, create duplicates of the sequence actions
        for (int i = 0; i < sequenceActions.Count; i++)
        {
            tempActionList.Add((SequenceAction)Activator.CreateInstance((string)null, sequenceActions[i].classType).Unwrap());
        }
        
        for (int i = 0; i < tempActionList.Count; i++)
        {
            // Copy over saved values
            if (sequenceActions[i].actionArgs != null)
            {
                tempActionList[i].actionArgs = new SequenceAttribute[sequenceActions[i].actionArgs.Length];
                sequenceActions[i].actionArgs.CopyTo(tempActionList[i].actionArgs, 0);
                
                // Rebuilds each attribute's live value from its saved form.
                foreach (SequenceAttribute attr in tempActionList[i].actionArgs)
                    attr.GetSavedValue();            
            }
            if (sequenceActions[i].outputArgs != null)
            {
                tempActionList[i].outputArgs = new SequenceAttribute[sequenceActions[i].outputArgs.Length];
                sequenceActions[i].outputArgs.CopyTo(tempActionList[i].outputArgs, 0);
                
                foreach (SequenceAttribute attr in tempActionList[i].outputArgs)
                    attr.GetSavedValue();  
            }
            
            tempActionList[i].parentSequence = this;
            tempActionList[i].classType = sequenceActions[i].classType;
            tempActionList[i].renderPosX = sequenceActions[i].renderPosX;
            tempActionList[i].renderPosY = sequenceActions[i].renderPosY;
            tempActionList[i].selectedInEditor = sequenceActions[i].selectedInEditor;
            tempActionList[i].locked = sequenceActions[i].locked;
            if (sequenceActions[i].outputLinkColors != null)
            {
                tempActionList[i].outputLinkColors = new Color[sequenceActions[i].outputLinkColors.Length];
                
                sequenceActions[i].outputLinkColors.CopyTo(tempActionList[i].outputLinkColors, 0);
            }
            
            // SetupNode runs after all fields are copied, so it sees the restored state.
            tempActionList[i].SetupNode();
        }
        
        sequenceActions = tempActionList;
    }

    public UnityEngine.Object CloneObject(UnityEngine.Object ob)
    {
        // Returns a new copy made by Unity's Instantiate.
        return Instantiate(ob);
    }
}
