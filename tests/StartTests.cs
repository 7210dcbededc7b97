/*
 * Starts the game with chosen command-line arguments and a Steam or non-Steam setup, then checks
 * the first and later starts, lobby joining, the main menu, the mode buttons and gamepad control.
 * The arguments are swapped in through a private runtime field and restored on disposal, so no
 * test leaks them into another.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-4: the start, the command line, the main menu and its gamepad use, through the objects the Player
/// builds (StartScene), with the web-services stand-in on a free port and http_proxy pointed at it.</summary>
public class StartTests : PlayerTest, IDisposable
{
	/// <summary>
	/// The private static field holding the process's arguments; the local StartGame writes it, so
	/// the game reads the arguments given here.
	/// </summary>
	static readonly FieldInfo commandLine = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
	/// <summary>
	/// Captured when the test is constructed, so Dispose can put back the real arguments.
	/// </summary>
	readonly string[] ownArgs = Environment.GetCommandLineArgs();

	public new void Dispose()
	{
		commandLine.SetValue(null, ownArgs);
		base.Dispose();
	}

	/// <summary>Starts the game as its executable would be started with these arguments.</summary>
	static void StartGame(bool steam = true, params string[] args)
	{
		// "Player" stands first as the executable's name, and the game sees the given arguments
		// after it.
		commandLine.SetValue(null, new[] { "Player" }.Concat(args).ToArray());
		PlayerTest.StartGame(steam);
	}

	[Theory]
	[InlineData(true, "Robin/Hood;of\\Sherwood Forest, Nottingham", "RobinHoodofSherwood Fores", "FirstStartupSteam")]
	[InlineData(false, "Robin", null, "FirstStartupNonSteam")]
	public void FirstStartNamesThePlayerChoosesTheResolutionAndLogsTheStart(bool steam, string steamName, string name, string firstRun)
	{
		ManagedSteam.Steam.UserName = steamName;
		StartGame(steam);
		// Only these log lines are kept, and they must appear in this order.
		Assert.Equal(new[] { steam ? "Setting Steamworks Active" : "Non-Steam Version", "Version: 1.0.4", "Loading level Menu" },
			Debug.Lines.Where(l => l.StartsWith("Setting") || l.StartsWith("Non") || l.StartsWith("Version") || l.StartsWith("Loading")));

		string saved = PlayerPrefs.GetString("PName");
		if (name != null) Assert.Equal(name, saved);
		else Assert.True(saved.Length > 0 && saved.Length <= 25 && saved != steamName, saved);
		Assert.Equal(saved, TNManager.playerName);
		Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
		// The first start saves the chosen resolution as strings.
		Assert.Equal(("1920", "1080"), (PlayerPrefs.GetString("ResWidth"), PlayerPrefs.GetString("ResHeight")));
		Assert.Same(CameraManager.MainCamera(), Camera.main); // the scene's main camera, which levels' HUDs look at

		Assert.True(Until(() => Received("stat=StartPC").Any() && Received("stat=" + firstRun).Any() && Received("ec=Start-Windows&ea=Standard").Any()));
		Assert.Equal(steam ? "steam=1" : "steam=0", Received("stat=StartPC")[0].Split('&').Last());
		Application.Quit();
		// After Quit, the Steam stat Start_PC is stored as 1; without Steam, no Stats instance
		// exists.
		if (steam) Assert.Equal(1, ((ManagedSteam.SteamStats)Stats.SteamsStats).StoredInts["Start_PC"]);
		else Assert.Null(Stats.Instance);
	}

	[Fact]
	public void NextStartLoadsTheSavedSettingsNameAndResolution()
	{
		StartGame();
		Assert.True(Until(() => Received("stat=FirstStartupSteam").Any()));
		SettingsManager.SetValue("SenseMA", 2.5f);
		SettingsManager.SetValue("EasyWrists", false);
		SettingsManager.SetValue("Head", 3);
		SettingsManager.SetValue("Windowed", true);
		SettingsManager.SetValue("PName", "Marian");
		Restart();
		// Cleared under the same lock that guards the request list, so only requests from the
		// second start are counted.
		lock (web.Requests) web.Requests.Clear();

		StartGame();
		Assert.Equal((2.5f, false, 3), (ControlManager.MouseSensitivityArcher, ControlManager.ScreenRelativeWrists, Archer.HeadType));
		Assert.Equal("Marian", TNManager.playerName);
		// Windowed set to true leaves the game not fullscreen, at 1920x1060.
		Assert.Equal((1920, 1060, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.True(Until(() => Received("stat=StartPC").Any()));
		Assert.False(Received("FirstStartup").Any());
	}

	/// <summary>
	/// RIFT switches to the Rift cameras at 1280x800, and a numeric +connect_lobby id joins that
	/// lobby; "friend" without RIFT joins none.
	/// </summary>
	[Theory]
	[InlineData(true, "RIFT", "+connect_lobby", "109775240000000099")]
	[InlineData(false, "+connect_lobby", "friend")]
	public void CommandLineStartsTheRiftAndJoinsAFriendsLobby(bool rift, params string[] args)
	{
		ManagedSteam.SteamMatchmaking.Lobbies[109775240000000099UL] = new System.Collections.Generic.Dictionary<string, string> { { "ServerIP", "10.0.0.7" } };
		StartGame(true, args);
		Assert.Equal(rift ? (1280, 800) : (1920, 1080), (Screen.width, Screen.height));
		Assert.Equal(rift, CameraManager.LeftRiftCamera().gameObject.activeInHierarchy);
		Assert.Equal(!rift, CameraManager.MainCamera().gameObject.activeInHierarchy);

		Frames(45);
		Assert.DoesNotContain(Debug.Lines, l => l.Contains("Steam lobby"));
		Frames(10);
		// The lobby join happens after frame 45 and by frame 55.
		Assert.Equal(rift, Debug.Lines.Contains("Joined Steam lobby 109775240000000099 for server 10.0.0.7"));
		Frames(5);
		Assert.Equal(rift ? "Unable to connect to 10.0.0.7:5127" : "", Menu.MenuInstance.errorLabel.text);
	}

	/// <summary>
	/// News in the form "link;text" shows the text with "\n" turned into a line break and opens the
	/// link on click; news without ";" shows nothing and opens nothing.
	/// </summary>
	[Theory]
	[InlineData("http://news.example/cup;Archery cup\\nthis weekend", "Archery cup\nthis weekend", "http://news.example/cup")]
	[InlineData("Servers are down for maintenance", "", null)]
	public void MainMenuShowsVersionNewsAndFilterAndOpensPages(string news, string shown, string opened)
	{
		web.News = news;
		StartGame();
		Menu menu = Menu.MenuInstance;
		Assert.Equal("Version 1.0.4", menu.versionLabel.text);
		Assert.True(Until(() => Received("nettext-1.0.4.txt").Any()));
		Assert.Equal(shown != "", Until(() => menu.netTextLabel.text != "", 1));
		Assert.Equal(shown, menu.netTextLabel.text);
		Click(menu.netTextLabel.gameObject);
		Assert.Equal(opened != null, Debug.Lines.Contains("Steam overlay: " + opened));
		Click("VideoTutorial");
		Assert.Contains("Steam overlay: http://tutorial.example/videotutorial", Debug.Lines);

		Click("Multiplayer");
		Frames(30);
		Assert.Equal("Mode Filter: All", menu.serverBrowserFilterLabel.text);
		Click(menu.serverBrowserFilterLabel.gameObject);
		Assert.Equal("Mode Filter: Team Deathmatch", menu.serverBrowserFilterLabel.text);

		Click("UI Root/Camera/MultiplayerPanel/Back");
		Frames(30);
		Click("Quit");
		Assert.True(EngineLoop.QuitRequested);
		Assert.Contains("Logging Close", Debug.Lines);
	}

	[Theory]
	[InlineData("Targets")]
	[InlineData("AdvancedTargets")]
	[InlineData("WTell")]
	[InlineData("Berserker")]
	[InlineData("Warband")]
	[InlineData("Eggsterminator")]
	[InlineData("Hangman")]
	[InlineData("Space")]
	public void EachModeButtonLoadsItsLevel(string level)
	{
		StartGame();
		Click(level);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Contains("OnLevelWasLoaded " + level, Debug.Lines);
	}

	/// <summary>
	/// Stick up selects Targets and down-left selects Eggsterminator; at (0.3, 0) nothing is
	/// selected and the A-button prompt is absent.
	/// </summary>
	[Theory]
	[InlineData(0f, 1f, "Targets")]
	[InlineData(-0.7f, -0.7f, "Eggsterminator")]
	[InlineData(0.3f, 0f, null)]
	public void GamepadStickPicksAModeAndButtonZeroStartsIt(float x, float y, string level)
	{
		StartGame();
		Input.SetAxis("Joy-Horizontal1", x);
		Input.SetAxis("Joy-Vertical1", y);
		Frames(2);
		Assert.Equal(ControlManager.ControlMode.GamePad, ControlManager.controlMode);
		Assert.Equal(level, UICamera.selectedObject ? UICamera.selectedObject.name : null);
		GameObject prompt = GameObject.Find("AButton");
		Assert.Equal(level, prompt ? prompt.transform.parent.name : null);

		// Pressed and released across two frames, so the press is read as a click on the selected
		// mode.
		Input.SetKey(KeyCode.JoystickButton0, true);
		Frames(1);
		Input.SetKey(KeyCode.JoystickButton0, false);
		Frames(1);
		Assert.Equal(level ?? "Menu", Application.loadedLevelName);
	}

	[Fact]
	public void GamepadBumpersTogetherQuit()
	{
		StartGame();
		Input.SetButton("LeftBumper", true);
		Frames(2);
		// The left bumper alone, held for two frames, does not quit; both bumpers together do.
		Assert.False(EngineLoop.QuitRequested);
		Input.SetButton("RightBumper", true);
		Frames(1);
		Assert.True(EngineLoop.QuitRequested);
		Assert.Contains("Quit from controller", Debug.Lines);
	}
}
