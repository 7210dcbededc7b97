/*
 * Dev-build-only media toolkit that persists across scene loads. Number and function keys toggle
 * pause, two slow-motion speeds, a joystick-driven free camera, depth of field tweaks and
 * supersized screenshots. OnGUI lists the controls and, when Steam stats are available,
 * achievement flags and stat values. State lives in public static fields readable from anywhere.
 * Update polls keys every frame using real time, so it keeps working while timeScale is zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MediaMode : MonoBehaviour {
	public static bool Activated = false;
	public static bool Paused = false;
	public static bool SlowMo1 = false;
	public static bool SlowMo2 = false;
	public static bool DOF = false;
	public static bool FreeCam = false;
	public static bool ScreenshotCapturing = false;
	/// <summary>
	/// Free-camera angles in degrees, accumulated across frames and rebuilt into a rotation each
	/// frame; only roll has a reset key.
	/// </summary>
	private static float CameraPitch = 0f;
	private static float CameraYaw = 0f;
	private static float CameraRoll = 0f;
	/// <summary>
	/// Last realtimeSinceStartup seen by Update, used to measure frame time independent of
	/// timeScale.
	/// </summary>
	private static float PreviousTime = 0f;
	public static bool ShowDisplay = true;

	private Vector2 scrollPos = Vector2.zero;

	void Awake()
	{
		// Outside dev builds only this component is removed; the GameObject stays.
		if(!GameManager.DevBuild)
		{
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		// Real time rather than Time.deltaTime, since pause sets timeScale to 0 and slow-mo
		// shrinks it, which would freeze or slow the free camera.
		float deltaTime = Time.realtimeSinceStartup - PreviousTime;
		PreviousTime = Time.realtimeSinceStartup;

		// Cleared every frame, so OnGUI hides the overlay only in a frame where a screenshot key
		// was released.
		ScreenshotCapturing = false;

		if(Input.GetKeyUp(KeyCode.Alpha1))
		{
			// Activation is refused in Zoccer until the scene has started; deactivation is always
			// allowed.
			if(!Activated && GameManager.loadedLevelName == "Zoccer" && ZoccerScene.Instance && !ZoccerScene.Instance.Started)
				return;

			Activated = !Activated;

			// Entering media mode hides the UI camera and shows the help display; leaving restores
			// the UI.
			SceneSetup.CurrentSceneSetup.uiCamera.enabled = !Activated;

			ShowDisplay = Activated;
		}

		if(Activated)
		{
			if(Input.GetKeyUp(KeyCode.BackQuote))
			{
				SceneSetup.CurrentSceneSetup.uiCamera.enabled = !SceneSetup.CurrentSceneSetup.uiCamera.enabled;
			}

			if(Input.GetKeyUp(KeyCode.Tab))
			{
				ShowDisplay = !ShowDisplay;
			}

			if(Input.GetKeyUp(KeyCode.Alpha2))
			{
				Paused = !Paused;
				// Pause wins over slow-mo; otherwise SlowMo1 gives 0.5, SlowMo2 gives 0.1, and
				// neither gives 1.
				Time.timeScale = Paused ? 0f : SlowMo1 ? 0.5f : SlowMo2 ? 0.1f : 1f;
			}
			
			if(Input.GetKeyUp(KeyCode.Alpha3))
			{
				// The two slow-mo modes exclude each other; while paused only the flag changes,
				// and the 2 key applies it on unpause.
				SlowMo2 = false;
				if(!SlowMo1)
				{
					SlowMo1 = true;
					if(!Paused)
					{
						Time.timeScale = 0.5f;
					}
				}
				else
				{
					SlowMo1 = false;
					if(!Paused)
					{
						Time.timeScale = 1f;
					}
				}
			}
			
			if(Input.GetKeyUp(KeyCode.Alpha4))
			{
				SlowMo1 = false;
				
				if(!SlowMo2)
				{
					SlowMo2 = true;
					if(!Paused)
					{
						Time.timeScale = 0.1f;
					}
				}
				else
				{
					SlowMo2 = false;
					if(!Paused)
					{
						Time.timeScale = 1f;
					}
				}
			}

			if(Input.GetKeyUp(KeyCode.Alpha5))
			{
				// Leaving free cam reattaches the camera to the player archer, or in Zoccer to the
				// vp_FPCamera; entering detaches CameraBase from any parent so it moves in world
				// space.
				FreeCam = !FreeCam;
				if(!FreeCam)
				{
					if(Application.loadedLevelName != "Zoccer")
					{
						CameraManager.SetCameraToArcher( GameManager.PlayerArcher, true );
					}
					else
					{
						vp_FPCamera vpCamera = FindObjectOfType<vp_FPCamera>();
						CameraManager.CameraBase.parent = vpCamera.transform;
						CameraManager.CameraBase.localPosition = Vector3.zero;
						CameraManager.CameraBase.localRotation = Quaternion.identity;
					}
					CameraManager.ExternalCamera(false);
				}
				else
				{
					CameraManager.CameraBase.parent = null;
					CameraManager.ExternalCamera(true);
				}
				CameraManager.UpdateHeadStateForCamera();
			}

			if(Input.GetKeyUp(KeyCode.F1))
			{
				// F1 to F5 act on every camera in CameraManager.Cameras and expect each to carry a
				// DepthOfFieldScatter.
				for(int i=0; i<CameraManager.Cameras.Length; i++)
				{
					CameraManager.Cameras[i].GetComponent<DepthOfFieldScatter>().enabled = !CameraManager.Cameras[i].GetComponent<DepthOfFieldScatter>().enabled;
				}
			}
			if(Input.GetKeyUp(KeyCode.F2))
			{
				for(int i=0; i<CameraManager.Cameras.Length; i++)
				{
					CameraManager.Cameras[i].GetComponent<DepthOfFieldScatter>().focalLength -= 0.1f;
				}
			}
			if(Input.GetKeyUp(KeyCode.F3))
			{
				for(int i=0; i<CameraManager.Cameras.Length; i++)
				{
					CameraManager.Cameras[i].GetComponent<DepthOfFieldScatter>().focalLength += 0.1f;
				}
			}
			if(Input.GetKeyUp(KeyCode.F4))
			{
				for(int i=0; i<CameraManager.Cameras.Length; i++)
				{
					CameraManager.Cameras[i].GetComponent<DepthOfFieldScatter>().focalSize -= 0.01f;
				}
			}
			if(Input.GetKeyUp(KeyCode.F5))
			{
				for(int i=0; i<CameraManager.Cameras.Length; i++)
				{
					CameraManager.Cameras[i].GetComponent<DepthOfFieldScatter>().focalSize += 0.01f;
				}
			}

			if(Input.GetKeyUp(KeyCode.Alpha6))
			{
				ScreenshotCapturing = true;
				// The name joins the current year, month, day, hour, minute and second unpadded;
				// the last argument is the supersize factor, matching the 1x to 4x prefixes.
				Application.CaptureScreenshot("SS_1x_" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + ".png",1);
			}
			if(Input.GetKeyUp(KeyCode.Alpha7))
			{
				ScreenshotCapturing = true;
				Application.CaptureScreenshot("SS_2x_" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + ".png",2);
			}
			if(Input.GetKeyUp(KeyCode.Alpha8))
			{
				ScreenshotCapturing = true;
				Application.CaptureScreenshot("SS_3x_" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + ".png",3);
			}
			if(Input.GetKeyUp(KeyCode.Alpha9))
			{
				ScreenshotCapturing = true;
				Application.CaptureScreenshot("SS_4x_" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + ".png",4);
			}

			if(Input.GetKeyUp(KeyCode.Alpha0))
			{
				CameraRoll = 0f;
			}

			if(FreeCam)
			{
				// Holding any of these three joystick buttons doubles every free-cam rate this
				// frame.
				if(Input.GetKey(KeyCode.Joystick1Button0) || Input.GetKey(KeyCode.Joystick1Button8) || Input.GetKey(KeyCode.Joystick1Button9))
				{
					deltaTime *= 2f;
				}

				if(Input.GetButton("RightBumper"))
				{
					CameraRoll += deltaTime * 30f;
				}
				if(Input.GetButton("LeftBumper"))
				{
					CameraRoll -= deltaTime * 30f;
				}

				// x strafes, y rises with Fire1 and sinks with Fire2, and z moves forward;
				// TransformDirection makes this relative to the camera's current facing, at 3
				// units per second.
				Vector3 moveDirection = new Vector3(Input.GetAxis("Joy-Horizontal1"), Input.GetAxis("Fire1") - Input.GetAxis("Fire2"), Input.GetAxis("Joy-Vertical1"));
				CameraManager.CameraBase.position += CameraManager.CameraBase.TransformDirection(moveDirection * deltaTime * 3f );
				CameraPitch += Input.GetAxis("Joy-Vertical2") * deltaTime * 40f;
				CameraYaw += Input.GetAxis("Joy-Horizontal2") * deltaTime * 40f;
				// Composed as yaw, then pitch, then roll, so yaw always turns about world up and
				// roll spins about the viewing direction.
				CameraManager.CameraBase.rotation = Quaternion.Euler(0f,CameraYaw,0f) * Quaternion.Euler(CameraPitch,0f,0f) * Quaternion.Euler(0f,0f,CameraRoll);
			}
		}
	}

	void OnGUI()
	{
		// Skips the overlay so it does not appear in the captured image.
		if(ScreenshotCapturing)
			return;

		if(Activated && ShowDisplay)
		{
			GUI.color = Color.red;
			GUILayout.Label("Press 1 to deactivate Media Mode");
			GUILayout.Label(Paused ? "PAUSED ::: Press 2 to unpause" : "Press 2 to pause");
			GUILayout.Label(SlowMo1 ? "SLOW-MO ::: Press 3 for normal speed" : "Press 3 for Slow-Mo");
			GUILayout.Label(SlowMo2 ? "SUPER SLOW-MO ::: Press 4 for normal speed" : "Press 4 for Super Slow-Mo");
			GUILayout.Label(FreeCam ? "FREE CAM MODE ::: Press 5 to set camera to player" : "Press 5 for Free Cam mode");
			GUILayout.Label("Press 6 for Screenshot (1x scale)");
			GUILayout.Label("Press 7 for Screenshot (2x scale)");
			GUILayout.Label("Press 8 for Screenshot (3x scale)");
			GUILayout.Label("Press 9 for Screenshot (4x scale)");
			GUILayout.Label("Press 0 to reset camera roll");
			GUILayout.Label("Press F1 to toggle Depth of Field");
			GUILayout.Label("Press F2 to decrease DOF focal point");
			GUILayout.Label("Press F3 to increase DOF focal point");
			GUILayout.Label("Press F4 to decrease DOF focal size");
			GUILayout.Label("Press F5 to increase DOF focal size");
			GUILayout.Label("Press ~ to toggle UI");
			GUILayout.Label("Press TAB to toggle this display");

			
			// The stat and achievement panel needs Steam enabled, a live Steamworks interface and
			// a Stats instance.
			if(GameManager.Steam && Steamworks.SteamInterface != null && Stats.Instance)
			{
				if(GUILayout.Button("Reset Stats for user"))
				{
					Stats.ResetStats();
				}

				if(GUILayout.Button("Reset Stats and Achievements for user"))
				{
					Stats.ResetAchievements();
				}

				scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Width(300));

				GUILayout.Label("------ACHIEVEMENTS------");
				AddAchievementLabel("ACH_ShootArrow");
				AddAchievementLabel("ACH_HitATarget");
				AddAchievementLabel("ACH_WinBerserker");
				AddAchievementLabel("ACH_WinWTell");
				AddAchievementLabel("ACH_WinEgg");
				AddAchievementLabel("ACH_Hangman2Guys");
				AddAchievementLabel("ACH_Bullseye");
				AddAchievementLabel("ACH_ArrowDistance");
				AddAchievementLabel("ACH_Kill50DM");
				AddAchievementLabel("ACH_HordeWave10");
				AddAchievementLabel("ACH_Zoccer10Goals");
				AddAchievementLabel("ACH_Zoccer10Kills");
				AddAchievementLabel("ACH_Zoccer50Zombies");
				AddAchievementLabel("ACH_DestroyFlag");
				AddAchievementLabel("ACH_FlipTable");
				AddAchievementLabel("ACH_ArrowKnee");
				AddAchievementLabel("ACH_Impossible");

				// AddAchievementLabel leaves GUI.color green or red from the last entry, so it is
				// reset for the stats list.
				GUI.color = Color.red;
				GUILayout.Space(10f);
				GUILayout.Label("------STATS------");
				// Enumerates a copy, so a change to the live stats dictionary during the pass
				// cannot invalidate the enumerator.
				Dictionary<string,int> tempInts = new Dictionary<string, int>(Stats.Instance.statInts);
				Dictionary<string,int>.Enumerator intEnum = tempInts.GetEnumerator();
				while( intEnum.MoveNext() )
				{
					GUILayout.Label( intEnum.Current.Key + " = " + intEnum.Current.Value );
				}
				Dictionary<string,float> tempFloats = new Dictionary<string, float>(Stats.Instance.statFloats);
				Dictionary<string,float>.Enumerator floatEnum = tempFloats.GetEnumerator();
				while( floatEnum.MoveNext() )
				{
					GUILayout.Label( floatEnum.Current.Key + " = " + floatEnum.Current.Value );
				}
				
				GUILayout.EndScrollView();
			}
		}
	}

	/// <summary>
	/// Shows one achievement's unlocked flag, green when unlocked and red otherwise, and leaves
	/// GUI.color set for whatever is drawn next.
	/// </summary>
	public void AddAchievementLabel(string achievement)
	{
		bool gotAchievement = Achievements.GetAchievement(achievement);
		GUI.color = gotAchievement ? Color.green : Color.red;
		GUILayout.Label(achievement + " = " + gotAchievement);
	}
}
