/*
 * Starts the game from one scene object. Awake stores itself as the static Instance, turns Steam
 * support on or off from the inspector flag, loads saved settings into ControlManager, reads
 * command-line switches, picks a screen resolution and prepares Analytics. Start then settles the
 * player name, waits a second and sends startup events. Update keeps the cursor lock in step with
 * menu, pause and control state. Other classes read the static fields here, such as RoundTarget
 * reading Steam and PlayerArcher, so Awake has to run before code that depends on them.
 */
using UnityEngine;
using System.Collections;
using ManagedSteam.SteamTypes; // Used for connecting through lobby

public class GameManager : MonoBehaviour {
	
	public static GameManager Instance; //singleton accessor
	
	
	//Steam Username
	public static string PlayerName = "Guest";
	
	public static string loadedLevelName = "StartScene"; //cache loaded scene at OnLevelWasLoaded
	
	public const string menuLevelName = "Menu"; //a literal Name of the Menu
	
	public const string Version = "1.0.4"; //On any build ensure this is properly set corresponding
	
	public static bool InMenu = false; //Whether or not cursor should be visible and input redirected to menu
	
	/// <summary>
	/// Awake overwrites this from the instance field steam, so its initializer only matters before
	/// Awake runs.
	/// </summary>
	public static bool Steam = true; //should steam integration load at runtime
	public static bool DevBuild = false;
	public static bool FUCKTHISSHIT = false;

	public bool steam = true; //cache for inspector purposes
	
	/// <summary>
	/// In Awake this object is activated when steam is true and destroyed otherwise.
	/// </summary>
	public GameObject steamObject;
	
	public static GameObject PlayerArcherObject;
	public static Archer PlayerArcher;
	
	void Awake () {
		Instance = this;
		
		Steam = steam;
		if (steam) {
			Debug.Log("Setting Steamworks Active");
			steamObject.SetActive(true);
			// Stats is only initialised in the Steam branch; the non-Steam branch never calls
			// Init.
			Stats.Instance.Init();
			Debug.Log("Steamworks Activated");
		}
		else {
			Debug.Log("Non-Steam Version");
			Destroy(steamObject);
		}
				
		Debug.Log("Version: " + Version);
		loadedLevelName = Application.loadedLevelName;
		
		// Init comes before the GetValue calls below, which copy the saved sensitivity and wrist
		// options into ControlManager's statics.
		SettingsManager.Init();
		ControlManager.MouseSensitivityArcher = SettingsManager.GetValueFloat("SenseMA");
		ControlManager.ControllerSensitivityArcher = SettingsManager.GetValueFloat("SenseCA");
		ControlManager.MouseSensitivityZoccer = SettingsManager.GetValueFloat("SenseMZ");
		ControlManager.ControllerSensitivityZoccer = SettingsManager.GetValueFloat("SenseCZ");
		ControlManager.ScreenRelativeWrists = SettingsManager.GetValueBool("EasyWrists");
		
		// The setting defaults to off because flipping the calculations in ControlManager to use these results is a pain
		ControlManager.UseAlternateInput = SettingsManager.GetValueBool("AltInput");
		
		Archer.InitPlayerArcherSettings();
		
		// Get Parameters
		string[] parm = System.Environment.GetCommandLineArgs();
		string modeStr = string.Empty;
		
		// Each argument is lowered before it is compared, so matching ignores case. Any of the
		// four Oculus switches sets the camera mode, and '+connect_lobby' takes the next argument
		// as the lobby id. For example, '+connect_lobby 12345' starts ConnectToLobby("12345").
		for (int i = 0; i < parm.Length; i++) {
			// Check for Oculus parameter
			if ((parm[i].ToLower() == "oculusvr") || (parm[i].ToLower() == "rift") || (parm[i].ToLower() == "ovr") || (parm[i].ToLower() == "oculusrift")) {
				modeStr = parm[i].ToLower();
				CameraManager.CurrentCameraMode = CameraManager.CameraMode.Oculus;
			}
			
			// Check for Steam lobby connect
			if (parm[i].ToLower() == "+connect_lobby") {
				// When the switch is the last argument, there is no id and nothing is started.
				if (parm.Length > i + 1) {
					StartCoroutine(ConnectToLobby(parm[i + 1]));
				}
			}
		}
		
		
		// Oculus mode ignores any saved resolution and forces 1280x800 fullscreen.
		if (CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus) {
			Screen.SetResolution(1280, 800, true);
		}
		else {
			// Set resolution
			Resolution[] resolutions = Screen.resolutions;
			// Saved values are used only when both keys exist in PlayerPrefs. Otherwise the last
			// entry of Screen.resolutions is used fullscreen and saved as ResWidth and ResHeight.
			if ((PlayerPrefs.HasKey("ResWidth") == true) && (PlayerPrefs.HasKey("ResHeight") == true)) {
				int resWidth = SettingsManager.GetValueInt("ResWidth");
				int resHeight = SettingsManager.GetValueInt("ResHeight");
				bool fullscreen = true;
				fullscreen = !SettingsManager.GetValueBool("Windowed");
				
				// A windowed height equal to the last listed resolution's height is cut by 20. For
				// example, a saved 1920x1080 window on a list ending at 1080 opens at 1920x1060.
				if ((fullscreen == false) && (resHeight == resolutions[resolutions.Length - 1].height)) {
					resHeight -= 20;
				}
				
				Screen.SetResolution(resWidth, resHeight, fullscreen);
			} else {
				Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
				SettingsManager.SetValue("ResWidth", resolutions[resolutions.Length - 1].width);
				SettingsManager.SetValue("ResHeight", resolutions[resolutions.Length - 1].height);
			}
		}
		
		Analytics.Version = NetUtils.URLEncode(Version);
		// The username is encrypted, trimmed to 21 characters and then URL-encoded, so the final
		// string can be longer than 21.
		Analytics.Username = Analytics.EncyrptString(System.Environment.UserName);
		Analytics.Username = Analytics.Username.Substring(0, Mathf.Min(Analytics.Username.Length, 21));
		Analytics.Username = NetUtils.URLEncode(Analytics.Username);
		Analytics.Steam = Steam ? "1" : "0";
		
		Analytics.ConnectGoogleAnalytics("ExampleStudio", "PA-F", "UA-00000000-0", "127.0.0.1");
		Analytics.SetupStatLogging("http://stats.example/probablyarchery/final/statlog/addstat.php");
	}
	
	/// <summary>
	/// The saved name wins, then the Steam name when Steam is on, then a random one. The choice
	/// goes through SetPlayerName, so it is cleaned and saved again.
	/// </summary>
	IEnumerator Start() {
		//load steam Name
		string savedPName = SettingsManager.GetValueString("PName");
		if (savedPName == string.Empty) {
			if (Steam) {
				savedPName = Steamworks.GetSteamName();
			}
			if (savedPName == string.Empty) {
				savedPName = ProbablyArcheryDefinitions.GetRandomPlayerName();
			}
		}
		SetPlayerName(savedPName);
		
		yield return new WaitForSeconds(1.0f);
		
		//only send starup flags if has never been started
		if (!SettingsManager.GetValueBool("HasRan")) {
			SettingsManager.SetValue("HasRan", true);
			if (!Steam) {
				Analytics.LogSEG(Analytics.Stats.FirstStartupNonSteam, 0);
			} else {
				Analytics.LogSEG(Analytics.Stats.FirstStartupSteam, 0);
			}
		}
		
		QualitySettings.vSyncCount = SettingsManager.GetValueBool("VSync") ? 1 : 0;
		
		if (CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus) {
			Stats.SetStat("Device_Rift", 1);
			Analytics.LogSEG(Analytics.Stats.UseOculus, 0);
		}
		
		// These events and the Start_PC stat are sent on every launch, unlike the first-start
		// event above.
		Analytics.LogGoogle("Start-Windows", CameraManager.CurrentCameraMode.ToString(), 1);
		Analytics.LogSEG(Analytics.Stats.StartPC, 0);
		Stats.IncrementStat("Start_PC", 1);
	}
	
	/// <summary>
	/// Removes every backslash, slash and semicolon, then keeps at most 25 characters, so "a/b;c"
	/// becomes "abc". The cleaned name goes to PlayerName, TNManager and the PName setting, and is
	/// returned to the caller.
	/// </summary>
	public static string SetPlayerName(string playerName) {
		playerName = playerName.Replace("\\", string.Empty);
		playerName = playerName.Replace("/", string.Empty);
		playerName = playerName.Replace(";", string.Empty);
		
		if (playerName.Length > 25) {
			playerName = playerName.Substring(0, 25);
		}
		
		PlayerName = playerName; //set for steam library
		TNManager.playerName = PlayerName; //set for network use
		SettingsManager.SetValue("PName", playerName);
		return playerName;
	}
	
	/// <summary>
	/// The cursor locks in Oculus mode, in gamepad mode, or during active play: not in a menu, not
	/// paused, level not finished and not in Credits. Otherwise it unlocks only for mouse play
	/// outside Oculus mode. The lockCursor checks avoid rewriting the same value each frame.
	/// </summary>
	void Update () {
		if ((CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus) ||
			(ControlManager.controlMode == ControlManager.ControlMode.GamePad) ||
			( (InMenu == false) && (SceneSetup.Paused == false) && (SceneSetup.LevelFinished == false) && (Application.loadedLevelName != "Credits") ) ) {
			if (Screen.lockCursor == false) {
				Screen.lockCursor = true;
			}
		} else if ((InMenu == true) || (SceneSetup.Paused == true) || (SceneSetup.LevelFinished == true) || (Application.loadedLevelName == "Credits") ) {
			if ( (ControlManager.controlMode != ControlManager.ControlMode.GamePad) && (CameraManager.CurrentCameraMode != CameraManager.CameraMode.Oculus) ) {
				if (Screen.lockCursor == true) {
					Screen.lockCursor = false;
				}
			}
		}
		
		// Releasing R or joystick button 6 calls ResetRiftOrientation in every camera mode.
		if (Input.GetKeyUp(KeyCode.R) || Input.GetKeyUp(KeyCode.JoystickButton6)) {
			CameraManager.ResetRiftOrientation(0);	
		}
	}
	
	private void OnLevelWasLoaded() {
		loadedLevelName = Application.loadedLevelName;
		Debug.Log("OnLevelWasLoaded " + loadedLevelName); //log for debug help
	}
	
	void OnApplicationQuit () {
		Debug.Log("Logging Close");
		Analytics.LogGoogle("Closing", Time.realtimeSinceStartup.ToString(), 0);
		// Elapsed real time is cut to whole seconds in a ushort, which holds up to 65535.
		Analytics.LogSEG(Analytics.Stats.Exit, (ushort)Time.realtimeSinceStartup);
		Debug.Log("Close Logged");
	}
	
	// Connect to steam lobby 
	IEnumerator ConnectToLobby(string lobbyIdStr) {
		// Waits one second after Awake starts this coroutine. It then stops quietly when Steam is
		// off or the id is not a valid ulong, such as "abc".
		yield return new WaitForSeconds(1.0f);
		
		if (Steam == false) { yield break; }
		
		ulong lobbyId = 0;
		if (ulong.TryParse(lobbyIdStr, out lobbyId)) {
			Steamworks.JoinServerFromLobby(new SteamID(lobbyId));
		}
	}
}
