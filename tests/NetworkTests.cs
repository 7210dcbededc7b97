using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ManagedSteam;
using UnityEngine;
using Xunit;

/// <summary>Jobs 28-31 and 38: the web services run on a free port, reached through http_proxy as the game's WWW does.</summary>
public class NetworkTests : GameTest, IDisposable
{
	readonly WebServer web = WebServer.Start(0);
	static readonly HttpClient direct = new HttpClient(new HttpClientHandler { UseProxy = false });
	Menu menu;
	UITable table;
	UIButton hostButton;

	public NetworkTests()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + web.Port);
	}

	void IDisposable.Dispose() { web.Stop(); Environment.SetEnvironmentVariable("http_proxy", null); Dispose(); }

	/// <summary>Another machine lists its server on the web list.</summary>
	void Listed(string name, int mode, int players, int max, int password = 0, string version = "1.0.4")
	{
		direct.GetStringAsync("http://127.0.0.1:" + web.Port + "/addserver.php?servername=" + name + "&haspassword=" + password
			+ "&gamemode=" + mode + "&maxplayers=" + max + "&numplayers=" + players + "&version=" + version).Wait();
	}

	/// <summary>The requests the web services received for a page, in order.</summary>
	string[] Received(string page) { lock (web.Requests) return web.Requests.Where(r => r.Contains(page)).ToArray(); }

	/// <summary>A server running on this machine's LAN, as the other machine's host started it, with the channel its host opened.</summary>
	static void RunServer(string name, string level, string password)
	{
		TNServerInstance.serverName = name;
		TNServerInstance.Start(NetworkManager.serverTcpPort, NetworkManager.udpPort, "", 5129);
		TNServerInstance.game.channels.Add(new TNet.GameServer.Channel { id = 0, level = level, password = password });
	}

	/// <summary>Steps frames until the condition holds, for at most ten seconds of real time (web requests run on their own).</summary>
	static void Until(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 10000) { Frames(1); Thread.Sleep(1); }
		Assert.True(done());
	}

	static T Add<T>(string name, Transform parent, Action<GameObject> setup = null) where T : Component
	{
		return Build(name, go => { go.AddComponent<T>(); setup?.Invoke(go); }, parent).GetComponent<T>();
	}

	static GameObject Panel(string name, Transform parent)
	{
		GameObject panel = new GameObject(name);
		panel.SetActive(false);
		panel.transform.parent = parent;
		return panel;
	}

	/// <summary>The start scene: the managers the game reaches through statics, kept across levels, and the loader of "Menu".</summary>
	void StartScene()
	{
		Build("GameManager", go =>
		{
			GameObject steam = Panel("Steam", go.transform);
			steam.AddComponent<Stats>();
			go.AddComponent<GameManager>().steamObject = steam;
			go.AddComponent<DontDestroyObject>();
		});
		Build("NetworkManager", go =>
		{
			go.AddComponent<NetworkManager>();
			go.AddComponent<DontDestroyObject>();
			Add<TNUdpLobbyClient>("LanLobby", go.transform);
		});
		Build("ServerListManager", go => { go.AddComponent<ServerListManager>(); go.AddComponent<DontDestroyObject>(); });
		Build("NetConnection", go => { go.AddComponent<NetConnection>(); go.AddComponent<DontDestroyObject>(); });
		EngineLoop.RegisterLevel("Menu", MenuScene);
		Build("SceneLoader", go => go.AddComponent<SceneLoader>().sceneName = "Menu");
		Frames(2);
	}

	/// <summary>The menu as its scene holds it: the labels, panels and inputs Menu names, and the server browser's table.</summary>
	void MenuScene()
	{
		Build("Menu", go =>
		{
			menu = go.AddComponent<Menu>();
			menu.isMainMenu = true;
			Transform t = go.transform;
			menu.versionLabel = Add<UILabel>("Version", t);
			menu.netTextLabel = Add<UILabel>("NetText", t);
			menu.serverBrowserFilterLabel = Add<UILabel>("Filter", t);
			menu.findingServerPanel = Panel("FindingServer", t);
			menu.quickJoinLabel = Add<DotsOnLabel>("QuickJoin", menu.findingServerPanel.transform, l => l.AddComponent<UILabel>());
			menu.errorPanel = Panel("Error", t);
			menu.errorLabel = Add<UILabel>("ErrorText", menu.errorPanel.transform);
			menu.passwordPanel = Panel("Password", t);
			menu.passwordInput = Add<UIInput>("PasswordInput", menu.passwordPanel.transform);
			menu.hostHordePanel = Panel("HostHorde", t);
			menu.hostZoccerPanel = Panel("HostZoccer", t);
			menu.hostDMPanel = Panel("HostDM", t);
			Transform host = menu.hostDMPanel.transform;
			hostButton = Add<UIButton>("HostButton", host);
			menu.deathmatchServerName = Add<UIInput>("ServerName", host, i => { UILabelLimit limit = i.AddComponent<UILabelLimit>(); limit.minCharacters = 3; limit.associatedButton = hostButton; });
			menu.deathmatchPassword = Add<UIInput>("ServerPassword", host, i => i.AddComponent<UILabelLimit>().allowSpaces = false);
			menu.deathmatchMaxPlayers = Add<HUDMaxPlayers>("MaxPlayers", host, l => l.AddComponent<UILabel>());
		});
		Build("ServerBrowser", go =>
		{
			ServerBrowser browser = go.AddComponent<ServerBrowser>();
			table = Add<UITable>("Table", go.transform);
			browser.uiTable = table;
			browser.listParent = table.transform;
			Transform templates = Panel("Columns", go.transform).transform;
			browser.columnServerName = Add<UILabel>("Name", templates, c =>
			{
				UIButtonMessageParam click = c.AddComponent<UIButtonMessageParam>();
				click.target = go;
				click.functionName = "JoinServerSB";
				c.AddComponent<TweenColorMultiple>();
			});
			browser.columnServerMode = Add<UILabel>("Mode", templates);
			browser.columnServerPlayers = Add<UILabel>("Players", templates);
			browser.columnServerPing = Add<UILabel>("Ping", templates);
			browser.columnServerUnlocked = Add<UISprite>("Unlocked", templates, s => s.GetComponent<UISprite>().spriteName = "Unlocked");
			browser.columnServerLocked = Add<UISprite>("Locked", templates, s => s.GetComponent<UISprite>().spriteName = "Locked");
			browser.columnServerError = Add<UISprite>("Error", templates, s => s.GetComponent<UISprite>().spriteName = "Error");
		});
	}

	/// <summary>The server table as the player reads it: one line a row, its five columns joined by "|".</summary>
	string[] Rows()
	{
		string[] cells = table.children.Select(c => c.GetComponent<UILabel>() ? c.GetComponent<UILabel>().text : c.GetComponent<UISprite>().spriteName).ToArray();
		return Enumerable.Range(0, cells.Length / 5).Select(r => string.Join("|", cells.Skip(r * 5).Take(5))).ToArray();
	}

	/// <summary>The player clicks a row of the table (NGUI sends OnClick to the row's first column).</summary>
	void Click(string serverName)
	{
		table.children.First(c => c.GetComponent<UILabel>() && c.GetComponent<UILabel>().text == serverName).gameObject.SendMessage("OnClick");
	}

	/// <summary>The deathmatch level as its scene holds it: the match setup with its labels and team sprites, and the chat window.</summary>
	static void DeathmatchScene()
	{
		Build("Chat", go =>
		{
			ChatInput chat = go.AddComponent<ChatInput>();
			chat.table = Add<UITable>("ChatTable", go.transform);
			chat.linePrefab = Add<ChatLabel>("Line", Panel("Prefabs", go.transform).transform, l => l.AddComponent<UILabel>());
		});
		Build("MatchSetup", go =>
		{
			go.AddComponent<TNObject>();
			MultiplayerDeathmatchSetup setup = go.AddComponent<MultiplayerDeathmatchSetup>();
			Transform t = go.transform;
			setup.matchJoinInfoLabel = Add<UILabel>("JoinInfo", t);
			setup.cantChangeTeamsLabel = Add<UILabel>("CantChange", t);
			setup.toggleMidMatch = Add<UIToggle>("MidMatch", t);
			setup.redNameLabels = Enumerable.Range(0, 5).Select(i => Add<UILabel>("Red" + i, t)).ToArray();
			setup.greenNameLabels = Enumerable.Range(0, 5).Select(i => Add<UILabel>("Green" + i, t)).ToArray();
			foreach (string name in new[] { "redWinLabel", "greenWinLabel", "redTeamJoinSprite", "greenTeamJoinSprite", "redTeamJoinedSprite", "greenTeamJoinedSprite", "hostMatchSettings", "teamList", "panelMatchSettings", "panelGameplay", "panelMatchSettingsHost" })
				typeof(MultiplayerDeathmatchSetup).GetField(name).SetValue(setup, Build(name, null, t));
		});
	}

	[Fact]
	public void HostingStartsTheServerListsItKeepsItFreshAndOpensASteamLobby()
	{
		EngineLoop.RegisterLevel("MPDeathmatch", DeathmatchScene);
		StartScene();
		Until(() => Debug.Lines.Contains("Found external IP: 127.0.0.1"));

		menu.MPButtonDMHost();
		UIInput serverName = menu.deathmatchServerName;
		serverName.value = "A#";
		Frames(1);
		Assert.Equal("A", serverName.value);
		Assert.False(hostButton.isEnabled);
		serverName.value = "Arrow#Storm!";
		Frames(1);
		Assert.Equal("ArrowStorm!", serverName.value);
		Assert.True(hostButton.isEnabled);
		menu.deathmatchMaxPlayers.Increment();
		menu.HostDeathmatch();

		Until(() => TNManager.isInChannel && Received("addserver.php").Length == 1);
		Assert.Equal("MPDeathmatch", Application.loadedLevelName);
		Assert.Equal(ServerListManager.BaseURL + "addserver.php?servername=ArrowStorm%21&haspassword=0&gamemode=0&maxplayers=12&numplayers=1&version=1.0.4", Received("addserver.php")[0]);
		Assert.Equal("127.0.0.1", SteamMatchmaking.Lobbies.Values.Single()[Steamworks.LobbyServerIPKey]);

		TNManager.AddRemotePlayer("Robin");
		Until(() => direct.GetStringAsync("http://127.0.0.1:" + web.Port + "/getserverlist.php").Result.Contains(";ArrowStorm!;127.0.0.1;0;0;12;2;1.0.4;"));
	}

	[Theory]
	[InlineData("secret", "MPHorde")]
	[InlineData("guess", "Menu")]
	public void ServerBrowserListsFiltersRefreshesAndJoinsARow(string typedPassword, string level)
	{
		Listed("Alpha", 0, 2, 8);
		Listed("Bravo", 1, 1, 4, password: 1);
		Listed("Charlie", 2, 3, 10, version: "0.9");
		RunServer("Bravo", "MPHorde", "secret");
		StartScene();
		Until(() => Rows().Length == 3 && Debug.Lines.Any(l => l.StartsWith("Compatible Network Versions")));
		Assert.Equal(new[] { "Alpha|Team Deathmatch| 2/8|-|Unlocked", "Bravo|Co-op Horde| 1/4|-|Locked", "Charlie|Zombie Soccer| 3/10|-|Error" }, Rows());

		menu.ServerBrowserFilter();
		Assert.Equal("Mode Filter: Team Deathmatch", menu.serverBrowserFilterLabel.text);
		Assert.Equal(new[] { "Alpha|Team Deathmatch| 2/8|-|Unlocked" }, Rows());

		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		menu.RefreshServerList();
		Until(() => Debug.Lines.Contains("Warning: Failed to retrieve server list"));
		Assert.Empty(Rows());
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		Listed("Delta", 0, 0, 6);
		menu.RefreshServerList();
		Until(() => Rows().Length == 2);
		Assert.Equal("Delta|Team Deathmatch| 0/6|-|Unlocked", Rows()[1]);
		for (int i = 0; i < 3; i++) menu.ServerBrowserFilter();
		Assert.Equal("Mode Filter: All", menu.serverBrowserFilterLabel.text);
		Assert.Equal(4, Rows().Length);

		Frames(160);
		Click("Charlie");
		Assert.True(menu.errorPanel.activeSelf);
		Assert.Equal("Version mismatch (Server = 0.9)", menu.errorLabel.text);
		menu.CloseError();

		Frames(160);
		Click("Bravo");
		Assert.True(menu.passwordPanel.activeSelf);
		menu.passwordInput.value = typedPassword;
		Frames(160);
		ServerBrowser.Instance.JoinServerSBPassword();
		Until(() => TNManager.isInChannel || menu && menu.errorPanel.activeSelf);
		Assert.Equal(level, Application.loadedLevelName);
		if (level == "Menu") Assert.Equal("Wrong password", menu.errorLabel.text);
	}

	[Fact]
	public void QuickJoinPicksAnOpenServerOfTheModeElseOffersToHost()
	{
		Listed("Open", 0, 3, 8);
		Listed("Full", 0, 8, 8);
		Listed("Locked", 0, 1, 8, password: 1);
		Listed("Hordes", 1, 1, 8);
		int port = 5200;
		foreach (string lan in new[] { "Full", "Locked", "Hordes" })
		{
			IPEndPoint elsewhere = new IPEndPoint(IPAddress.Loopback, ++port);
			TNLobbyClient.knownServers.list.Add(new TNet.ServerList.Entry { name = lan, externalAddress = elsewhere, internalAddress = elsewhere });
		}
		RunServer("Open", "MPDeathmatch", "");
		StartScene();
		Until(() => Rows().Length == 4 && Debug.Lines.Contains("Found external IP: 127.0.0.1"));

		menu.MPButtonZoccerQuick();
		Assert.True(menu.findingServerPanel.activeSelf);
		Frames(110);
		Assert.StartsWith("No available match found\n", menu.quickJoinLabel.GetComponent<UILabel>().text);
		Frames(50);
		Assert.True(menu.hostZoccerPanel.activeSelf);

		menu.SendMessage("MPButtonDMQuick");
		Until(() => TNManager.isInChannel);
		Assert.Equal("MPDeathmatch", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("1.0.3;1.0.4", "Compatible Network Versions found for 1.0.4: 1.0.3, 1.0.4, ", "Unlocked")]
	[InlineData("1.0.5", "Network Version Compatibility file does not contain this version! Ignoring it. 1.0.4(1.0.5)", "Error")]
	public void StartReadsTheExternalIPAndTheCompatibleVersions(string versions, string logged, string versionColumn)
	{
		web.CompatibleVersions = versions;
		Listed("Older", 0, 1, 8, version: "1.0.3");
		StartScene();
		Until(() => Debug.Lines.Contains(logged) && Rows().Length == 1);
		Assert.Contains("Found external IP: 127.0.0.1", Debug.Lines);

		menu.RefreshServerList();
		Until(() => Received("getserverlist.php").Length == 2 && !ServerListManager.IsDownloadingList);
		Assert.Equal("Older|Team Deathmatch| 1/8|-|" + versionColumn, Rows().Single());
	}

	[Fact]
	public void AnalyticsSendsStatsAndEventsWithTheUserNameObscured()
	{
		Analytics.LogSEG(Analytics.Stats.VideoTutorial, 0);
		StartScene();
		Until(() => Received("Start-Windows").Length == 1 && Received("stat=StartPC").Length == 1);
		Application.Quit();
		Stopwatch watch = Stopwatch.StartNew();
		while ((Received("stat=Exit").Length == 0 || Received("ec=Closing").Length == 0) && watch.ElapsedMilliseconds < 10000) Thread.Sleep(5);

		string user = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(Environment.UserName))).Substring(0, 21);
		user = Uri.EscapeDataString(user);
		Assert.Equal("http://www.google-analytics.com/collect?v=1&tid=UA-00000000-0&cid=" + user
			+ "&t=event&ec=Start-Windows&ea=Standard&ev=1&an=PA-F&aid=ExampleStudio&av=1.0.4&dh=127.0.0.1", Received("Start-Windows")[0]);
		Assert.EndsWith("addstat.php?stat=StartPC&value=0&version=1.0.4&user=" + user + "&steam=1", Received("stat=StartPC")[0]);
		Assert.Matches("addstat.php\\?stat=Exit&value=[0-9]+&version=1.0.4&user=" + Regex.Escape(user) + "&steam=1$", Received("stat=Exit").Single());
		Assert.Contains("&ec=Closing&", Received("google-analytics.com")[1]);
		Assert.Empty(Received("VideoTutorial"));
	}
}
