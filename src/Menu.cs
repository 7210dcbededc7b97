/*
 * Drives the main and pause menus: it loads single-player scenes, switches HUDManager panels
 * between the scene, options and multiplayer screens, opens the host, password, error and
 * quick-join sub-panels, and starts hosting through NetworkManager. On enable it resets the
 * server-browser filter, requests a remote text line and registers for the "ResolutionChanged"
 * message, which it also sends itself whenever the multiplayer panel is shown or hidden. On the
 * main menu with a gamepad, Update maps the left stick to one of eight mode buttons and moves a
 * fake mouse and an A-button hint onto it. Methods that open a sub-panel first call
 * BaseMultiplayerPanelSetup to close every sub-panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour {
	public GameObject targetsButton;
	public GameObject wtellButton;
	public GameObject BerserkerButton;
	public GameObject advancedTargetsButton;
	public GameObject hordeButton;
	public GameObject eggsButton;
	public GameObject hangmanButton;
	public GameObject spaceButton;
	public GameObject optionsButton;
	public GameObject optionsBackButton;
	public GameObject quitButton;
	public GameObject steamButton;
	public GameObject aButton;
	public GameObject riftButton;
	
	/// <summary>
	/// Static, so it is shared by every Menu; set when the options screen opens and cleared by
	/// Awake and OptionBackButton.
	/// </summary>
	public static bool showingOptions;
	
	private bool pressingDirection = false;
	private int previousSelected = 0;
	
	public GameObject[] optionsHorizontal;
	
	public UISlider musicSlider;
	public UIPopupList resolutionPopup;
	public GameObject popupBackSprite;
	
	/// <summary>
	/// Index into optionsHorizontal for gamepad navigation of the options screen; SelectUp and
	/// SelectDown wrap it so it stays inside the array.
	/// </summary>
	private int optionSelected = 0;
	
	public bool isMainMenu = false;
	
	public UILabel netTextLabel;
	/// <summary>
	/// Static, so a URL and text fetched once survive later Menu instances; NetTextButton ignores
	/// clicks until NetTextFound has stored a URL.
	/// </summary>
	private static string NetTextURL = string.Empty;
	private static string NetText = string.Empty;
	
	public UILabel versionLabel;
	
	public GameObject hostDMPanel;
	public GameObject hostHordePanel;
	public GameObject hostZoccerPanel;
	public GameObject passwordPanel;
	public GameObject findingServerPanel;
	public GameObject errorPanel;
	
	public DotsOnLabel quickJoinLabel;
	public UILabel     errorLabel;
	public UIInput     passwordInput;
	public UILabel     serverBrowserFilterLabel;
	
	/// <summary>
	/// Local offset of the A-button hint, applied only after the hint has been parented to the
	/// selected button.
	/// </summary>
	private float aButtomOffsetX = 100f;
	private float aButtomOffsetY = 145f;

	// HOST GAME INPUTS (server lobby)
	public UIInput zoccerServerName;
	public UIInput zoccerPassword;
	public HUDMaxPlayers zoccerMaxPlayers;
	public UIInput deathmatchServerName;
	public UIInput deathmatchPassword;
	public HUDMaxPlayers deathmatchMaxPlayers;
	public UIInput hordeServerName;
	public UIInput hordePassword;
	public HUDMaxPlayers hordeMaxPlayers;
	
	public static Menu MenuInstance;
	
	/// <summary>
	/// Any open connection or channel is dropped whenever a menu scene wakes, so the menu never
	/// starts while still attached to a game.
	/// </summary>
	private void Awake() {
		showingOptions = false;
		MenuInstance = this;
		
		CameraManager.FadeIn( true );

		if ( TNManager.isConnected || TNManager.isInChannel )
		{
			NetworkManager.Disconnect();
		}
		

	}
	
	/// <summary>
	/// The filter is reset to 0 together with its label so both agree with the cycle in
	/// ServerBrowserFilter.
	/// </summary>
	private void OnEnable() {
		MenuInstance = this;
		ServerBrowser.ModeFilter = 0;
		serverBrowserFilterLabel.text = "Mode Filter: All";
		versionLabel.text = "Version 1.0.4";
		
		HUDManager.HideAllPanels(true);
		HUDManager.ShowScenePanel = true;
		HUDManager.FadeScenePanel = 0.99f;
		
		// URL for the net text
		NetConnection.Instance.LoadURL("http://updates.example/probablyarchery/final/nettext/nettext-1.0.4.txt", NetTextFound);
		
		// Paired with the unregister in OnDisable; MessageManager keeps delegates in a static
		// dictionary that outlives this object, so without it a destroyed Menu would still be
		// called.
		MessageManager.RegisterReceiver("ResolutionChanged", ResChanged);
		
		StartCoroutine(PeriodicAnchorFix());
	}
	
	private void OnDisable() {
		MessageManager.UnregisterReceiver("ResolutionChanged", ResChanged);
	}

    private void Start()
    {
        if (ServerBrowser.Instance)
        {
            ServerBrowser.Instance.RefreshServers();
        }
    }
	
	private void ResChanged() {
		UICamera.FakeScreenResize = true;
	}
	
	/// <summary>
	/// Once a second while the component is enabled, raises the same UICamera resize flag that
	/// ResChanged sets.
	/// </summary>
	private IEnumerator PeriodicAnchorFix() {
		while (enabled) {
			yield return new WaitForSeconds(1.0f);
			UICamera.FakeScreenResize = true;
		}
	}
	
	/// <summary>
	/// Expects exactly "url;text" and silently keeps the previous state on any other shape. For
	/// "a;b\nc" with a literal backslash-n, the URL becomes "a" and the label shows "b" and "c" on
	/// two lines; a second semicolon in the text gives three parts and the whole result is dropped.
	/// </summary>
	private void NetTextFound(bool success, string result, byte[] resultsBytes, string callbackText) {
		if (result == null || result.Length == 0) {
			return;
		}
		
		if (!result.Contains(";")) {
			return;
		}
		
		string[] parsedURL = result.Split(';');
		if (parsedURL.Length != 2) {
			return;
		}
		
		NetTextURL = parsedURL[0];
		netTextLabel.text = parsedURL[1].Replace("\\n", "\n");
		netTextLabel.ResizeCollider();
	}
	
	private void Update() {
		float joyX = Input.GetAxis("Joy-Horizontal1");
		float joyY = Input.GetAxis("Joy-Vertical1");
		
		// This button opens options both from the pause menu and the main menu, and jumps
		// selection to the first option.
		if (Input.GetKeyDown(KeyCode.Joystick1Button3)) {
            if (SceneSetup.Paused || isMainMenu) {
				showingOptions = true;
				optionsButton.SendMessage("OnClick");
				
				optionSelected = 0;
				SelectOption();
			}
		}

        // Everything below runs only on the main menu.
        if (!isMainMenu) return;
        if (Input.GetKeyDown(KeyCode.Joystick1Button1)) {
			Multiplayer();
		} else if (Input.GetButton("LeftBumper") && Input.GetButton("RightBumper")) {
			Debug.Log("Quit from controller");
			Exit();
		}
		
		// Outside gamepad mode the fake mouse is switched off so the real mouse drives the UI.
		if (ControlManager.controlMode != ControlManager.ControlMode.GamePad) {
			UICamera.useFakeMouse = false;
			return;
		}
		
		UICamera.useFakeMouse = true;
		
		// Dead zone: the stick counts only when its length exceeds 0.4, e.g. x 0.3 and y 0.3 give
		// about 0.42 and pass.
		float dist = Mathf.Sqrt(Mathf.Pow(joyX, 2) + Mathf.Pow(joyY, 2));
		if (dist > 0.4f) {
			// Atan2 with x first measures degrees clockwise from the positive y axis; negative
			// results are shifted into 0 to 360. Example: x 1, y 0 gives 90, selecting
			// BerserkerButton; x -1, y 0 gives -90, then 270, selecting hangmanButton.
			float rotation = Mathf.Atan2(joyX, joyY) * 180 / Mathf.PI;
			if (rotation < 0) {
				rotation = 360 + rotation;
			}

			bool found = false;
			int selected = -1;
			// Eight 45-degree sectors centred on 0, 45, 90 and so on, taken in order targets,
			// wtell, Berserker, advanced targets, horde, eggs, hangman and space.
			if (rotation > 337.5f || rotation < 22.5f) {
				selected = 0;
				UICamera.selectedObject = targetsButton;
				found = true;
			} else if (rotation > 22.5f && rotation < 67.5f) {
				selected = 1;
				UICamera.selectedObject = wtellButton;
				found = true;
			} else if (rotation > 67.5f && rotation < 112.5f) {
				selected = 2;
				UICamera.selectedObject = BerserkerButton;
				found = true;
			} else if (rotation > 112.5f && rotation < 157.5f) {
				selected = 3;
				UICamera.selectedObject = advancedTargetsButton;
				found = true;
			} else if (rotation > 157.5f && rotation < 202.5f) {
				selected = 4;
				UICamera.selectedObject = hordeButton;
				found = true;
			} else if (rotation > 202.5f && rotation < 247.5f) {
				selected = 5;
				UICamera.selectedObject = eggsButton;
				found = true;
			} else if (rotation > 247.5f && rotation < 292.5f) {
				selected = 6;
				UICamera.selectedObject = hangmanButton;
				found = true;
			} else {
				selected = 7;
				UICamera.selectedObject = spaceButton;
				found = true;
			}
			
			if (selected >= 0) {
				// Clicking happens on release of button 0, and only while the stick is held
				// outside the dead zone.
				if (Input.GetKeyUp(KeyCode.JoystickButton0)) {
					UICamera.selectedObject.SendMessage("OnClick");
				}
			} else {
				UICamera.fakeMousePosition = Vector2.zero;
			}
			
			// The fake mouse is placed over the chosen button in screen space so UICamera hover
			// and click behave as for a real pointer.
			if (UICamera.selectedObject) {
				UICamera.fakeMousePosition = SceneSetup.CurrentSceneSetup.uiCamera.WorldToScreenPoint(UICamera.selectedObject.transform.position);
			}
			
			if (found && UICamera.selectedObject) {
				// Assigning transform.parent keeps the world transform, so the hint is first moved
				// under the button's parent and given unit scale there, then reparented onto the
				// button and offset locally.
				aButton.transform.parent = UICamera.selectedObject.transform.parent;
				aButton.transform.localScale = new Vector3(1f, 1f, 1f);
				aButton.transform.parent = UICamera.selectedObject.transform;
				aButton.transform.localPosition = new Vector3(aButtomOffsetX, aButtomOffsetY, -1f);
			} 
			
			previousSelected = selected;
			aButton.SetActive(true);
		} else {
			// Releasing the stick clears the selection and hides the hint.
			UICamera.fakeMousePosition = Vector2.zero;
			UICamera.selectedObject = null;
			aButton.SetActive(false);
		}
	}

	/// <summary>
	/// While the resolution popup is open, the arrow key is forwarded to it instead; otherwise the
	/// index wraps, e.g. from 0 with four options to 3.
	/// </summary>
	public void SelectUp() {
		if (resolutionPopup.isOpen) {
			resolutionPopup.SendMessage("OnKey", KeyCode.UpArrow);
		} else {
			optionSelected--;
			if (optionSelected < 0) {
				optionSelected = optionsHorizontal.Length - 1;
			}
			SelectOption();
		}
	}
	
	/// <summary>
	/// Mirror of SelectUp: past the last option the index wraps back to 0.
	/// </summary>
	public void SelectDown() {
		if (resolutionPopup.isOpen) {
			resolutionPopup.SendMessage("OnKey", KeyCode.DownArrow);
		} else {
			optionSelected++;
			if (optionSelected > optionsHorizontal.Length - 1) {
				optionSelected = 0;
			}
			SelectOption();
		}
	}
	
	public void SelectOption() {
		UICamera.selectedObject = optionsHorizontal[optionSelected];
	}
	
	public void SelectLeft() {
	}
	
	public void SelectRight() {
	}
	
	private void DumbStart() {
	}

	private void Multiplayer() {
		HUDManager.ShowScenePanel = false;
		HUDManager.ShowOptionsPanel = false;
		HUDManager.ShowMultiplayerPanel = true;
		HUDManager.ShowControlsPanel = false;
	}
	
	private void MultiplayerBack() {
		HUDManager.ShowScenePanel = true;
		HUDManager.ShowOptionsPanel = false;
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.ShowControlsPanel = false;
	}
	
	private void Exit() {
		NetworkManager.Disconnect();
		Application.Quit();
	}
	
	private void Targets() {
		Application.LoadLevel("Targets");
	}
	
	private void ChargingGuy() {
		Application.LoadLevel("Berserker");
	}
	
	private void Hangman() {
		Application.LoadLevel("Hangman");
	}
	
	private void Horde() {
		Application.LoadLevel("Warband");
	}
	
	private void Space() {
		Application.LoadLevel("Space");
	}
	
	private void AdvancedTargets() {
		Application.LoadLevel("AdvancedTargets");
	}
	
	private void Eggsterminator() {
		Application.LoadLevel("Eggsterminator");
	}
	
	private void WTell() {
		Application.LoadLevel("WTell");
	}
	
	private void OptionButton() {
		showingOptions = true;
		HUDManager.ShowScenePanel = false;
		HUDManager.ShowOptionsPanel = true;
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.ShowControlsPanel = false;
	}
	
	private void OptionBackButton() {
		showingOptions = false;
		HUDManager.ShowScenePanel = true;
		HUDManager.ShowOptionsPanel = false;
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.ShowControlsPanel = false;
	}
	
	public void VideoTutorial() {
		Analytics.LogSEG(Analytics.Stats.VideoTutorial, 0);
		
		if (GameManager.Steam) {
			Steamworks.OpenURL("http://tutorial.example/videotutorial");
		} else {
			Application.OpenURL("http://tutorial.example/videotutorial");
		}
	}
	
	// probably archery multiplayer
	public void MPButtonZoccerHost() {
		BaseMultiplayerPanelSetup();
		
		HideMultiplayerPanel();
		hostZoccerPanel.SetActive(true);
	}
	
	public void MPButtonDMHost() {
		BaseMultiplayerPanelSetup();
		
		HideMultiplayerPanel();
		hostDMPanel.SetActive(true);
	}
	
	public void MPButtonHordeHost() {
		BaseMultiplayerPanelSetup();
		
		HideMultiplayerPanel();
		hostHordePanel.SetActive(true);
	}
	
	public void MainZoccerButton() {
		HUDManager.ShowScenePanel = false;
		HUDManager.ShowOptionsPanel = false;
		HUDManager.ShowMultiplayerPanel = true;
		HUDManager.ShowControlsPanel = false;
		
		Analytics.LogSEG(Analytics.Stats.ButtonMainMenuZoccer, (ushort)Time.realtimeSinceStartup);
		
		// The flag tells MPButtonZoccerQuick, run one second later, that this entry was already
		// logged, so the quick-launch event is not also recorded.
		fromMainMenuZoccerButton = true;
		Invoke("MPButtonZoccerQuick", 1f);
	}
	
	/// <summary>
	/// Also reached directly from its own button, in which case the flag is false and the
	/// quick-launch event is logged; the flag is cleared on each call.
	/// </summary>
	public void MPButtonZoccerQuick() {
		if (!fromMainMenuZoccerButton) {
			Analytics.LogSEG(Analytics.Stats.QuickLaunchZoccer, (ushort)Time.realtimeSinceStartup);
		}
		fromMainMenuZoccerButton = false;
		
		QuickLaunchPanel();
		ServerBrowser.QuickJoinZoccer();
	}
	
	private bool fromMainMenuZoccerButton = false;
	
	private void MPButtonDMQuick() {
		Analytics.LogSEG(Analytics.Stats.QuickLaunchDM, (ushort)Time.realtimeSinceStartup);
		
		QuickLaunchPanel();
		ServerBrowser.QuickJoinDeathMatch();
	}
	
	private void MPButtonHordeQuick() {
		Analytics.LogSEG(Analytics.Stats.QuickLaunchHorde, (ushort)Time.realtimeSinceStartup);
		
		QuickLaunchPanel();
		ServerBrowser.QuickJoinHorde();
	}
	
	/// <summary>
	/// Closes the search window after a delay through CancelQuickLaunch, which also stops the quick
	/// join.
	/// </summary>
	public void CloseQuickLaunchWindow( float timeToWait )
	{
		Invoke ("CancelQuickLaunch", timeToWait);
	}
	
	public void CancelQuickLaunch() {
		ServerBrowser.CancelQuickJoin();
		findingServerPanel.SetActive(false);
		ShowMultiplayerPanel();
	}
	
	public void CloseError() {
		ServerBrowser.CancelQuickJoin();
		errorPanel.SetActive(false);
		ShowMultiplayerPanel();
	}
	
	/// <summary>
	/// After the shared reset, the multiplayer panel is hidden again so only the error panel
	/// remains in view; ShowPasswordPanel and QuickLaunchPanel follow the same sequence.
	/// </summary>
	public void ShowError(string text) {
		errorLabel.text = text;
		BaseMultiplayerPanelSetup();
		
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.FadeMultiplayerPanel = 0.01f;
		errorPanel.SetActive(true);
	}
	
	public void ShowPasswordPanel(){
		// The field is cleared each time so a previous entry is never reused.
		passwordInput.value = string.Empty;
		BaseMultiplayerPanelSetup();
		
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.FadeMultiplayerPanel = 0.01f;
		passwordPanel.SetActive(true);
	}
	
	public void CancelDMHost() {
		hostDMPanel.SetActive(false);
		ShowMultiplayerPanel();
	}
	
	public void CancelHordeHost() {
		hostHordePanel.SetActive(false);
		ShowMultiplayerPanel();
	}
	
	public void CancelZoccerHost() {
		hostZoccerPanel.SetActive(false);
		ShowMultiplayerPanel();
	}
	
	public void CancelPasswordInput() {
		passwordPanel.SetActive(false);
		ShowMultiplayerPanel();
	}
	
	private void QuickLaunchPanel() {
		quickJoinLabel.SetText("Searching for Match\n");
		
		BaseMultiplayerPanelSetup();
		
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.FadeMultiplayerPanel = 0.01f;
		findingServerPanel.SetActive(true);
	}
	
	/// <summary>
	/// Closes all six sub-panels and shows the multiplayer panel; callers that need it hidden
	/// overwrite both HUDManager values right after this call.
	/// </summary>
	private void BaseMultiplayerPanelSetup() {
		HUDManager.ShowMultiplayerPanel = true;
		HUDManager.FadeMultiplayerPanel = 0.99f;
		
		findingServerPanel.SetActive(false);
		hostDMPanel.SetActive(false);
		hostHordePanel.SetActive(false);
		hostZoccerPanel.SetActive(false);
		errorPanel.SetActive(false);
		passwordPanel.SetActive(false);
		
		if (ServerBrowser.Instance) {
			ServerBrowser.Instance.UpdateTable();
		}
	}
	
	/// <summary>
	/// Sending "ResolutionChanged" reaches ResChanged on any registered Menu, forcing UICamera to
	/// re-lay out after the panel switch.
	/// </summary>
	private void ShowMultiplayerPanel() {
		HUDManager.ShowMultiplayerPanel = true;
		HUDManager.FadeMultiplayerPanel = 0.01f;
		MessageManager.SendMessage("ResolutionChanged");
		
		if (ServerBrowser.Instance) {
			ServerBrowser.Instance.UpdateTable();
		}
	}
	
	private void HideMultiplayerPanel() {
		HUDManager.ShowMultiplayerPanel = false;
		HUDManager.FadeMultiplayerPanel = 0.01f;
		MessageManager.SendMessage("ResolutionChanged");
		
		if (ServerBrowser.Instance) {
			ServerBrowser.Instance.UpdateTable();
		}
	}
	
    /// <summary>
    /// Cycles the filter 0, 1, 2, 3 and back to 0, updates the label to match and rebuilds the list
    /// from the server browser's current data.
    /// </summary>
    public void ServerBrowserFilter()
    {
		ServerBrowser.ModeFilter++;
		if (ServerBrowser.ModeFilter >= 4) {
			ServerBrowser.ModeFilter = 0;
		}
		
		if (ServerBrowser.ModeFilter == 0) {
			serverBrowserFilterLabel.text = "Mode Filter: All";
		}
		
		if (ServerBrowser.ModeFilter == 1) {
			serverBrowserFilterLabel.text = "Mode Filter: Team Deathmatch";
		}
		
		if (ServerBrowser.ModeFilter == 2) {
			serverBrowserFilterLabel.text = "Mode Filter: Co-op Horde";
		}
		
		if (ServerBrowser.ModeFilter == 3) {
			serverBrowserFilterLabel.text = "Mode Filter: Zombie Soccer";
		}

		ServerBrowser.Instance.PopulateList();
	}
	
	public void RefreshServerList() {
		ServerBrowser.Instance.RefreshServers();
	}

    public void HostZoccer()
    {
        Analytics.LogSEG(Analytics.Stats.HostZoccer, (ushort)Time.realtimeSinceStartup);

        // Each host method passes its own game-mode value and scene name along with the typed
        // server name, password and player count, the count narrowed to ushort.
        NetworkManager.HostServer(zoccerServerName.value, (int)ProbablyArcheryDefinitions.GameMode.Zoccer, "Zoccer",
            zoccerPassword.value, (ushort) zoccerMaxPlayers.value);
    }
	
    public void HostDeathmatch()
    {
		Analytics.LogSEG(Analytics.Stats.HostDM, (ushort)Time.realtimeSinceStartup);

        NetworkManager.HostServer(deathmatchServerName.value, (int)ProbablyArcheryDefinitions.GameMode.Deathmatch, "MPDeathmatch",
            deathmatchPassword.value, (ushort) deathmatchMaxPlayers.value);
    }

    public void HostHorde()
    {
		Analytics.LogSEG(Analytics.Stats.HostHorde, (ushort)Time.realtimeSinceStartup);

        NetworkManager.HostServer(hordeServerName.value, (int)ProbablyArcheryDefinitions.GameMode.Horde, "MPHorde",
            hordePassword.value, (ushort) hordeMaxPlayers.value);
    }
	
	/// <summary>
	/// Opens the URL from the fetched text through Steamworks when GameManager.Steam is set,
	/// otherwise through Application.OpenURL, and logs the click first.
	/// </summary>
	public void NetTextButton() {
		if (NetTextURL != string.Empty)
		{
			Analytics.LogSEG(Analytics.Stats.NetText, 0);
			
			if (GameManager.Steam) {
				Steamworks.OpenURL(NetTextURL);
			} else {
				Application.OpenURL(NetTextURL);
			}
		}
	}
	
	/// <summary>
	/// Returns the camera to standard mode.
	/// </summary>
	public void DisableRift() {
		CameraManager.CurrentCameraMode = CameraManager.CameraMode.Standard;
	}
}
