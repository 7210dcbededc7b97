// Stand-in for TNet's TNManager: one process. Connects only to the TNServerInstance in this process; network
// messages reach the game on a later frame through a hidden driver; the host (a test or the Player) can add and
// remove remote players and deliver their RFCs, standing in for a second machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using TNet;
using UnityEngine;

public class TNManager
{
	protected TNManager() { }

	static Player local = new Player("Guest") { id = 1 };
	static TNet.List<Player> others = new TNet.List<Player>();
	static GameClient gameClient = new GameClient();
	static bool connected, connecting, udp, loadingLevel;
	static int host = 1, owner = -1, lastPlayerID = 1, attempt;
	static Driver driver;
	static readonly System.Collections.Generic.List<Action> pending = new System.Collections.Generic.List<Action>();
	static readonly Dictionary<string, MethodInfo> handlers = new Dictionary<string, MethodInfo>();

	/// <summary>Every RFC that went out to remote players, oldest first: Others/OthersSaved and All/AllSaved while
	/// connected with remote players in the channel, Host while not hosting, and sends to a remote Player.</summary>
	public static readonly System.Collections.Generic.List<RemoteRFC> SentToRemote = new System.Collections.Generic.List<RemoteRFC>();

	public static bool isConnected { get { return connected; } }
	public static bool isNotConnected { get { return !connected; } }
	public static bool isTryingToConnect { get { return connecting; } }
	public static bool isInChannel { get { return connected && gameClient.isInChannel; } }
	/// <summary>True when not connected, so single-player rules run as the host's.</summary>
	public static bool isHosting { get { return !connected || host == local.id; } }
	public static bool canUseUDP { get { return udp; } }
	public static int hostID { get { return connected ? host : local.id; } }
	public static int playerID { get { return local.id; } }
	/// <summary>The owner of the object being created (set during Create), else this player.</summary>
	public static int objectOwnerID { get { return owner >= 0 ? owner : local.id; } }
	public static Player player { get { return local; } }
	public static string playerName { get { return local.name; } set { local.name = value; } }
	/// <summary>The other players in the channel.</summary>
	public static TNet.List<Player> players { get { return others; } }
	public static int ping { get { return 0; } }
	public static GameClient client { get { return gameClient; } }

	public static Player GetPlayer(int id)
	{
		if (id == local.id) return local;
		foreach (Player p in others) if (p.id == id) return p;
		return null;
	}

	public static void Connect(string address, int port) { Connect(Tools.ResolveEndPoint(address, port), null, address + ":" + port); }
	public static void Connect(IPEndPoint externalIP, IPEndPoint internalIP) { Connect(externalIP, internalIP, externalIP + ""); }
	static void Connect(IPEndPoint externalIP, IPEndPoint internalIP, string text)
	{
		if (connected || connecting) return;
		connecting = true;
		int thisAttempt = ++attempt;
		Queue(delegate
		{
			if (thisAttempt != attempt || !connecting) return;
			connecting = false;
			if (!Reaches(internalIP) && !Reaches(externalIP))
			{
				Broadcast("OnNetworkConnect", false, "Unable to connect to " + text);
				return;
			}
			connected = true;
			host = local.id;
			TNServerInstance.game.players.Add(local);
			Broadcast("OnNetworkConnect", true, null);
		});
	}
	static bool Reaches(IPEndPoint ip)
	{
		return ip != null && TNServerInstance.isActive && ip.Port == TNServerInstance.game.tcpPort && Tools.IsThisMachine(ip.Address);
	}

	public static void Disconnect()
	{
		connecting = false;
		if (!connected) return;
		connected = false;
		gameClient.isInChannel = false;
		host = local.id;
		others.Clear();
		TNServerInstance.game.players.Remove(local);
		foreach (GameServer.Channel ch in TNServerInstance.game.channels) ch.players.Remove(local);
		Queue(delegate { Broadcast("OnNetworkDisconnect"); });
	}

	/// <summary>Joins (or opens) a channel of the server: checks an existing channel's password, loads the channel's level, then sends OnNetworkJoinChannel once it is loaded.</summary>
	public static void JoinChannel(int channelID, string levelName, bool persistent, int playerLimit, string password)
	{
		if (!connected)
		{
			Queue(delegate { Broadcast("OnNetworkJoinChannel", false, "Not connected"); });
			return;
		}
		GameServer.Channel ch = null;
		foreach (GameServer.Channel c in TNServerInstance.game.channels) if (c.id == channelID) ch = c;
		if (ch == null)
		{
			ch = new GameServer.Channel { id = channelID, level = levelName, persistent = persistent, playerLimit = playerLimit, password = password };
			TNServerInstance.game.channels.Add(ch);
		}
		else if (!string.IsNullOrEmpty(ch.password) && ch.password != password)
		{
			Queue(delegate { Broadcast("OnNetworkJoinChannel", false, "Wrong password"); });
			return;
		}
		if (!ch.players.Contains(local)) ch.players.Add(local);
		Queue(delegate { gameClient.isInChannel = true; Broadcast("OnNetworkJoinChannel", true, null); });
		if (!string.IsNullOrEmpty(ch.level))
		{
			loadingLevel = true;
			Application.LoadLevel(ch.level);
		}
	}

	public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

	public static void Create(GameObject go, Vector3 pos, Quaternion rot) { Spawn(local, go, pos, rot); }
	public static void Create(GameObject go, Vector3 pos, Quaternion rot, bool persistent) { Spawn(local, go, pos, rot); }
	static GameObject Spawn(Player creator, GameObject prefab, Vector3 pos, Quaternion rot)
	{
		if (prefab == null) { Debug.LogError("[TNet] Create: no prefab"); return null; }
		GameObject clone;
		owner = creator.id;
		try { clone = (GameObject)UnityEngine.Object.Instantiate(prefab, pos, rot); }
		finally { owner = -1; }
		foreach (TNObject obj in clone.GetComponentsInChildren<TNObject>(true)) obj.Register();
		return clone;
	}

	public static void Destroy(GameObject go) { if (go != null) UnityEngine.Object.Destroy(go); }

	public static bool StartUDP(int udpPort) { udp = true; return true; }
	public static void StopUDP() { udp = false; }

	// ---- the host's side: a test or the Player standing in for the other machines ----

	/// <summary>A remote player joins the server (and this player's channel); sends OnNetworkPlayerJoin at once.</summary>
	public static Player AddRemotePlayer(string name)
	{
		Player p = new Player(name);
		p.id = ++lastPlayerID;
		others.Add(p);
		TNServerInstance.game.players.Add(p);
		foreach (GameServer.Channel ch in TNServerInstance.game.channels) if (ch.players.Contains(local)) ch.players.Add(p);
		Broadcast("OnNetworkPlayerJoin", p);
		return p;
	}

	/// <summary>A remote player (or the remote host) leaves the server; sends OnNetworkPlayerLeave at once, then, as
	/// the server does when the host goes, makes this player the channel's host.</summary>
	public static void RemoveRemotePlayer(Player p)
	{
		others.Remove(p);
		TNServerInstance.game.players.Remove(p);
		foreach (GameServer.Channel ch in TNServerInstance.game.channels) ch.players.Remove(p);
		Broadcast("OnNetworkPlayerLeave", p);
		if (host == p.id) host = local.id;
	}

	/// <summary>Makes another player the channel's host, so that this one plays as a client (isHosting false).</summary>
	public static void SetHost(Player p) { host = p.id; }

	/// <summary>A remote player's TNManager.Create arriving here: the clone is owned by that player.</summary>
	public static GameObject CreateFromRemote(Player from, GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(from, prefab, pos, rot); }

	/// <summary>Calls an RFC here at once, as if it came from that player.</summary>
	public static void DeliverFromRemote(Player from, TNObject obj, byte rfcID, params object[] args) { obj.Execute(rfcID, args); }

	/// <summary>Clears all network state: offline, no server, no remote players, nothing recorded or pending.</summary>
	public static void ResetState()
	{
		connected = connecting = udp = loadingLevel = false;
		attempt++;
		local = new Player("Guest") { id = 1 };
		others = new TNet.List<Player>();
		gameClient = new GameClient();
		host = 1;
		owner = -1;
		lastPlayerID = 1;
		pending.Clear();
		SentToRemote.Clear();
		if (driver != null) UnityEngine.Object.DestroyImmediate(driver.gameObject);
		driver = null;
		TNObject.ResetState();
		TNServerInstance.ResetState();
		TNLobbyClient.knownServers = new ServerList();
	}

	// ---- inside the stand-in ----

	internal static void Record(Player to, Target target, TNObject obj, byte rfcID, object[] args)
	{
		if (to == null && others.size == 0) return;
		SentToRemote.Add(new RemoteRFC { to = to, target = target, obj = obj, rfcID = rfcID, args = args });
	}

	static void Queue(Action action)
	{
		if (driver == null)
		{
			GameObject go = new GameObject("_TNManager");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<Driver>();
		}
		pending.Add(action);
	}

	/// <summary>Calls the named method, with these arguments, on every script of every active object.</summary>
	static void Broadcast(string method, params object[] args)
	{
		foreach (MonoBehaviour mb in (MonoBehaviour[])UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MethodInfo m = Handler(mb.GetType(), method, args.Length);
			if (m == null || !mb) continue;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
	static MethodInfo Handler(Type type, string method, int argCount)
	{
		string key = type.FullName + "." + method + "/" + argCount;
		MethodInfo found;
		if (handlers.TryGetValue(key, out found)) return found;
		for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == method && m.GetParameters().Length == argCount) { found = m; break; }
		return handlers[key] = found;
	}

	/// <summary>Hands the queued network messages to the game, one frame after they were queued; waits while a joined channel's level loads.</summary>
	sealed class Driver : MonoBehaviour
	{
		void OnLevelWasLoaded(int level) { loadingLevel = false; }

		void Update()
		{
			if (loadingLevel) return;
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		}
	}
}

namespace TNet
{
	/// <summary>TNManager as named inside the TNet namespace.</summary>
	public class TNManager : global::TNManager
	{
	}
}
