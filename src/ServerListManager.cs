/*
 * Keeps a local table of game servers fetched from a web server list, registers and refreshes this
 * host's own entry there, and measures ping times to listed servers. The static entry points only
 * set flags. The instance Update picks those flags up and starts the web-request coroutines,
 * because StartCoroutine needs a MonoBehaviour instance. A download parses the list into servers,
 * drops stale entries and hands a copy to the callback. It may then open UDP so that Update can
 * send ping requests in batches and match them with the replies queued by PingReceived.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TNet;
using UnityEngine;

public class ServerListManager : MonoBehaviour
{
	/// <summary>
	/// One outstanding UDP ping: the index into ServerBrowser.serverList it belongs to, the
	/// endpoint it was sent to, and its send time in milliseconds, from which the round trip is
	/// computed.
	/// </summary>
	public class PingAction
	{
		public int serverId;
		public IPEndPoint ip;
		public long pingStart;
	}

	public const string BaseURL = "http://www.servers.example/probablyarchery/final/servers/";
	public const string AddServerPage = "addserver.php";
	public const string UpdateServerPage = "updateserver.php";
	public const string RemoveServerPage = "removeserver.php";
	public const string GetServerListPage = "getserverlist.php";
	private const int ServerOutOfDateSeconds = 10;
	private const float PingTimeoutSeconds = 1.75f;
	public const float TimeBetweenServerUpdates = 3.1f;

	public static bool DoPING = false;

	public static float LastServerUpdateTime = 0f;

	public Dictionary<uint, ServerInfo>.Enumerator serversEnumerator;
	/// <summary>
	/// Keyed by serverID, so each download overwrites matching entries and keeps earlier ones until
	/// RemoveOutOfDateServers ages them out.
	/// </summary>
	public Dictionary<uint, ServerInfo> servers = new Dictionary<uint, ServerInfo>();

	public static ServerInfo thisServer = null;
	private static ServerListCallback CurrentCallback = null;
	private static bool DownloadList = false;
	private static bool DownloadingList = false;
	private static bool AddServer = false;
	private static bool UpdateServer = false;

	public static bool PingingServers = false;

	public static long PingSendTime = 0;
	public static long PingReceivedTime = 0;
	public static int PingingServerID = 0;
	private const int PingTimeut = 3000;

	public static Dictionary<IPEndPoint, PingAction> CurrentPings = new Dictionary<IPEndPoint, PingAction>(10);
	/// <summary>
	/// Reply times reported by PingReceived that wait here for Update to match them against
	/// CurrentPings; both sides lock this dictionary around every access.
	/// </summary>
	public static Dictionary<IPEndPoint, long> UnprocessedPings = new Dictionary<IPEndPoint, long>(10);

	public static bool IsDownloadingList
	{
		get
		{
			return DownloadingList || DownloadList;
		}
	}

	public static bool IsPingingServers
	{
		get
		{
			return PingingServers;
		}
	}

	public delegate void ServerListCallback(bool success, ServerInfo[] servers);

	public static void GetServerList(ServerListCallback callback)
	{
		// A call during a running download is ignored, but a call while one is only queued
		// replaces the callback, so only the latest caller is notified.
		if (DownloadingList)
			return;

		//Find all LAN servers first
		NetworkManager.GetLanServerList ();

		DownloadList = true;
		CurrentCallback = callback;	
	}

	public void Update()
	{
		// Any ping sweep is halted before the download starts, and pinging resumes only once
		// DownloadServerList sets PingingServers again.
		if(DownloadList && !DownloadingList)
		{
			DownloadList = false;
			DownloadingList = true;

			PingingServers = false;
			StopCoroutine("PingServers");

			StartCoroutine(DownloadServerList(CurrentCallback));
		}

		if(AddServer)
		{
			AddServer = false;
			StartCoroutine(AddServerCoroutine());
		}

		if(UpdateServer)
		{
			UpdateServer = false;
			if(thisServer != null)
			{
				thisServer.numPlayers = (ushort)(TNManager.players.size+1);
				StartCoroutine(UpdateServerCoroutine());
			}
		}

		// Replies are processed on every frame of a sweep, and more pings are sent only while fewer
		// than ServerOutOfDateSeconds (10) are outstanding, so that constant also serves as the
		// in-flight limit here.
		if (DoPING && PingingServers)
		{
			lock (UnprocessedPings)
			{
				// Each reply is matched to its PingAction by endpoint, and the ping is the reply
				// time minus pingStart: a ping sent at 5,000 ms and answered at 5,042 ms gives 42,
				// so both times must be in milliseconds. Replies from unknown endpoints are
				// dropped by the Clear below.
				var enumerator = UnprocessedPings.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PingAction pingAction;
					if (CurrentPings.TryGetValue(enumerator.Current.Key, out pingAction))
					{
						if (pingAction.serverId < ServerBrowser.serverList.Count)
							ServerBrowser.serverList[pingAction.serverId].ping = (int)(enumerator.Current.Value - pingAction.pingStart);
						CurrentPings.Remove(enumerator.Current.Key);
					}
				}
				UnprocessedPings.Clear();
			}
			if (CurrentPings.Count < ServerOutOfDateSeconds)
			{
				// The sweep ends once every list index has been visited and no replies are
				// pending; otherwise more pings are requested to refill the outstanding set.
				if (CurrentPings.Count == 0 && PingingServerID == ServerBrowser.serverList.Count)
				{
					PingingServers = false;
				}
				else
				{
					int add = ServerOutOfDateSeconds - CurrentPings.Count;
					PingNextBatch(add);
				}
			}
		}
	}

	/// <summary>
	/// Walks ServerBrowser.serverList from the PingingServerID cursor, sending a TNet RequestPing
	/// over UDP to each server's UDP port and recording a PingAction keyed by the resolved
	/// endpoint; of two servers at one endpoint, the later one takes its ping.
	/// </summary>
	private void PingNextBatch(int numBatch)
	{
		for (int i = PingingServerID, end = PingingServerID + numBatch; i < end; i++)
		{
			if (ServerBrowser.serverList == null || ServerBrowser.serverList.Count <= i)
				break;

			if (!TNManager.isConnected && TNManager.canUseUDP)
			{				
				var pingAction = new PingAction();
				pingAction.serverId = i;
				pingAction.pingStart = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

				IPEndPoint ip = Tools.ResolveEndPoint(ServerBrowser.serverList[i].serverIP, NetworkManager.udpPort);
				pingAction.ip = ip;
				CurrentPings[ip] = pingAction;

				TNManager.client.BeginSend(Packet.RequestPing);
				TNManager.client.EndSend(ip);
			}
			// The cursor advances even when nothing was sent, so it still reaches the list length
			// and lets Update end the sweep.
			PingingServerID++;

		}
	}

	public static void PingReceived(IPEndPoint ip, long pingTime)
	{
		if (!PingingServers)
			return;

		lock (UnprocessedPings)
		{
			UnprocessedPings[ip] = pingTime;
		}
	}

	/// <summary>
	/// The response body is split on &lt;br&gt;: the first piece must be an integer server time,
	/// and each later piece is one server record parsed by ServerInfo.SetData.
	/// </summary>
	public System.Collections.IEnumerator DownloadServerList(ServerListCallback callback)
	{
		WWW listDownload = new WWW(BaseURL + GetServerListPage);
		yield return listDownload;

		// A download that ends while the component is disabled is handed over once it is enabled again.
		while (!enabled)
			yield return null;

		string[] lines = Regex.Split(listDownload.text, "<br>");
		bool failedRead = false;

		if(listDownload.error != null)
		{
			failedRead = true;
			Debug.LogError("Failed to download server list");
		}

		//Check if we read anything
		if(lines.Length == 0)
		{
			failedRead = true;
			Debug.LogError( "No data retrieved from server when getting server list");
		}
		
		int serverTime;
		
		//Check the first number is parseable, as it is the server time
		if(!int.TryParse(lines[0].Trim(), out serverTime))
		{
			failedRead = true;
			Debug.LogError("Incorrect server list data from server. " + lines[0]);
		}
		
		ServerInfo[] currentServers = new ServerInfo[0];

		if(!failedRead)
		{
			// Add or refresh each server from the master list in our local list
			for(int i = 1; i < lines.Length; i++)
			{
				if(string.IsNullOrEmpty(lines[i]))
					continue;
				
				ServerInfo sInfo = new ServerInfo();
				if(sInfo.SetData(lines[i]))
				{
					servers[sInfo.serverID] = sInfo;
				}
			}
			
			//Remove servers that haven't broadcast themselves recently
			RemoveOutOfDateServers( serverTime);
			
			//Copy servers across and return the callback so the server browser can deal with this
			currentServers = new ServerInfo[servers.Count];
			servers.Values.CopyTo(currentServers, 0);
		}

		// On failure the callback gets false and an empty array; on success it gets a snapshot of
		// the dictionary's values.
		callback(!failedRead, currentServers);

		DownloadingList = false;

		//Try ping all the servers 
		if (DoPING && Application.loadedLevelName == "Menu")
		{
			if (TNManager.isConnected)
			{
				Debug.LogWarning("Attempted to Ping server list while connected to server");
				PingingServers = false;
				yield break;
			}
			PingingServers = true;
			// Each sweep starts from the top of the new list, with no pings of an earlier sweep outstanding.
			PingingServerID = 0;
			CurrentPings.Clear();

			TNManager.StartUDP(NetworkManager.udpPort);
			// Waits up to 10 seconds of game time for UDP to come up. If it does not, UDP is
			// stopped and pinging stays off; otherwise PingingServers lets Update begin the
			// batches.
			float timeout = Time.time + 10.0f;
			while (timeout > Time.time && !TNManager.canUseUDP)
			{
				yield return null;
			}
			if (!TNManager.canUseUDP)
			{
				TNManager.StopUDP();
				PingingServers = false;
			} 
			
		}

	}

	/// <summary>
	/// A separate sweep that uses Unity's Ping on each server in servers, polled once per frame
	/// until done or until PingTimeoutSeconds (1.75 s) pass, recording -1 on timeout or error.
	/// </summary>
	public System.Collections.IEnumerator PingServers()
	{
		PingingServers = true;

		Dictionary<uint, ServerInfo>.Enumerator serversEnumeratorPing = servers.GetEnumerator();
		while (serversEnumeratorPing.MoveNext())
		{
			if (DownloadList || DownloadingList)
				break;
			
			float startTime = Time.time;
			ServerInfo current = serversEnumeratorPing.Current.Value;
			
			if(current == null)
				continue;
			
			//Ping from Unity
			Ping serverPing = new Ping(current.serverIP);
			
			//Wait for the ping to finish, giving up after the timeout
			while (true)
			{
				// C# does not allow yield return inside a try block that has a catch clause, so
				// the per-frame wait sits after the try block.
				try
				{
					
					if(serverPing.isDone)
					{					
						if(current != null)
							current.ping = serverPing.time;
						serverPing.DestroyPing();
						break;
					}
					else
					{
						if(Time.time > startTime + PingTimeoutSeconds)
						{
							if(current != null)
								current.ping = -1;
							break;
						}
					}
				}
				catch(Exception ex)
				{
					Debug.LogError("Ping Failed: " + ex.Message);
					if(current != null)
						current.ping = -1;
					throw;
				}
				yield return 0;
				
			}
			
		}
		PingingServers = false;
	}

	/// <summary>
	/// Drops every server whose timeUpdated is more than ServerOutOfDateSeconds before currentTime:
	/// with currentTime 1000, a server updated at 989 is removed and one updated at 990 is kept.
	/// </summary>
	public void RemoveOutOfDateServers(int currentTime)
	{
		//Check if any addresses haven't been seen for a while and remove them
		serversEnumerator = servers.GetEnumerator();

		System.Collections.Generic.List<uint> toRemove = new System.Collections.Generic.List<uint>();
		while(serversEnumerator.MoveNext())
		{
			ServerInfo cur = serversEnumerator.Current.Value;
			if(cur.timeUpdated < currentTime - ServerOutOfDateSeconds)
			{
				toRemove.Add(serversEnumerator.Current.Key);
			}
		}

		//Remove out of date servers now as you can't modify collection during iteration
		for(int i = 0; i < toRemove.Count; i++)
			servers.Remove(toRemove[i]);		
	}

	public static void AddServerToDatabase()
	{
		AddServer = true;
	}

	public static void UpdateServerOnDatabase()
	{
		LastServerUpdateTime = Time.realtimeSinceStartup;
		UpdateServer = true;
	}
		

	private System.Collections.IEnumerator AddServerCoroutine()
	{		
		// The response should be an integer start time, which is stored as thisServer.timeStarted;
		// an empty body, a body starting with Error, or non-numeric text is logged and ignored.
		WWW addServerWWW = new WWW(BaseURL + AddServerPage + thisServer.URLStringForAdd);

		yield return addServerWWW;

		//Server started time
		string line = addServerWWW.text;
		if(string.IsNullOrEmpty(line) || thisServer == null || line.StartsWith("Error"))
		{
			Debug.LogWarning("Failed to add server to database");
			yield break;
		}

		
		int startTime = 0;
		
		if(!int.TryParse(line, out startTime))
		{
			Debug.LogWarning("Failed to add server to database");
			yield break;
		}

		thisServer.timeStarted = startTime;
	}

	private System.Collections.IEnumerator UpdateServerCoroutine()
	{
		if(thisServer == null)
			yield break;

		WWW updateServerWWW = new WWW(BaseURL + UpdateServerPage + thisServer.URLStringForUpdate);

		yield return updateServerWWW;
		
	}
}
