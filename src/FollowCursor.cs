/*
 * Places a cursor mesh at the center of one eye's view while the Oculus camera mode is active, no
 * gamepad is in use, and a menu or the pause screen is open. Otherwise the mesh is hidden. The
 * position is recomputed every LateUpdate and on each "RiftUpdated" message.
 */
using UnityEngine;

public class FollowCursor : MonoBehaviour {
	Transform thisTransform;
	public Camera cameraLeft = null;
	public Camera cameraRight = null;
	public bool rightSide = false;
	MeshRenderer meshRenderer;

	void OnEnable()
	{
		cameraLeft = CameraManager.LeftRiftCamera ();
		cameraRight = CameraManager.RightRiftCamera ();
		meshRenderer = GetComponent<MeshRenderer>();
		thisTransform = transform;

		MessageManager.RegisterReceiver("RiftUpdated", UpdateCursor);
	}

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("RiftUpdated", UpdateCursor);
	}

	void LateUpdate()
	{
		if(CameraManager.CurrentCameraMode != CameraManager.CameraMode.Oculus || 
			ControlManager.controlMode == ControlManager.ControlMode.GamePad ||
			(!GameManager.InMenu && !SceneSetup.Paused))
		{
			meshRenderer.enabled = false;
            return;
		}

		meshRenderer.enabled = true;

		UpdateCursor();
	}

	void UpdateCursor()
	{
		float screenWidth = (float)Screen.width;
		float screenHeight = (float)Screen.height;

		if(CameraManager.OculusSuperSampling1_5)
		{
			screenWidth *= 1.5f;
			screenHeight *= 1.5f;
		}
		else if(CameraManager.OculusSuperSampling2)
		{
			screenWidth *= 2.0f;
			screenHeight *= 2.0f;
		}
		
		// Screen size is scaled by the supersampling factor first; the eye's center is a quarter
		// of the width across, so 1280x800 at 1.5 gives (480, 600), and the right eye adds half
		// the width, giving 1440.
		Vector3 screenPos = new Vector3(screenWidth * 0.5f, screenHeight * 0.5f, 0);
		screenPos.x *= 0.5f;
		screenPos.z = CameraManager.CurrentCamera.nearClipPlane + 0.06f;

		Vector3 worldPos;
		if(rightSide)
		{
			screenPos.x += screenWidth * 0.5f;
			worldPos = CameraManager.CurrentCameraRight.ScreenToWorldPoint(screenPos);
		}
		else
		{
			worldPos = CameraManager.CurrentCamera.ScreenToWorldPoint(screenPos);
		}
		thisTransform.position = worldPos;
	}
}
