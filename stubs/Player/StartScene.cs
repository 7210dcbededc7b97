// Stand-in for the built game's start scene and Menu scene, which are assets: builds the objects these two scenes
// hold, with the game's own classes, blank placeholders where a scene holds art, and NGUI buttons wired to their
// handlers by name (UIButtonMessage), as the scenes wire them. Tests build the very same objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class StartScene
{
	/// <summary>The start scene: the kept GameManager object holding the managers the game reaches through statics,
	/// the music, the camera rig, and the SceneLoader of "Menu". steam false: the non-Steam version's scene.</summary>
	public static void Build(bool steam = true)
	{
		EngineLoop.RegisterLevel(GameManager.menuLevelName, BuildMenu);

		GameObject manager = Root("GameManager");
		GameManager game = manager.AddComponent<GameManager>();
		game.steam = steam;
		manager.AddComponent<DontDestroyObject>();
		manager.AddComponent<ControlManager>();
		game.steamObject = Child("Steam", manager.transform, typeof(Stats));
		game.steamObject.SetActive(false);
		Child("LanLobby", Child("NetworkManager", manager.transform, typeof(NetworkManager)).transform, typeof(TNUdpLobbyClient));
		Child("ServerListManager", manager.transform, typeof(ServerListManager));
		Child("NetConnection", manager.transform, typeof(NetConnection));
		manager.SetActive(true);

		GameObject music = Root("MusicManager");
		music.AddComponent<MusicManager>().musicSource = music.AddComponent<AudioSource>();
		music.SetActive(true);

		GameObject rig = Root("CameraRig");
		CameraManager cameras = rig.AddComponent<CameraManager>();
		GameObject eye = Child("MainCamera", rig.transform, typeof(Camera), typeof(AudioListener), typeof(SSAOEffect), typeof(SunShafts));
		eye.tag = "MainCamera";
		cameras.mainCamera = eye.GetComponent<Camera>();
		foreach (Behaviour effect in new Behaviour[] { eye.GetComponent<SSAOEffect>(), eye.GetComponent<SunShafts>() })
		{
			SettingDrivenComponent driven = eye.AddComponent<SettingDrivenComponent>();
			driven.behaviour = effect;
			driven.isSSAO = effect is SSAOEffect;
			driven.isShafts = effect is SunShafts;
			driven.settingString = driven.isSSAO ? "SSAO" : "LShafts";
		}
		GameObject rift = Child("OVRCameraController", rig.transform, typeof(OVRCameraController));
		cameras.riftController = rift.GetComponent<OVRCameraController>();
		cameras.leftRiftCamera = Child("CameraLeft", rift.transform, typeof(Camera)).GetComponent<Camera>();
		cameras.rightRiftCamera = Child("CameraRight", rift.transform, typeof(Camera)).GetComponent<Camera>();
		Renderer fade = Child("Fade", rig.transform, typeof(MeshRenderer)).GetComponent<Renderer>();
		fade.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		cameras.fadeRenderers = new[] { fade };
		rig.SetActive(true);

		GameObject loader = Root("SceneLoader");
		loader.AddComponent<SceneLoader>().sceneName = GameManager.menuLevelName;
		loader.SetActive(true);
	}

	/// <summary>The Menu scene: its SceneSetup, and the UI root with the Menu script and HUDManager, the UI camera,
	/// and the scene, multiplayer (server browser, host, password, search and error panels) and options panels.</summary>
	public static void BuildMenu()
	{
		GameObject setupObject = Root("SceneSetup");
		SceneSetup setup = setupObject.AddComponent<SceneSetup>();
		setup.inMenu = true;
		setup.startsImmediately = true;

		GameObject ui = Root("UI Root");
		ui.AddComponent<HUDManager>();
		Menu menu = ui.AddComponent<Menu>();
		menu.isMainMenu = true;
		GameObject uiCamera = Child("Camera", ui.transform, typeof(Camera), typeof(UICamera));
		setup.uiCamera = uiCamera.GetComponent<Camera>();
		setup.uiCamera.orthographic = true;

		Transform scene = Panel("ScenePanel", uiCamera.transform, a => a.scene = true);
		menu.targetsButton = Button("Targets", scene, ui, "Targets");
		menu.wtellButton = Button("WTell", scene, ui, "WTell");
		menu.BerserkerButton = Button("Berserker", scene, ui, "ChargingGuy");
		menu.advancedTargetsButton = Button("AdvancedTargets", scene, ui, "AdvancedTargets");
		menu.hordeButton = Button("Warband", scene, ui, "Horde");
		menu.eggsButton = Button("Eggsterminator", scene, ui, "Eggsterminator");
		menu.hangmanButton = Button("Hangman", scene, ui, "Hangman");
		menu.spaceButton = Button("Space", scene, ui, "Space");
		menu.optionsButton = Button("Options", scene, ui, "OptionButton");
		menu.riftButton = Button("Rift", scene, ui, "DisableRift");
		menu.quitButton = Button("Quit", scene, ui, "Exit");
		Button("Multiplayer", scene, ui, "Multiplayer");
		Button("VideoTutorial", scene, ui, "VideoTutorial");
		Button("ZombieSoccer", scene, ui, "MainZoccerButton");
		menu.netTextLabel = Label("NetText", scene);
		Wire(menu.netTextLabel.gameObject, ui, "NetTextButton");
		menu.versionLabel = Label("Version", scene);
		menu.aButton = Child("AButton", scene, typeof(UISprite));
		menu.aButton.SetActive(false);

		Transform multiplayer = Panel("MultiplayerPanel", uiCamera.transform, a => a.multiplayer = true);
		ServerBrowser browser = Child("ServerBrowser", uiCamera.transform, typeof(ServerBrowser)).GetComponent<ServerBrowser>();
		menu.serverBrowserFilterLabel = Label("ModeFilter", multiplayer);
		Wire(menu.serverBrowserFilterLabel.gameObject, ui, "ServerBrowserFilter");
		Button("Refresh", multiplayer, ui, "RefreshServerList");
		Button("Back", multiplayer, ui, "MultiplayerBack");
		foreach (string mode in new[] { "DM", "Horde", "Zoccer" })
		{
			Button("Quick" + mode, multiplayer, ui, "MPButton" + mode + "Quick");
			Button("Host" + mode, multiplayer, ui, "MPButton" + mode + "Host");
		}
		browser.uiTable = Child("ServerTable", multiplayer, typeof(UITable)).GetComponent<UITable>();
		browser.listParent = browser.uiTable.transform;
		browser.columnServerName = Label("ColumnName", multiplayer);
		UIButtonMessageParam join = browser.columnServerName.gameObject.AddComponent<UIButtonMessageParam>();
		join.target = browser.gameObject;
		join.functionName = "JoinServerSB";
		browser.columnServerName.gameObject.AddComponent<TweenColorMultiple>();
		browser.columnServerMode = Label("ColumnMode", multiplayer);
		browser.columnServerPlayers = Label("ColumnPlayers", multiplayer);
		browser.columnServerPing = Label("ColumnPing", multiplayer);
		browser.columnServerLocked = Sprite("Locked", multiplayer);
		browser.columnServerUnlocked = Sprite("Unlocked", multiplayer);
		browser.columnServerError = Sprite("VersionError", multiplayer);
		foreach (Component template in new Component[] { browser.columnServerName, browser.columnServerMode, browser.columnServerPlayers, browser.columnServerPing, browser.columnServerLocked, browser.columnServerUnlocked, browser.columnServerError })
			template.gameObject.SetActive(false);

		// The panels Menu shows while it hides the multiplayer panel stand beside it.
		menu.hostDMPanel = HostPanel("HostDeathmatch", uiCamera.transform, ui, "HostDeathmatch", "CancelDMHost", out menu.deathmatchServerName, out menu.deathmatchPassword, out menu.deathmatchMaxPlayers);
		menu.hostHordePanel = HostPanel("HostHorde", uiCamera.transform, ui, "HostHorde", "CancelHordeHost", out menu.hordeServerName, out menu.hordePassword, out menu.hordeMaxPlayers);
		menu.hostZoccerPanel = HostPanel("HostZoccer", uiCamera.transform, ui, "HostZoccer", "CancelZoccerHost", out menu.zoccerServerName, out menu.zoccerPassword, out menu.zoccerMaxPlayers);
		menu.passwordPanel = Child("PasswordPanel", uiCamera.transform);
		menu.passwordInput = Child("Password", menu.passwordPanel.transform, typeof(UIInput)).GetComponent<UIInput>();
		Button("Join", menu.passwordPanel.transform, browser.gameObject, "JoinServerSBPassword");
		Button("Cancel", menu.passwordPanel.transform, ui, "CancelPasswordInput");
		menu.findingServerPanel = Child("FindingServerPanel", uiCamera.transform);
		menu.quickJoinLabel = Label("Searching", menu.findingServerPanel.transform).gameObject.AddComponent<DotsOnLabel>();
		Button("Cancel", menu.findingServerPanel.transform, ui, "CancelQuickLaunch");
		menu.errorPanel = Child("ErrorPanel", uiCamera.transform);
		menu.errorLabel = Label("Error", menu.errorPanel.transform);
		Button("Close", menu.errorPanel.transform, ui, "CloseError");
		foreach (GameObject panel in new[] { menu.passwordPanel, menu.findingServerPanel, menu.errorPanel })
			panel.SetActive(false);

		Transform options = Panel("OptionsPanel", uiCamera.transform, a => a.options = true);
		OptionsPanel(options);
		menu.optionsHorizontal = Array.ConvertAll(OptionRows, row => options.Find(row).gameObject);
		menu.resolutionPopup = Child("Resolution", options, typeof(UIPopupList)).GetComponent<UIPopupList>();
		menu.optionsBackButton = Button("Back", options, ui, "OptionBackButton");

		setupObject.SetActive(true);
		ui.SetActive(true);
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject Child(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	static Transform Panel(string name, Transform parent, Action<HUDAssignPanel> slots)
	{
		GameObject panel = Child(name, parent, typeof(UIPanel), typeof(HUDAssignPanel));
		slots(panel.GetComponent<HUDAssignPanel>());
		return panel.transform;
	}

	static UILabel Label(string name, Transform parent)
	{
		return Child(name, parent, typeof(UILabel)).GetComponent<UILabel>();
	}

	static readonly string[] OptionRows = { "Display", "Sound", "Controls", "Rift", "Character" };

	/// <summary>An options panel, as the Menu and the levels' pause menus hold it: Options with each widget it names on a
	/// child named after its field, in the tab its row shows, and its rows, buttons, checkboxes, sliders and colour boxes
	/// wired to its handlers.</summary>
	public static Options OptionsPanel(Transform panel)
	{
		Options options = panel.gameObject.AddComponent<Options>();
		int groups = 0;
		// The tabs come first, so that their widgets can sit in them.
		foreach (FieldInfo field in typeof(Options).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).OrderBy(f => !OptionWidgets.Values.Any(place => place[0] == f.Name)))
		{
			string[] place;
			Transform parent = OptionWidgets.TryGetValue(field.Name, out place) ? ((GameObject)typeof(Options).GetField(place[0]).GetValue(options)).transform : panel;
			if (!field.FieldType.IsArray) { field.SetValue(options, Widget(field.Name, parent, field.FieldType, panel.gameObject, place, 0)); continue; }
			Array widgets = Array.CreateInstance(field.FieldType.GetElementType(), WidgetCounts[field.Name]);
			if (field.FieldType == typeof(UIToggle[])) groups++;
			for (int i = 0; i < widgets.Length; i++)
				widgets.SetValue(Widget(field.Name + i, parent, field.FieldType.GetElementType(), panel.gameObject, place, groups), i);
			field.SetValue(options, widgets);
		}
		Wire(options.creditsButton, panel.gameObject, "OptionButtonCredits");
		foreach (string row in OptionRows)
			Button(row, panel, panel.gameObject, "OptionButton" + row);
		foreach (string handler in new[] { "OnNextHead", "OnPreviousHead", "OnNextArm", "OnPreviousArm" })
			Button(handler.Substring(2), options.panelCharacter.transform, panel.gameObject, handler);
		Button("ResetDirection", options.riftContents.transform, panel.gameObject, "ResetRiftDirection");
		return options;
	}

	/// <summary>The tab each widget sits in, and the Options handler that a player's change of a checkbox, slider or
	/// colour box sends.</summary>
	static readonly Dictionary<string, string[]> OptionWidgets = new Dictionary<string, string[]>
	{
		{ "windowCheckbox", new[] { "panelDisplay", "OnWindowedChange" } },
		{ "vsyncCheckbox", new[] { "panelDisplay", "OnVSyncChange" } },
		{ "ssaoCheckbox", new[] { "panelDisplay", "OnSSAOChange" } },
		{ "lightShaftCheckbox", new[] { "panelDisplay", "OnLightShaftsChange" } },
		{ "aaCheckbox", new[] { "panelDisplay", "OnAAChange" } },
		{ "controlsHelpCheckbox", new[] { "panelDisplay", "OnControlsHelpChange" } },
		{ "masterVolumeSlider", new[] { "panelSound", "OnMasterVolumeChange" } },
		{ "musicVolumeSlider", new[] { "panelSound", "OnMusicVolumeChange" } },
		{ "sensMouseArchery", new[] { "panelControls", "OnSensMouseArcheryChanged" } },
		{ "sensMouseZoccer", new[] { "panelControls", "OnSensMouseZoccerChanged" } },
		{ "sensControllerArchery", new[] { "panelControls", "OnSensControllerArcheryChanged" } },
		{ "sensControllerZoccer", new[] { "panelControls", "OnSensControllerZoccerChanged" } },
		{ "easyWristsCheckbox", new[] { "panelControls", "OnEasyWristsChange" } },
		{ "altInputCheckbox", new[] { "panelControls", "OnAltInputChange" } },
		{ "razerHydraCheckbox", new[] { "panelControls", "OnRazerHydraChange" } },
		{ "razerHydraAltCheckbox", new[] { "panelControls", "OnRazerHydraAltChange" } },
		{ "hydraObjects", new[] { "panelControls" } },
		{ "riftContents", new[] { "panelRift" } },
		{ "noRiftLabel", new[] { "panelRift" } },
		{ "useRiftCheckbox", new[] { "riftContents", "OnUseRiftChange" } },
		{ "superSamplingCheckbox", new[] { "riftContents", "OnSuperSamplingChange" } },
		{ "superSamplingCheckbox1_5", new[] { "riftContents", "OnSuperSampling1_5Change" } },
		{ "chromaticAberrationCheckbox", new[] { "riftContents", "OnChromaticAberrationChange" } },
		{ "playerNameInput", new[] { "panelCharacter" } },
		{ "trailColours", new[] { "panelCharacter", "OnTrailColourChange" } },
		{ "headSprites", new[] { "panelCharacter" } },
		{ "armSprites", new[] { "panelCharacter" } },
		{ "armColours", new[] { "panelCharacter", "OnArmColourChange" } },
		{ "armMaleSprites", new[] { "panelCharacter" } },
		{ "armFemaleSprites", new[] { "panelCharacter" } },
	};

	/// <summary>How many heads, arms, arm colours and trail colours the character options offer, and the Hydra's widgets.</summary>
	static readonly Dictionary<string, int> WidgetCounts = new Dictionary<string, int> { { "trailColours", 7 }, { "headSprites", 5 },
		{ "armSprites", 3 }, { "armColours", 5 }, { "armMaleSprites", 5 }, { "armFemaleSprites", 5 }, { "hydraObjects", 1 } };

	/// <summary>A widget: a child object, or the component of that type on it; a checkbox or slider sends its handler
	/// (place[1]) to the target, and a toggle of a group (above 0) is one of a set of colour boxes.</summary>
	static object Widget(string name, Transform parent, Type type, GameObject target, string[] place, int group)
	{
		if (type == typeof(GameObject)) return Child(name, parent);
		Component widget = Child(name, parent, type).GetComponent(type);
		string handler = place != null && place.Length > 1 ? place[1] : null;
		UIToggle toggle = widget as UIToggle;
		if (toggle != null) { toggle.target = target; toggle.functionName = handler; toggle.group = group; }
		UISlider slider = widget as UISlider;
		if (slider != null) { slider.target = target; slider.functionName = handler; }
		return widget;
	}

	static UISprite Sprite(string name, Transform parent)
	{
		UISprite sprite = Child(name, parent, typeof(UISprite)).GetComponent<UISprite>();
		sprite.spriteName = name;
		return sprite;
	}

	static void Wire(GameObject button, GameObject target, string handler)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = handler;
	}

	static GameObject Button(string name, Transform parent, GameObject target, string handler)
	{
		GameObject button = Child(name, parent, typeof(UISprite), typeof(UIButton));
		Wire(button, target, handler);
		return button;
	}

	static GameObject HostPanel(string name, Transform parent, GameObject ui, string host, string cancel, out UIInput serverName, out UIInput password, out HUDMaxPlayers maxPlayers)
	{
		GameObject panel = Child(name, parent);
		serverName = Child("ServerName", panel.transform, typeof(UIInput)).GetComponent<UIInput>();
		password = Child("Password", panel.transform, typeof(UIInput)).GetComponent<UIInput>();
		maxPlayers = Child("MaxPlayers", panel.transform, typeof(UILabel), typeof(HUDMaxPlayers)).GetComponent<HUDMaxPlayers>();
		Button("More", panel.transform, maxPlayers.gameObject, "Increment");
		Button("Fewer", panel.transform, maxPlayers.gameObject, "Decrement");
		UILabelLimit nameLimit = serverName.gameObject.AddComponent<UILabelLimit>();
		nameLimit.minCharacters = 3;
		nameLimit.associatedButton = Button("Host", panel.transform, ui, host).GetComponent<UIButton>();
		password.gameObject.AddComponent<UILabelLimit>().allowSpaces = false;
		Button("Cancel", panel.transform, ui, cancel);
		panel.SetActive(false);
		return panel;
	}
}
