/*
 * Drives the multiplayer menu, hosting, server browser, pinging, quick join and analytics through
 * the real game objects, with other machines simulated by HTTP requests made straight to the web
 * service on its port. Listed adds entries to the web list as another machine would, and RunServer
 * starts an in-process server so a chosen row can actually be joined. Rows reads the browser table
 * back as text, so each assertion compares what the player would see. Each test changes
 * http_proxy, the compatible-versions file or the news text only before it starts the game.
 */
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
public class NetworkTests : PlayerTest
{
	/// <summary>
	/// Ignores http_proxy, so the test's own requests still reach the web service after a test
	/// points http_proxy at a closed port.
	/// </summary>
	static readonly HttpClient direct = new HttpClient(new HttpClientHandler { UseProxy = false });

	/// <summary>Another machine lists its server on the web list, from its own address when one is given (else 127.0.0.1).</summary>
	void Listed(string name, int mode, int players, int max, int password = 0, string version = "1.0.4", string from = null)
	{
		// When a source address is given, a new client binds each connection's socket to that
		// address before connecting, so the web list sees the request coming from 127.0.0.x rather
		// than 127.0.0.1.
		HttpClient machine = from == null ? direct : new HttpClient(new SocketsHttpHandler { UseProxy = false, ConnectCallback = async (context, token) =>
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			// Port 0 lets the system choose the local port; only the source address matters to the
			// listing.
			socket.Bind(new IPEndPoint(IPAddress.Parse(from), 0));
			await socket.ConnectAsync(context.DnsEndPoint, token);
			// The stream owns the socket, so disposing the stream also closes the socket.
			return new NetworkStream(socket, true);
		} });
		// The request is awaited with Wait so the entry is on the list before the game first asks
		// for it.
		machine.GetStringAsync("http://127.0.0.1:" + web.Port + "/addserver.php?servername=" + name + "&haspassword=" + password
			+ "&gamemode=" + mode + "&maxplayers=" + max + "&numplayers=" + players + "&version=" + version).Wait();
	}

	/// <summary>A server running on this machine's LAN, as the other machine's host started it, with the channel its host opened.</summary>
	static void RunServer(string name, string level, string password)
	{
		TNServerInstance.serverName = name;
		TNServerInstance.Start(NetworkManager.serverTcpPort, NetworkManager.udpPort, "", 5129);
		// The channel is added directly with id 0, so joining this server loads its level, or
		// fails when the typed password differs.
		TNServerInstance.game.channels.Add(new TNet.GameServer.Channel { id = 0, level = level, password = password });
	}

	/// <summary>The Player's start, and the Menu's multiplayer panel opened once the server list is in.</summary>
	static Menu OpenMultiplayer(Func<bool> listed)
	{
		Menu menu = StartGame();
		// The Multiplayer click only happens once the caller's condition holds, so the first list
		// the panel shows is already complete.
		Assert.True(Until(listed));
		Click("Multiplayer");
		Frames(35);
		return menu;
	}

	/// <summary>The server table as the player reads it: one line a row, its five columns joined by "|".</summary>
	static string[] Rows()
	{
		UITable table = ServerBrowser.Instance.uiTable;
		// Each child is either a label, read as its text, or a sprite, read as its sprite name, in
		// the table's child order.
		string[] cells = table.children.Select(c => c.GetComponent<UILabel>() ? c.GetComponent<UILabel>().text : c.GetComponent<UISprite>().spriteName).ToArray();
		// Cells are grouped five at a time, so 15 cells give 3 rows, and any trailing cells short
		// of five are dropped by the integer division.
		return Enumerable.Range(0, cells.Length / 5).Select(r => string.Join("|", cells.Skip(r * 5).Take(5))).ToArray();
	}

	/// <summary>The player clicks a row of the table (NGUI sends OnClick to the row's first column).</summary>
	static void ClickRow(string serverName)
	{
		// First throws when no label in the table has this text, so a missing server fails the
		// test here.
		Click(ServerBrowser.Instance.uiTable.children.First(c => c.GetComponent<UILabel>() && c.GetComponent<UILabel>().text == serverName).gameObject);
	}

	/// <summary>
	/// Builds a child object under the parent, adds T, then runs setup on it, and returns the new
	/// component.
	/// </summary>
	static T Add<T>(string name, Transform parent, Action<GameObject> setup = null) where T : Component
	{
		return Build(name, go => { go.AddComponent<T>(); setup?.Invoke(go); }, parent).GetComponent<T>();
	}

	static GameObject Panel(string name, Transform parent)
	{
		GameObject panel = new GameObject(name);
		// Left inactive, so whatever is built under it serves as a template and never runs in the
		// scene.
		panel.SetActive(false);
		panel.transform.parent = parent;
		return panel;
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
			// Each name must match a public field of the setup exactly, because GetField returns
			// null otherwise and SetValue then throws.
			foreach (string name in new[] { "redWinLabel", "greenWinLabel", "redTeamJoinSprite", "greenTeamJoinSprite", "redTeamJoinedSprite", "greenTeamJoinedSprite", "hostMatchSettings", "teamList", "panelMatchSettings", "panelGameplay", "panelMatchSettingsHost" })
				typeof(MultiplayerDeathmatchSetup).GetField(name).SetValue(setup, Build(name, null, t));
		});
	}

	[Fact]
	public void HostingStartsTheServerListsItKeepsItFreshAndOpensASteamLobby()
	{
		// Registered before the start, so loading MPDeathmatch after hosting builds this scene.
		EngineLoop.RegisterLevel("MPDeathmatch", DeathmatchScene);
		Menu menu = OpenMultiplayer(() => Debug.Lines.Contains("Found external IP: 127.0.0.1"));
		Time.timeScale = 0f;
		Frames(250); // game time falls 5 s behind real time, as while a level is paused
		Time.timeScale = 1f;

		Click("HostDM");
		UIInput serverName = menu.deathmatchServerName;
		GameObject host = GameObject.Find("UI Root/Camera/HostDeathmatch/Host");
		// After one frame the "#" is stripped, and the remaining one-letter name still leaves Host
		// disabled.
		serverName.value = "A#";
		Frames(1);
		Assert.Equal("A", serverName.value);
		Assert.False(host.GetComponent<UIButton>().isEnabled);
		Click(host); // a disabled button takes no click
		Assert.False(TNServerInstance.isActive);
		serverName.value = "Arrow#Storm!";
		Frames(1);
		Assert.Equal("ArrowStorm!", serverName.value);
		Assert.True(host.GetComponent<UIButton>().isEnabled);
		Click("UI Root/Camera/HostDeathmatch/More");
		Click(host);

		// Both conditions are awaited together: the host is in its channel, and exactly one
		// listing request has been made.
		Assert.True(Until(() => TNManager.isInChannel && Received("addserver.php").Length == 1));
		Assert.Equal("MPDeathmatch", Application.loadedLevelName);
		// The "!" reaches the listing escaped as %21, and numplayers=1 counts the host alone.
		Assert.Equal(ServerListManager.BaseURL + "addserver.php?servername=ArrowStorm%21&haspassword=0&gamemode=0&maxplayers=12&numplayers=1&version=1.0.4", Received("addserver.php")[0]);
		Assert.Equal("127.0.0.1", SteamMatchmaking.Lobbies.Values.Single()[Steamworks.LobbyServerIPKey]);

		// Polls up to 500 frames for LastServerUpdateTime to change and returns the new value; if
		// it never changes, the old value comes back and the range check below fails.
		float NextRefresh()
		{
			float last = ServerListManager.LastServerUpdateTime;
			for (int i = 0; i < 500 && ServerListManager.LastServerUpdateTime == last; i++) Frames(1);
			return ServerListManager.LastServerUpdateTime;
		}
		// The first call lands on a refresh boundary, so the second call measures exactly one full
		// interval.
		float refreshed = NextRefresh();
		Assert.InRange(NextRefresh() - refreshed, 3.1f, 3.2f); // the listing is refreshed every 3.1 s
		TNManager.AddRemotePlayer("Robin");
		// The list reply gives haspassword, gamemode, maxplayers and numplayers in the order they
		// were sent, so 0;0;12;2 shows the remote player raised the count from 1 to 2.
		Assert.True(Until(() => direct.GetStringAsync("http://127.0.0.1:" + web.Port + "/getserverlist.php").Result.Contains(";ArrowStorm!;127.0.0.1;0;0;12;2;1.0.4;")));
	}

	[Theory]
	[InlineData("secret", "MPHorde")]
	[InlineData("guess", "Menu")]
	public void ServerBrowserListsFiltersRefreshesAndJoinsARow(string typedPassword, string level)
	{
		Listed("Alpha", 0, 2, 8);
		// Listed game modes 0, 1 and 2 show as Team Deathmatch, Co-op Horde and Zombie Soccer;
		// Bravo has a password, and Charlie's version 0.9 shows VersionError.
		Listed("Bravo", 1, 1, 4, password: 1);
		Listed("Charlie", 2, 3, 10, version: "0.9");
		// A running server named Bravo, guarded by "secret", so the first case joins MPHorde and
		// the second is refused.
		RunServer("Bravo", "MPHorde", "secret");
		Menu menu = OpenMultiplayer(() => Rows().Length == 3 && Debug.Lines.Any(l => l.StartsWith("Compatible Network Versions")));
		Assert.Equal(new[] { "Alpha|Team Deathmatch| 2/8|-|Unlocked", "Bravo|Co-op Horde| 1/4|-|Locked", "Charlie|Zombie Soccer| 3/10|-|VersionError" }, Rows());

		Click(menu.serverBrowserFilterLabel.gameObject);
		Assert.Equal("Mode Filter: Team Deathmatch", menu.serverBrowserFilterLabel.text);
		Assert.Equal(new[] { "Alpha|Team Deathmatch| 2/8|-|Unlocked" }, Rows());

		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		// The listener only reserves a free port and is then stopped, leaving http_proxy pointing
		// at a port that nothing listens on, so the next refresh fails.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		Click("Refresh");
		Assert.True(Until(() => Debug.Lines.Contains("Warning: Failed to retrieve server list")));
		// A failed download empties the table rather than keeping the old rows.
		Assert.Empty(Rows());
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		Listed("Delta", 0, 0, 6);
		// Counting requests first lets the wait below detect exactly the one request made by this
		// refresh.
		int asked = Received("getserverlist.php").Length;
		Click("Refresh");
		ServerListManager lists = UnityEngine.Object.FindObjectOfType<ServerListManager>();
		lists.enabled = false; // switched off while the list downloads: the list still arrives once it is back on
		Assert.True(Until(() => Received("getserverlist.php").Length == asked + 1));
		// Real time for the download to finish in the background, and frames passing, while the
		// component is still switched off.
		Thread.Sleep(300);
		Frames(2);
		lists.enabled = true;
		// The filter is still on Team Deathmatch, so only Alpha and the newly listed Delta show.
		Assert.True(Until(() => Rows().Length == 2));
		Assert.Equal("Delta|Team Deathmatch| 0/6|-|Unlocked", Rows()[1]);
		// Three more clicks cycle Team Deathmatch, Co-op Horde, Zombie Soccer and back to All,
		// which shows all four servers.
		for (int i = 0; i < 3; i++) Click(menu.serverBrowserFilterLabel.gameObject);
		Assert.Equal("Mode Filter: All", menu.serverBrowserFilterLabel.text);
		Assert.Equal(4, Rows().Length);

		Frames(160);
		ClickRow("Charlie");
		Assert.True(menu.errorPanel.activeInHierarchy);
		Assert.Equal("Version mismatch (Server = 0.9)", menu.errorLabel.text);
		Click("UI Root/Camera/ErrorPanel/Close");

		Frames(160);
		ClickRow("Bravo");
		Assert.True(menu.passwordPanel.activeInHierarchy);
		menu.passwordInput.value = typedPassword;
		Frames(160);
		Click("UI Root/Camera/PasswordPanel/Join");
		// The check "menu &&" guards against the menu having been destroyed, since a successful
		// join loads another level.
		Assert.True(Until(() => TNManager.isInChannel || menu && menu.errorPanel.activeInHierarchy));
		Assert.Equal(level, Application.loadedLevelName);
		if (level == "Menu") Assert.Equal("Wrong password", menu.errorLabel.text);
	}

	[Fact]
	public void ServerBrowserPingsTheListedServersTenAtATime()
	{
		ServerListManager.DoPING = true;
		for (int i = 2; i <= 12; i++) Listed("Server" + i, 0, 1, 8, from: "127.0.0." + i);
		Listed("Twin", 1, 1, 8, from: "127.0.0.12"); // a second server on the last machine
		OpenMultiplayer(() => Rows().Length == 12);

		// Each machine answers the pings outstanding after 20 ms plus the last number of its address (plus extra).
		void Answer(int extra, int outstanding)
		{
			Assert.True(Until(() => ServerListManager.CurrentPings.Count > 0));
			Assert.Equal(outstanding, ServerListManager.CurrentPings.Count);
			foreach (ServerListManager.PingAction ping in ServerListManager.CurrentPings.Values.ToList())
				ServerListManager.PingReceived(ping.ip, ping.pingStart + 20 + extra + ping.ip.Address.GetAddressBytes()[3]);
			Frames(1);
		}
		// Two rounds, with extra at 0 and then 30; the second round starts from a Refresh.
		for (int extra = 0; extra <= 30; extra += 30)
		{
			if (extra > 0) Click("Refresh");
			// Only ten of the eleven machines are pinged at first, and the remaining one follows
			// once those ten have answered.
			Answer(extra, 10);
			Answer(extra, 1); // the two servers of one machine share its one ping, which the later one takes
			Assert.True(Until(() => !ServerListManager.IsPingingServers));
			// Range(2, 10) covers Server2 to Server11; Server12 keeps "-" because Twin takes the
			// shared ping and shows 20 + 12 = 32ms plus extra.
			string[] pinged = Enumerable.Range(2, 10).Select(i => "Server" + i + "|Team Deathmatch| 1/8|" + (20 + extra + i) + "ms|Unlocked")
				.Concat(new[] { "Server12|Team Deathmatch| 1/8|-|Unlocked", "Twin|Co-op Horde| 1/8|" + (32 + extra) + "ms|Unlocked" }).OrderBy(r => r).ToArray();
			// Both sides are sorted because row order is not what is checked, and the message
			// prints the rows if the check fails.
			Assert.True(Until(() => Rows().OrderBy(r => r).SequenceEqual(pinged)), string.Join("\n", Rows()));
		}
	}

	[Fact]
	public void QuickJoinPicksAnOpenServerOfTheModeElseOffersToHost()
	{
		Listed("Open", 0, 3, 8);
		Listed("Full", 0, 8, 8);
		Listed("Locked", 0, 1, 8, password: 1);
		Listed("Hordes", 1, 1, 8);
		// Full, Locked and Hordes also get LAN entries at loopback ports 5201 to 5203, while only
		// Open has a running server.
		int port = 5200;
		foreach (string lan in new[] { "Full", "Locked", "Hordes" })
		{
			IPEndPoint elsewhere = new IPEndPoint(IPAddress.Loopback, ++port);
			TNLobbyClient.knownServers.list.Add(new TNet.ServerList.Entry { name = lan, externalAddress = elsewhere, internalAddress = elsewhere });
		}
		RunServer("Open", "MPDeathmatch", "");
		Menu menu = OpenMultiplayer(() => Rows().Length == 4 && Debug.Lines.Contains("Found external IP: 127.0.0.1"));

		// No listed server has mode 2, so quick join reports no match and then offers the host
		// panel.
		Click("QuickZoccer");
		Assert.True(menu.findingServerPanel.activeInHierarchy);
		Frames(110);
		Assert.StartsWith("No available match found\n", menu.quickJoinLabel.GetComponent<UILabel>().text);
		Frames(50);
		Assert.True(menu.hostZoccerPanel.activeInHierarchy);

		Click("UI Root/Camera/HostZoccer/Cancel");
		Frames(35);
		// Open is the only mode-0 server that is neither full nor locked.
		Click("QuickDM");
		Assert.True(Until(() => TNManager.isInChannel));
		Assert.Equal("MPDeathmatch", Application.loadedLevelName);
	}

	/// <summary>
	/// With "1.0.3;1.0.4" the file includes 1.0.4, so a 1.0.3 server counts as compatible; "1.0.5"
	/// lacks it, so the file is ignored and 1.0.3 shows a version error.
	/// </summary>
	[Theory]
	[InlineData("1.0.3;1.0.4", "Compatible Network Versions found for 1.0.4: 1.0.3, 1.0.4, ", "Unlocked")]
	[InlineData("1.0.5", "Network Version Compatibility file does not contain this version! Ignoring it. 1.0.4(1.0.5)", "VersionError")]
	public void StartReadsTheExternalIPAndTheCompatibleVersions(string versions, string logged, string versionColumn)
	{
		web.CompatibleVersions = versions;
		Listed("Older", 0, 1, 8, version: "1.0.3");
		OpenMultiplayer(() => Debug.Lines.Contains(logged) && Rows().Length == 1);
		Assert.Contains("Found external IP: 127.0.0.1", Debug.Lines);

		Click("Refresh");
		// Two list requests, the one at start and the one from Refresh, and the second download
		// must have finished.
		Assert.True(Until(() => Received("getserverlist.php").Length == 2 && !ServerListManager.IsDownloadingList));
		Assert.Equal("Older|Team Deathmatch| 1/8|-|" + versionColumn, Rows().Single());
	}

	[Fact]
	public void AnalyticsSendsStatsAndEventsWithTheUserNameObscured()
	{
		// Logged before the game starts, and the final check shows it is never sent.
		Analytics.LogSEG(Analytics.Stats.VideoTutorial, 0);
		StartGame();
		Assert.True(Until(() => Received("Start-Windows").Length == 1 && Received("stat=StartPC").Length == 1));
		Application.Quit();
		Stopwatch watch = Stopwatch.StartNew();
		while ((Received("stat=Exit").Length == 0 || Received("ec=Closing").Length == 0) && watch.ElapsedMilliseconds < 10000) Thread.Sleep(5);

		// The expected id is MD5 of the UTF-8 user name in Base64: 24 characters with two "=" of
		// padding, cut to 21, then URL-escaped so any "+" or "/" becomes %2B or %2F.
		string user = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(Environment.UserName))).Substring(0, 21);
		user = Uri.EscapeDataString(user);
		Assert.Equal("http://www.google-analytics.com/collect?v=1&tid=UA-00000000-0&cid=" + user
			+ "&t=event&ec=Start-Windows&ea=Standard&ev=1&an=PA-F&aid=ExampleStudio&av=1.0.4&dh=127.0.0.1", Received("Start-Windows")[0]);
		Assert.EndsWith("addstat.php?stat=StartPC&value=0&version=1.0.4&user=" + user + "&steam=1", Received("stat=StartPC")[0]);
		// The Exit value may be any number of digits, and Single requires that exactly one exit
		// stat is sent.
		Assert.Matches("addstat.php\\?stat=Exit&value=[0-9]+&version=1.0.4&user=" + Regex.Escape(user) + "&steam=1$", Received("stat=Exit").Single());
		// The second analytics request, after the start event, is the closing event.
		Assert.Contains("&ec=Closing&", Received("google-analytics.com")[1]);
		Assert.Empty(Received("VideoTutorial"));
	}
}
