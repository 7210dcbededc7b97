/*
 * In Oculus camera mode, turns this object each frame so its forward axis points along the line
 * from the rift base to it. In any other mode it holds the local rotation it had when enabled.
 */
using UnityEngine;

public class HUDLookAtForRift : MonoBehaviour
{
    private Transform riftTransform;
    private Transform thisTransform;
    private Vector3 originalLocalPosition;
    private Quaternion originalLocalRotation;

    private string riftName = "OVRCameraController";

	void OnEnable()
    {
        thisTransform = transform;
        riftTransform = CameraManager.RiftBase;

        originalLocalPosition = thisTransform.localPosition;
        originalLocalRotation = thisTransform.localRotation;
    }

    void Update()
    {
        if (CameraManager.CurrentCameraMode != CameraManager.CameraMode.Oculus)
            thisTransform.localRotation = originalLocalRotation;
        else
            thisTransform.rotation = Quaternion.LookRotation(thisTransform.position - riftTransform.position);  
    }
}
