/*
 * The player's camera rig. It sits on the rig's root object, which is kept across level loads, and
 * everything is reached through statics. The rig holds a standard camera and the Rift's camera pair
 * (under the OVRCameraController); the camera mode decides which of the two is switched on. The
 * rig is put on the archer's eyes, on a marker, or at a pose, either at once or by a short smooth
 * move. Putting it on the archer makes it the head camera, any other place an external camera, and
 * the "HeadCamera"/"ExternalCamera" messages tell the player's head whether to hide itself. A black
 * fade in front of the cameras fades in and out.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
	
	public enum CameraMode {
		Standard,
		Oculus
	}
	
	// Requests from the options menu, picked up on the next Update
	public static bool StartUsingRift = false;
	public static bool StopUsingRift = false;
	
	public static bool OculusSuperSampling1_5 = false;
	public static bool OculusSuperSampling2 = false;
	
	private static bool chromaticAberration = false;
	private static bool externalCamera = false;
	private static CameraMode cameraMode = CameraMode.Standard;
	private static CameraManager instance;
	
	public Camera mainCamera;
	public OVRCameraController riftController;
	public Camera leftRiftCamera;
	public Camera rightRiftCamera;
	public Behaviour[] wTellEffects;		// Camera effects only the WTell level turns on
	public Renderer[] fadeRenderers;		// Black quads in front of the cameras
	public float fadeTime = 1.0f;
	public float moveTime = 1.0f;
	
	private Camera[] cameras = new Camera[0];
	private int[] defaultCullingMasks = new int[0];
	
	private float fadeAlpha = 0.0f;
	private float fadeTarget = 0.0f;
	
	private bool moving = false;
	private float moveTimer;
	private Transform moveParent;
	private Vector3 moveStartPosition;
	private Quaternion moveStartRotation;
	private Vector3 moveTargetPosition;
	private Quaternion moveTargetRotation;
	
	public static CameraMode CurrentCameraMode {
		get { return cameraMode; }
		set {
			if (cameraMode == value)
				return;
			
			cameraMode = value;
			ActivateCamera();
			RiftChanged();
		}
	}
	
	public static Transform CameraBase {
		get { return instance ? instance.transform : null; }
	}
	
	public static Transform RiftBase {
		get { return (instance && instance.riftController) ? instance.riftController.transform : null; }
	}
	
	public static Camera[] Cameras {
		get { return instance ? instance.cameras : new Camera[0]; }
	}
	
	public static Camera CurrentCamera {
		get { return cameraMode == CameraMode.Oculus ? LeftRiftCamera() : MainCamera(); }
	}
	
	public static Camera CurrentCameraRight {
		get { return cameraMode == CameraMode.Oculus ? RightRiftCamera() : MainCamera(); }
	}
	
	// Height of the largest screen mode
	public static int maxHeight {
		get {
			Resolution[] resolutions = Screen.resolutions;
			return resolutions.Length > 0 ? resolutions[resolutions.Length - 1].height : Screen.height;
		}
	}
	
	public static Camera MainCamera() {
		return instance ? instance.mainCamera : null;
	}
	
	public static Camera LeftRiftCamera() {
		return instance ? instance.leftRiftCamera : null;
	}
	
	public static Camera RightRiftCamera() {
		return instance ? instance.rightRiftCamera : null;
	}
	
	void Awake () {
		if (instance && instance != this) {
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		cameras = GetComponentsInChildren<Camera>(true);
		defaultCullingMasks = new int[cameras.Length];
		for (int i = 0; i < cameras.Length; i++)
			defaultCullingMasks[i] = cameras[i].cullingMask;
		
		ActivateCamera();
		ShowFade();
	}
	
	// The saved Rift settings take effect at start
	void Start () {
		SettingsManager.Init();
		
		OculusSuperSampling1_5 = SettingsManager.GetValueBool("RiftSS15");
		OculusSuperSampling2 = !OculusSuperSampling1_5 && SettingsManager.GetValueBool("RiftSS");
		chromaticAberration = SettingsManager.GetValueBool("RiftCA");
		ApplyRiftSettings();
	}
	
	void OnDestroy () {
		if (instance == this)
			instance = null;
	}
	
	void Update () {
		if (StartUsingRift) {
			StartUsingRift = false;
			CurrentCameraMode = CameraMode.Oculus;
		}
		if (StopUsingRift) {
			StopUsingRift = false;
			CurrentCameraMode = CameraMode.Standard;
		}
		
		if (fadeAlpha != fadeTarget) {
			fadeAlpha = Mathf.MoveTowards(fadeAlpha, fadeTarget, fadeTime > 0.0f ? Time.deltaTime / fadeTime : 1.0f);
			ShowFade();
		}
	}
	
	void LateUpdate () {
		if (moving) {
			// Someone else moved the rig elsewhere: their placement wins
			if (transform.parent != moveParent) {
				moving = false;
			} else {
				moveTimer += Time.deltaTime;
				float t = Mathf.Clamp01(moveTimer / moveTime);
				t = t * t * (3.0f - 2.0f * t);
				transform.localPosition = Vector3.Lerp(moveStartPosition, moveTargetPosition, t);
				transform.localRotation = Quaternion.Slerp(moveStartRotation, moveTargetRotation, t);
				if (moveTimer >= moveTime)
					moving = false;
			}
		}
		
		if (cameraMode == CameraMode.Oculus)
			MessageManager.SendMessage("RiftUpdated");
	}
	
	// Puts the rig under parent at the given local pose, keeping its world pose to start from when smooth
	static void MoveRig (Transform parent, Vector3 localPosition, Quaternion localRotation, bool smooth) {
		if (!instance)
			return;
		
		Transform rig = instance.transform;
		rig.parent = parent;
		
		instance.moveParent = parent;
		instance.moveTargetPosition = localPosition;
		instance.moveTargetRotation = localRotation;
		
		if (smooth && instance.moveTime > 0.0f) {
			instance.moveStartPosition = rig.localPosition;
			instance.moveStartRotation = rig.localRotation;
			instance.moveTimer = 0.0f;
			instance.moving = true;
		} else {
			rig.localPosition = localPosition;
			rig.localRotation = localRotation;
			instance.moving = false;
		}
	}
	
	public static void SetCameraToArcher (Archer archer, bool smooth) {
		if (!archer)
			return;
		
		MoveRig(archer.eyeCameraTransform ? archer.eyeCameraTransform : archer.transform, Vector3.zero, Quaternion.identity, smooth);
		ExternalCamera(false);
	}
	
	public static void SetCameraPosition (Transform target, bool smooth) {
		if (!target)
			return;
		
		MoveRig(target, Vector3.zero, Quaternion.identity, smooth);
		ExternalCamera(true);
	}
	
	public static void SetCameraPosition (Vector3 position, Quaternion rotation, bool smooth) {
		MoveRig(null, position, rotation, smooth);
		ExternalCamera(true);
	}
	
	// The level's first camera place
	public static void SetCameraStart (Transform start) {
		if (!start)
			return;
		
		MoveRig(start, Vector3.zero, Quaternion.identity, false);
	}
	
	// Switches on the cameras of the current mode and off the others
	public static void ActivateCamera () {
		if (!instance)
			return;
		
		bool oculus = cameraMode == CameraMode.Oculus;
		if (instance.mainCamera)
			instance.mainCamera.gameObject.SetActive(!oculus);
		if (instance.riftController)
			instance.riftController.gameObject.SetActive(oculus);
		
		ApplyRiftSettings();
	}
	
	public static void ExternalCamera (bool external) {
		externalCamera = external;
		UpdateHeadStateForCamera();
	}
	
	// Tells the player's head again whether the camera is inside it
	public static void UpdateHeadStateForCamera () {
		MessageManager.SendMessage(externalCamera ? "ExternalCamera" : "HeadCamera");
	}
	
	// 0 puts back each camera's own mask
	public static void SetCullingMask (int mask) {
		if (!instance)
			return;
		
		for (int i = 0; i < instance.cameras.Length; i++)
			instance.cameras[i].cullingMask = (mask == 0) ? instance.defaultCullingMasks[i] : mask;
	}
	
	public static void DeactivateWTellEffects () {
		if (!instance || instance.wTellEffects == null)
			return;
		
		for (int i = 0; i < instance.wTellEffects.Length; i++) {
			if (instance.wTellEffects[i])
				instance.wTellEffects[i].enabled = false;
		}
	}
	
	// From black to clear; fromBlack starts at full black rather than where the fade is now
	public static void FadeIn (bool fromBlack) {
		if (!instance)
			return;
		
		if (fromBlack)
			instance.fadeAlpha = 1.0f;
		instance.fadeTarget = 0.0f;
		instance.ShowFade();
	}
	
	// From clear to black; fromClear starts fully clear rather than where the fade is now
	public static void FadeOut (bool fromClear) {
		if (!instance)
			return;
		
		if (fromClear)
			instance.fadeAlpha = 0.0f;
		instance.fadeTarget = 1.0f;
		instance.ShowFade();
	}
	
	void ShowFade () {
		if (fadeRenderers == null)
			return;
		
		for (int i = 0; i < fadeRenderers.Length; i++) {
			if (!fadeRenderers[i])
				continue;
			
			fadeRenderers[i].enabled = fadeAlpha > 0.0f;
			fadeRenderers[i].material.color = new Color(0.0f, 0.0f, 0.0f, fadeAlpha);
		}
	}
	
	public static void ResetRiftOrientation (int sensor = 0) {
		if (OVRDevice.ResetOrientation(sensor) && instance)
			MessageManager.SendMessage("RiftUpdated");
	}
	
	public static void EnableSuperSampling1_5 () {
		OculusSuperSampling1_5 = true;
		OculusSuperSampling2 = false;
		RiftChanged();
	}
	
	public static void DisableSuperSampling1_5 () {
		OculusSuperSampling1_5 = false;
		RiftChanged();
	}
	
	public static void EnableSuperSampling2 () {
		OculusSuperSampling2 = true;
		OculusSuperSampling1_5 = false;
		RiftChanged();
	}
	
	public static void DisableSuperSampling2 () {
		OculusSuperSampling2 = false;
		RiftChanged();
	}
	
	public static void EnableChromaticAberration () {
		chromaticAberration = true;
		RiftChanged();
	}
	
	public static void DisableChromaticAberration () {
		chromaticAberration = false;
		RiftChanged();
	}
	
	static void ApplyRiftSettings () {
		if (!instance || !instance.riftController)
			return;
		
		instance.riftController.ScaleRenderTarget = OculusSuperSampling2 ? 2.0f : (OculusSuperSampling1_5 ? 1.5f : 1.0f);
		instance.riftController.ChromaticAberration = chromaticAberration;
	}
	
	// The Rift's view changed: the cursor and the eyes' screen rectangles follow
	static void RiftChanged () {
		ApplyRiftSettings();
		if (instance)
			MessageManager.SendMessage("RiftUpdated");
		SettingsManager.SettingChanged();
	}
}
