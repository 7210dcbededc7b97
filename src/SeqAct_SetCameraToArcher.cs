/*
 * Node that, when started, passes GameManager.PlayerArcher to CameraManager.SetCameraToArcher and
 * completes at once; it takes no arguments.
 */
using UnityEngine;

#region Set camera to controlled archer
[System.Serializable]
public class SeqAct_SetCameraToArcher : SequenceAction 
{
    public SeqAct_SetCameraToArcher()
    {
        classType = "SeqAct_SetCameraToArcher";
        type = "SetActive";
        category = "Object Manipulation";
    }

    public override void SetupNode()
    {
        numInputs = 1;
        numOutputs = 1;
        SetDefaultLinkColours();

        ResizeArgArray(0);
    }

    public override void StartAction()
    {
        base.StartAction();

        CameraManager.SetCameraToArcher(GameManager.PlayerArcher, true);
        actionComplete = true;
    }
}
#endregion
