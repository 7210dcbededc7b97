/*
 * Prepares each level when it loads and then runs its pause, intro, win and loss flow. Awake puts
 * the UI panels under the UI camera, resets the shared static flags, and applies gravity, clip
 * planes and camera effects. OnEnable subscribes to the "WonLevel", "LostLevel" and
 * "SettingChanged" messages, and OnDisable drops them again. Start logs the level start and spawns
 * the player archer outside multiplayer. After that, Update turns key presses into Pause, Unpause,
 * SkipIntro, a return to the menu or a restart. The game state lives in static flags read through
 * the static properties and CurrentSceneSetup, and each setter calls HUDManager.HUDStateChanged
 * before it stores the new value.
 */
using UnityEngine;
using System.Collections;

public class SceneSetup : MonoBehaviour {
	public Transform cameraStart;
	public Camera uiCamera;
	public Transform cameraParent;
	public GameObject[] uiPanels = new GameObject[0];
	public bool inMenu;
	/// <summary>
	/// Awake copies this into Physics.gravity, so it sets global physics for the whole level.
	/// </summary>
	public Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);
	public bool setGravityOnHitTargets;
	public bool noGravityOnTargets = true;
	/// <summary>
	/// Static copies of the two instance flags above, written in Awake, so other code can read them
	/// without a SceneSetup reference.
	/// </summary>
	public static bool NoGravityOnTargets = true;
	public static bool SetGravityOnHitTargets;
	public float volume = 1.0f;
	public bool allowFastForward;
	public bool multiplayer;
	
	/// <summary>
	/// Filled once in OnEnable and never refreshed, so it only holds archers that existed at that
	/// moment.
	/// </summary>
	Archer[] allArchers;
	
	
	/// <summary>
	/// These flags are static, so they outlive a level load, and Awake and OnDisable reset them to
	/// keep one level's state from leaking into the next.
	/// </summary>
	private static bool paused;
	private static bool showControls = true;
	public static bool Paused {
		get {
			return paused;
		}
		// HUDManager is notified before the field changes, so anything it reads at once still sees
		// the old value.
		set {
			HUDManager.HUDStateChanged();
			paused = value;
		}
	}
	
	public bool startsImmediately;
	private static bool gameplayStarted;
	private static bool levelFinished;
	public static bool restarting;
	public static bool GameplayStarted {
		get {
			return gameplayStarted;
		}
		set {
			HUDManager.HUDStateChanged();
			gameplayStarted = value;
		}
	}
	public static bool LevelFinished {
		get {
			return levelFinished;
		}
		set {
			HUDManager.HUDStateChanged();
			levelFinished = value;
		}
	}
	public static bool ShowControls {
		get {
			return showControls;
		}
		set {
			HUDManager.HUDStateChanged();
			showControls = value;
		}
	}
	
	
	/// <summary>
	/// Camera pose saved by Pause and put back by Unpause, unless Unpause follows the player archer
	/// instead.
	/// </summary>
	Vector3 unpausePosition;
	Quaternion unpauseRotation;
	public Transform pausePosition;
	public Transform winCameraPosition;
	public Transform loseCameraPosition;
	public GameObject[] showWhenWon = new GameObject[0];
	public GameObject[] showWhenLost = new GameObject[0];
	public GameObject[] showWhenPaused = new GameObject[0];
	public GameObject[] hideWhenWon = new GameObject[0];
	public GameObject[] hideWhenLost = new GameObject[0];
	public GameObject[] hideWhenPaused = new GameObject[0];
		
	
	public float shadowDistance = 45.0f;
		
	public float nearClip = 0.17f;
	public float farClip = 780.0f;
	
	public Color lightShaftsColour = new Color32(35, 162, 225, 255);
	public Transform lightShaftsCaster;
	public bool shaftsRelyOnZBuffer = true;
	public float shaftsIntensity = 1.15f;
	
	public bool useLightShafts = true;
	public bool useSSAO = true;
	public bool useDepthOfField;
	public bool useBloom;
	public bool useToneMapping;
	
	/// <summary>
	/// When this is null, the culling mask becomes 0 rather than a copy of a camera's mask.
	/// </summary>
	public Camera copyCullingMask;
	
	public static SceneSetup CurrentSceneSetup;
	
	/// <summary>
	/// The quick-launch flags are cleared on every level load, so a quick launch fires only on the
	/// first load after it was requested.
	/// </summary>
	void Awake () {
		UICamera.useFakeMouse = false;
		ServerBrowser.DoQuickLaunchDeathmatch = false;
		ServerBrowser.DoQuickLaunchHorde = false;
		ServerBrowser.DoQuickLaunchZoccer = false;
		
		MultiplayerSetup.InMultiplayer = multiplayer;
		if (!MultiplayerSetup.InMultiplayer)
			MultiplayerSetup.CurrentMultiplayerSetup = null;
		
		GameplayStarted = false;
		LevelFinished = false;
		
		
		
		CurrentSceneSetup = this;
		// Each panel prefab is cloned under the UI camera with a zeroed local pose, and its prefab
		// localScale is put back because parenting keeps world scale. Any panel whose name
		// contains "Options" starts hidden.
		for (int uiIndex = 0; uiIndex < uiPanels.Length; uiIndex++)
		{
			GameObject ui = (GameObject)Instantiate(uiPanels[uiIndex]);
			if(ui.name.Contains("Options"))
				ui.SetActive(false);
			ui.transform.parent = uiCamera.transform;
			ui.transform.localPosition = Vector3.zero;
			ui.transform.localRotation = Quaternion.identity;
			ui.transform.localScale = uiPanels[uiIndex].transform.localScale;
			
			UIAnchor[] anchors = ui.GetComponentsInChildren<UIAnchor>();
			for (int i = 0; i < anchors.Length; i ++)
			{
				// Anchors get the camera and update at once, so the panels are placed before the
				// first frame is drawn.
				anchors[i].uiCamera = uiCamera;
				anchors[i].Update();
			}
		}
		
		HUDManager.DoShowScenePanel();
		
		CameraManager.DeactivateWTellEffects();
		
		UICamera.current = uiCamera.GetComponent<UICamera>();
		
		// This overrides the false set above, and it fires a second HUD notice with the scene's
		// real starting value.
		GameplayStarted = startsImmediately;
		LevelFinished = false;
		Paused = false;
		
		ShowControls = SettingsManager.GetValueBool("ControlsHelp");
		GameManager.InMenu = inMenu;
		SetGravityOnHitTargets = setGravityOnHitTargets;
		NoGravityOnTargets = noGravityOnTargets;
		
		Physics.gravity = gravity;
		
		if(cameraStart != null)
		  CameraManager.SetCameraStart(cameraStart);
		
		CameraManager.ActivateCamera();
		// A level that waits for an intro starts on the external camera until GameplayStart.
		if (!startsImmediately)
			CameraManager.ExternalCamera(true);
		
		// Loading the menu clears multiplayer team choices and chat, and recalibrates the motion
		// controllers.
		if (Application.loadedLevelName == "Menu"){
			MultiplayerDeathmatchSetup.PlayerTeam = 255;
			MultiplayerDeathmatchSetup.HasHadAMatch = false;
			ZoccerScene.PlayerTeam = 255;
			ChatInput.ClearChat();
			
			SixenseInput.Recalibrate();
		}
		
		SetupVisuals();
	}
	
	void OnEnable () {
		CurrentSceneSetup = this;
		// OnEnable runs after Awake on the same object, so this mask is applied after the camera
		// setup above.
		CameraManager.SetCullingMask(copyCullingMask == null ? 0 : copyCullingMask.cullingMask);
		allArchers = (Archer[])FindObjectsOfType(typeof(Archer));
	
		MessageManager.RegisterReceiver("WonLevel", WonLevel);
		MessageManager.RegisterReceiver("LostLevel", LostLevel);
		MessageManager.RegisterReceiver("SettingChanged", SettingsChanged);
		// This is broadcast right after subscribing, so this object and every other receiver read
		// the current settings at once.
		MessageManager.SendMessage("SettingChanged");
		
		if(cameraParent)
		{
			// The shared camera rig is moved under this scene's mount, with a zeroed local pose.
			CameraManager.CameraBase.parent = cameraParent;
			CameraManager.CameraBase.localPosition = Vector3.zero;
			CameraManager.CameraBase.localRotation = Quaternion.identity;
		}
	}
	
	
	void OnDisable () {
		// Restores the master volume from settings when the level is left.
		AudioListener.volume = SettingsManager.GetValueFloat("MasterVolume");
		
		MessageManager.UnregisterReceiver("WonLevel", WonLevel);
		MessageManager.UnregisterReceiver("LostLevel", LostLevel);
		MessageManager.UnregisterReceiver("SettingChanged", SettingsChanged);
		
		// Unparenting keeps the shared rig from being destroyed along with this scene's objects.
		if (CameraManager.CameraBase)
			CameraManager.CameraBase.parent = null;
		
		LevelFinished = false;
		GameplayStarted = false;
		Paused = false;
		ShowControls = SettingsManager.GetValueBool("ControlsHelp");
		
		HUDManager.DoShowScenePanel();
	}
	
	
	/// <summary>
	/// The Menu and Zoccer levels record no SEG stats. Every other scene except Menu still reaches
	/// the Google log below. The time is seconds since startup, cast to ushort.
	/// </summary>
	void Start () {
		string level = Application.loadedLevelName;
		
		if (level != "Menu") {
			switch (level){
			case "Zoccer":
				break;
			case "Targets":
				Analytics.LogSEG(Analytics.Stats.StartTargets1, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_Targets1", 1);
				break;

			case "AdvancedTargets":
				Analytics.LogSEG(Analytics.Stats.StartTargetsAdv, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_Targets2", 1);
				break;

			case "WTell":
				Analytics.LogSEG(Analytics.Stats.StartWTell, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_WTell", 1);
				break;

			case "Space":
				Analytics.LogSEG(Analytics.Stats.StartSpace, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_Space", 1);
				break;

			case "Berserker":
				Analytics.LogSEG(Analytics.Stats.StartBerserker, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_Berserker", 1);
				break;

			case "Eggsterminator":
				Analytics.LogSEG(Analytics.Stats.StartEggsterminator, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_BreakStuff", 1);
				break;

			case "Hangman":
				Analytics.LogSEG(Analytics.Stats.StartTheNoose, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_Hangman", 1);
				break;

			case "Warband":
				Analytics.LogSEG(Analytics.Stats.StartWarband, (ushort)Time.realtimeSinceStartup);
				Stats.IncrementStat("Level_Warband", 1);
				break;
			}
			 
			Analytics.LogGoogle("Start", level, (int)Time.realtimeSinceStartup); 
		}
		
		
		if (!MultiplayerSetup.InMultiplayer) {
			GameObject spawner = GameObject.Find ("ArcherSpawn");
			// The search falls back to "ArcherSpawn1", and with neither object present no archer
			// is created.
			if (spawner == null) spawner = GameObject.Find ("ArcherSpawn1");
			
			
			if (spawner != null) {
				ObjectManager.CreateArcher (spawner.transform);
				
			}
		}
	}
	
	/// <summary>
	/// Each effect is changed only on cameras that carry its component, so a missing effect is
	/// skipped rather than added.
	/// </summary>
	void SetupVisuals () {
		QualitySettings.shadowDistance = shadowDistance;
		for (int c = 0; c < CameraManager.Cameras.Length; c++) {
			CameraManager.Cameras[c].nearClipPlane = nearClip;
			CameraManager.Cameras[c].farClipPlane = farClip;
			
			if (CameraManager.Cameras[c].GetComponent<SSAOEffect>())
				CameraManager.Cameras[c].GetComponent<SSAOEffect>().enabled = useSSAO;
			
			if (CameraManager.Cameras[c].GetComponent<SunShafts>()) {
				CameraManager.Cameras[c].GetComponent<SunShafts>().enabled = useLightShafts;
				CameraManager.Cameras[c].GetComponent<SunShafts>().sunColor = lightShaftsColour;
				CameraManager.Cameras[c].GetComponent<SunShafts>().sunTransform = lightShaftsCaster;
				CameraManager.Cameras[c].GetComponent<SunShafts>().useDepthTexture = shaftsRelyOnZBuffer;
				CameraManager.Cameras[c].GetComponent<SunShafts>().sunShaftIntensity = shaftsIntensity;
			}
			
			if (CameraManager.Cameras[c].GetComponent<DepthOfFieldScatter>())
				CameraManager.Cameras[c].GetComponent<DepthOfFieldScatter>().enabled = useDepthOfField;
		}
	}
	
	void SettingsChanged () {
		ShowControls = SettingsManager.GetValueBool("ControlsHelp");
	}
	
	/// <summary>
	/// Key 8 writes the current state flags to the log.
	/// </summary>
	void Update () {
		if (Input.GetKeyUp(KeyCode.Alpha8)){
			Debug.Log("GameplayStarted: "+GameplayStarted+
				      "\nLevelFinished: "+LevelFinished+
				      "\nPaused: "+Paused+
				      "\nInMenu: "+GameManager.InMenu+
				      "\nScreen.lockCursor: "+Screen.lockCursor+
				      "\nShowControls: "+ShowControls);
		}
		
		// Escape or the pad button always unpauses a paused game, but pauses only while the level
		// is unfinished. It does nothing in Menu or Credits.
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton7)) {
			if (GameManager.loadedLevelName != "Menu"
				&& Application.loadedLevelName != "Credits") {
				if (Paused) {
					Unpause();
				} else if (!LevelFinished) {
					Pause();
				}
			}
		}
		
		// While the controls panel shows during a pause or at the end, Enter returns to the menu
		// and Backspace reloads the level. The reload is skipped in multiplayer.
		if (Paused || LevelFinished) {
			if (HUDManager.ShowControlsPanel){
				if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.JoystickButton1)) {
					if (CameraManager.CameraBase)
						CameraManager.CameraBase.parent = null;
					
					CameraManager.FadeOut(true);
					// Unpause runs before the load because Time.timeScale persists across levels,
					// and Pause left it at 0.
					Unpause();
					
					if (CameraManager.CameraBase)
						CameraManager.CameraBase.parent = null;
					
					Application.LoadLevel("Menu");
				} else if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.JoystickButton3)) {
					if (!MultiplayerSetup.InMultiplayer) {
						if (CameraManager.CameraBase)
							CameraManager.CameraBase.parent = null;
					
						Unpause();
					
						if (CameraManager.CameraBase)
							CameraManager.CameraBase.parent = null;
					
						Application.LoadLevel(Application.loadedLevelName);
					}
				}
			}
		}
		
		
		// Before gameplay starts and while not paused, Enter or the pad button skips the intro.
		if (!Paused && !GameplayStarted) {
			if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.JoystickButton1)) {
				SkipIntro();
			}
		}
	}
	
	public void AllowFastForward () {
		allowFastForward = true;
	}
	
	/// <summary>
	/// Only sped-up time is clamped back to 1. A timeScale of 0 from a pause is left alone.
	/// </summary>
	public void DisallowFastForward () {
		allowFastForward = false;
		
		if (Time.timeScale > 1.0f) {
			Time.timeScale = 1.0f;
		}
	}
	
	/// <summary>
	/// Both helpers act only on the archers captured in OnEnable.
	/// </summary>
	public void SetArchersToFarCamera(){
		for (int a = 0; a < allArchers.Length; a++) {
			allArchers[a].SetForFarCamera();
		}
	}
	
	public void SetArchersToCloseCamera(){
		for (int a = 0; a < allArchers.Length; a++) {
			allArchers[a].SetForCloseCamera();
		}
	}
	
	/// <summary>
	/// Called through the "WonLevel" message. It logs the win, moves to the win camera unless a dev
	/// build is in media mode, and marks the level finished. The flag is set before "SetHUD" is
	/// sent so HUD listeners see the finished state.
	/// </summary>
	public void WonLevel () {
		
		switch (GameManager.loadedLevelName){
		case "Targets":
			Analytics.LogSEG(Analytics.Stats.WinTargets1, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_Targets1", 1);
			break;

		case "AdvancedTargets":
			Analytics.LogSEG(Analytics.Stats.WinTargetsAdv, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_Targets2", 1);
			break;

		case "WTell":
			Analytics.LogSEG(Analytics.Stats.WinWTell, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_WTell", 1);
			break;

		case "Space":
			Analytics.LogSEG(Analytics.Stats.WinSpace, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_Space", 1);
			break;

		case "Berserker":
			Analytics.LogSEG(Analytics.Stats.WinBerserker, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_Berserker", 1);
			break;

		case "Eggsterminator":
			Analytics.LogSEG(Analytics.Stats.WinEggsterminator, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_BreakStuff", 1);
			break;

		case "Hangman":
			Analytics.LogSEG(Analytics.Stats.WinTheNoose, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_Hangman", 1);
			break;

		case "Warband":
			Analytics.LogSEG(Analytics.Stats.WinWarband, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelWon_Warband", 1);
			break;
		}
		
		if (!(GameManager.DevBuild && MediaMode.Activated) && winCameraPosition)
			CameraManager.SetCameraPosition(winCameraPosition, true);
		
		LevelFinished = true;
		
		MessageManager.SendMessage("SetHUD");
		HUDManager.HUDStateChanged();
		
		// Null entries are skipped, so empty slots in these inspector arrays cause no errors.
		for (int i = 0; i < showWhenWon.Length; i++){
			if (showWhenWon[i] == null)
				continue;
			
			showWhenWon[i].SetActive(true);
		}
		for (int i = 0; i < hideWhenWon.Length; i++){
			if (hideWhenWon[i] == null)
				continue;
			
			hideWhenWon[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Called through the "LostLevel" message and mirrors WonLevel. The Targets and AdvancedTargets
	/// levels log no loss stats.
	/// </summary>
	public void LostLevel () {
		
		switch (GameManager.loadedLevelName){
		case "WTell":
			Analytics.LogSEG(Analytics.Stats.LoseWTell, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelLost_WTell", 1);
			break;

		case "Space":
			Analytics.LogSEG(Analytics.Stats.LoseSpace, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelLost_Space", 1);
			break;

		case "Berserker":
			Analytics.LogSEG(Analytics.Stats.LoseBerserker, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelLost_Berserker", 1);
			break;

		case "Eggsterminator":
			Analytics.LogSEG(Analytics.Stats.LoseEggsterminator, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelLost_BreakStuff", 1);
			break;

		case "Hangman":
			Analytics.LogSEG(Analytics.Stats.LoseTheNoose, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelLost_Hangman", 1);
			break;

		case "Warband":
			Analytics.LogSEG(Analytics.Stats.LoseWarband, (ushort)Time.realtimeSinceStartup);
			Stats.IncrementStat("LevelLost_Warband", 1);
			break;
		}
		
		if (!(GameManager.DevBuild && MediaMode.Activated) && loseCameraPosition)
			CameraManager.SetCameraPosition(loseCameraPosition, true);
		
		LevelFinished = true;
		
		MessageManager.SendMessage("SetHUD");
		HUDManager.HUDStateChanged();
		
		for (int i = 0; i < showWhenLost.Length; i++){
			if (showWhenLost[i] == null)
				continue;
			
			showWhenLost[i].SetActive(true);
		}
		for (int i = 0; i < hideWhenLost.Length; i++){
			if (hideWhenLost[i] == null)
				continue;
			
			hideWhenLost[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// The camera pose must be saved before SetPauseCamera moves it, because Unpause restores this
	/// pose.
	/// </summary>
	public void Pause () {
		Paused = true;
		
		unpausePosition = CameraManager.CameraBase.position;
		unpauseRotation = CameraManager.CameraBase.rotation;
		StartCoroutine(SetPauseCamera());
		
		Screen.lockCursor = false;
		
		MessageManager.SendMessage("SetHUD");
		HUDManager.HUDStateChanged();
		MessageManager.SendMessage("Paused");
		
		for (int i = 0; i < showWhenPaused.Length; i++){
			if (showWhenPaused[i] == null)
				continue;
			
			showWhenPaused[i].SetActive(true);
		}
		for (int i = 0; i < hideWhenPaused.Length; i++){
			if (hideWhenPaused[i] != null)
				hideWhenPaused[i].SetActive(false);
		}
		
		// Multiplayer keeps time running, so only single-player games freeze on pause.
		if (!MultiplayerSetup.InMultiplayer)
			Time.timeScale = 0.0f;
	}
	
	/// <summary>
	/// timeScale returns to 1 first. During live gameplay the camera goes back to the player archer
	/// if there is one. Otherwise it returns to the pose saved by Pause.
	/// </summary>
	public void Unpause () {
		Time.timeScale = 1.0f;
		Paused = false;
		
		if (GameplayStarted && !LevelFinished) {
			if (!GameManager.PlayerArcher) {
				CameraManager.SetCameraPosition(unpausePosition, unpauseRotation, false);
			} else {
				CameraManager.SetCameraToArcher(GameManager.PlayerArcher, true);
			}
		} else {
			CameraManager.SetCameraPosition(unpausePosition, unpauseRotation, false);
		}
		
		// Pause released the cursor, and this locks it again.
		Screen.lockCursor = true;
		
		HUDManager.DoShowScenePanel();
		
		MessageManager.SendMessage("SetHUD");
		MessageManager.SendMessage("HUDStateChanged");
		MessageManager.SendMessage("Unpaused");
		
		for (int i = 0; i < showWhenPaused.Length; i++){
			if (showWhenPaused[i] == null)
				continue;
			
			showWhenPaused[i].SetActive(false);
		}
		for (int i = 0; i < hideWhenPaused.Length; i++){
			if (hideWhenPaused[i] != null)
				hideWhenPaused[i].SetActive(true);
		}
	}
	
	public void SkipIntro () {
		MessageManager.SendMessage("SkipIntro");
		GameplayStart();
	}
	
	/// <summary>
	/// Waits one frame before moving to the pause spot. Frames still run at timeScale 0, so the
	/// wait ends even while paused.
	/// </summary>
	IEnumerator SetPauseCamera () {
		yield return null;
			
		if (pausePosition)
			CameraManager.SetCameraPosition(pausePosition, false);
		
	}
	
	/// <summary>
	/// Runs only once per level. It drops any intro fast-forward, then sends "GameplayStart" after
	/// the HUD messages.
	/// </summary>
	public void GameplayStart () {
		if (GameplayStarted)
			return;
		
		DisallowFastForward();
		GameplayStarted = true;
		MessageManager.SendMessage("SetHUD");
		MessageManager.SendMessage("HUDStateChanged");
		MessageManager.SendMessage("GameplayStart");
	}
	
	/// <summary>
	/// Does nothing when there is no player archer.
	/// </summary>
	public void KillPlayer () {
		if (GameManager.PlayerArcher)
			GameManager.PlayerArcher.Kill();
	}
}
