using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ServerBrowser : MonoBehaviour {
	private const float QuickLaunchServerRefreshMinSecs = 15.0f;		
	private static NetworkManager networkManager;

	public static List<ServerInfo> serverList = new List<ServerInfo>(50);
	public UITable uiTable;
	private GameObject[] createdColumns = new GameObject[0];
	public Transform listParent;
	public UILabel columnServerName;
	public UILabel columnServerMode;
	public UILabel columnServerPlayers;		// Players/MaxPlayers
	public UILabel columnServerPing;
	public UISprite columnServerLocked;
	public UISprite columnServerUnlocked;
	public UISprite columnServerError;
	private bool wasPinging = false;
			
	public static byte ModeFilter = 0;	// 0: all, 1: DM, 2: Horde, 3: Zoccer 	
	public static float LastServerRetrieveTime = -100.0f;
	public static bool DoQuickLaunchDeathmatch = false;
	public static bool DoQuickLaunchHorde = false;
	public static bool DoQuickLaunchZoccer = false;
	private static ServerInfo PasswordProtectedServer = null;
	private static float LastJoinTime = 0.0f;
	
	public static ServerBrowser Instance;
	
	void Awake()
	{
		ServerBrowser.Instance = this;
		if (serverList != null)
		{
			ServerBrowser.serverList.Clear();
		}
		else
		{
			ServerBrowser.serverList = new List<ServerInfo>(50);
		}
	}
	
	void OnEnable()
	{
		ServerBrowser.Instance = this;
		
		StartCoroutine("UpdateList");
	}
	
	void OnDisable()
	{
		StopCoroutine("UpdateList");
		StopCoroutine("SearchQuickJoin");
	}
	
	public void RefreshServers()
	{
		ServerListManager.GetServerList(GotServerList);
	}
	
	//called as a callback from the UniSteamServerList or UniPHPServerList
	public void GotServerList(bool success, ServerInfo[] servers)
	{
		if (!success)
			Debug.LogWarning("Failed to retrieve server list");
		else
			LastServerRetrieveTime = Time.time;
		
		ServerBrowser.serverList.Clear();
		ServerBrowser.serverList.AddRange(servers);
		ServerBrowser.serverList.Sort();

		//populate the server list with clickable items for each server
		PopulateList();
		
		wasPinging = true;
	}

	private IEnumerator UpdateList()
	{ 
		while(this.enabled)
		{		
			yield return new WaitForSeconds(2.0f);
			//check if we are currently sending pings, if so repopulate the list
			//to show the latest server list and their pings
			if (ServerListManager.IsPingingServers || wasPinging)
			{
				wasPinging = ServerListManager.IsPingingServers;
				PopulateList();
			}
		}	
	}
	
	
	private IEnumerator SearchQuickJoin()
	{ 
		// Wait again for list update
		yield return new WaitForSeconds(2.0f);

		// Wait if pinging
		if (ServerListManager.IsPingingServers)
			yield return new WaitForSeconds(3.0f);
				
		if ( !DoQuickLaunchDeathmatch && !DoQuickLaunchHorde && !DoQuickLaunchZoccer)
		{
			// got cancelled before
			yield break;
		}			
				
		// Now let's find a server
		ServerInfo bestServer = null;
		int lowestPing = int.MaxValue;		
		
		for (int i=0; i<ServerBrowser.serverList.Count; ++i)
		{
			// Same Game Mode?
			if (DoQuickLaunchDeathmatch && ServerBrowser.serverList[i].gameMode != (int)ProbablyArcheryDefinitions.GameMode.Deathmatch)
				continue;
			if (DoQuickLaunchHorde && ServerBrowser.serverList[i].gameMode != (int)ProbablyArcheryDefinitions.GameMode.Horde)
				continue;
			if (DoQuickLaunchZoccer && ServerBrowser.serverList[i].gameMode != (int)ProbablyArcheryDefinitions.GameMode.Zoccer)
				continue;
			
			// Is there room?
			if (ServerBrowser.serverList[i].numPlayers >= ServerBrowser.serverList[i].maxPlayers)
				continue;
			
			// Does it have a password?
			if (ServerBrowser.serverList[i].hasPassword)
				continue;
			
			//////
			// OK let's find ping!
			// No ping measurement yet
			if (ServerBrowser.serverList[i].ping < 0)
			{
				if (lowestPing == int.MaxValue)
					bestServer = ServerBrowser.serverList[i];
				
				continue;
			}
			
			// Better ping found
			if (ServerBrowser.serverList[i].ping < lowestPing)
			{
				lowestPing = ServerBrowser.serverList[i].ping;
				bestServer = ServerBrowser.serverList[i];
			}
		}
		
		if ( !DoQuickLaunchDeathmatch && !DoQuickLaunchHorde && !DoQuickLaunchZoccer)
		{
			// got cancelled before
			yield break;
		}
		
		bool connecting = false;
		// Do connect to found best Server
		if (bestServer != null && !string.IsNullOrEmpty(bestServer.serverIP))
		{
			// no server password
			NetworkManager.ServerPassword = string.Empty;
			connecting = NetworkManager.JoinServer(bestServer);
		}
		
		if (!connecting)
		{
			if (Menu.MenuInstance)		
				Menu.MenuInstance.quickJoinLabel.SetText("No available match found\n");
			
			
			// Fallback with Host Match
			yield return new WaitForSeconds(1.0f);
			
			if ( !DoQuickLaunchDeathmatch && !DoQuickLaunchHorde && !DoQuickLaunchZoccer)
			{
				// got cancelled before
				yield break;
			}				
			
			if (Menu.MenuInstance)
			{
				if (DoQuickLaunchDeathmatch)	Menu.MenuInstance.MPButtonDMHost();
				if (DoQuickLaunchHorde)		Menu.MenuInstance.MPButtonHordeHost();
				if (DoQuickLaunchZoccer)		Menu.MenuInstance.MPButtonZoccerHost();
			}		
		}
		
		
		DoQuickLaunchDeathmatch = false;
		DoQuickLaunchHorde = false;
		DoQuickLaunchZoccer = false;
	}
	
	public void PopulateList()
	{
		//first clear out the existing list
		if (createdColumns != null && createdColumns.Length > 0)
		{
			for (int i=0;i<createdColumns.Length;i++)
			{
				DestroyImmediate(createdColumns[i]);
			}
		}
		
		//remove all the children so they no longer have arrows pointing to them when we sort the list
		uiTable.children.Clear();

		createdColumns = new GameObject[ServerBrowser.serverList.Count * 5];

		//we have to put everything within a try-catch as this PopulateList could be 
		//called from a different thread (once the servers have been pinged, which 
		//happens in another thread)
		try
		{
			//now loop through the server list and create
			//clickable children for each server/column in the list
			int childIndex = 0;
			for (int i=0;i<ServerBrowser.serverList.Count;i++)
			{
				// Filter popup
				if (ServerBrowser.ModeFilter == 1	&&	ServerBrowser.serverList[i].gameMode != (int)ProbablyArcheryDefinitions.GameMode.Deathmatch)
					continue;
				if (ServerBrowser.ModeFilter == 2	&&	ServerBrowser.serverList[i].gameMode != (int)ProbablyArcheryDefinitions.GameMode.Horde)
					continue;
				if (ServerBrowser.ModeFilter == 3	&&	ServerBrowser.serverList[i].gameMode != (int)ProbablyArcheryDefinitions.GameMode.Zoccer)
					continue;				
				
				string rowSortKey = PadString((i+10).ToString());
				
				//column 0: server name
				if (this.columnServerName == null)
				{
					return;
				}

				this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerName.gameObject);
				this.createdColumns[childIndex].SetActive(true);
				this.createdColumns[childIndex].name = "Label"+rowSortKey+"A";	//name label with suffix for sort order
				this.createdColumns[childIndex].transform.parent = listParent;
				this.createdColumns[childIndex].transform.localScale = columnServerName.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				//get the name of the server
				this.createdColumns[childIndex].GetComponent<UILabel>().text = ServerBrowser.serverList[i].serverName;
				childIndex++;
				//column 1: Game/Level
				this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerMode.gameObject);
				this.createdColumns[childIndex].SetActive(true);
				this.createdColumns[childIndex].name = "Label"+rowSortKey+"B";	//name label with suffix for sort order
				this.createdColumns[childIndex].transform.parent = listParent;
				this.createdColumns[childIndex].transform.localScale = columnServerName.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				//get the game mode name of the server
				this.createdColumns[childIndex].GetComponent<UILabel>().text = ProbablyArcheryDefinitions.GameModeNameFromID(ServerBrowser.serverList[i].gameMode);
				childIndex++;
				//column 2: players count
				this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerPlayers.gameObject);
				this.createdColumns[childIndex].SetActive(true);
				this.createdColumns[childIndex].name = "Label"+rowSortKey+"C";	//name label with suffix for sort order
				this.createdColumns[childIndex].transform.parent = listParent;
				this.createdColumns[childIndex].transform.localScale = columnServerName.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				//get the number of players of the server
				this.createdColumns[childIndex].GetComponent<UILabel>().text = " " + ServerBrowser.serverList[i].numPlayers + "/" + ServerBrowser.serverList[i].maxPlayers;
				childIndex++;
				//column 3: server ping
				this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerPing.gameObject);
				this.createdColumns[childIndex].SetActive(true);
				this.createdColumns[childIndex].name = "Label"+rowSortKey+"D";	//name label with suffix for sort order
				this.createdColumns[childIndex].transform.parent = listParent;
				this.createdColumns[childIndex].transform.localScale = columnServerName.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				//get the ping of the server
				if (ServerBrowser.serverList[i].ping < 0)
					this.createdColumns[childIndex].GetComponent<UILabel>().text = "-";
				else
					this.createdColumns[childIndex].GetComponent<UILabel>().text = ServerBrowser.serverList[i].ping + "ms";
				childIndex++;
				//note, we have only made the first 4 columns to have OnClick attached to them,
				//the next is the lock column which doesn't have the same UILabel component on it
				this.createdColumns[childIndex-4].GetComponent<UIButtonMessageParam>().param = i.ToString();

				//add the TweenColorMultiple to the child
				TweenColorMultiple tcm = this.createdColumns[childIndex-4].GetComponent<TweenColorMultiple>();
				tcm.mWidget = new UIWidget[4];
				tcm.mWidget[0] = this.createdColumns[childIndex-4].GetComponent<UIWidget>();
				tcm.mWidget[1] = this.createdColumns[childIndex-3].GetComponent<UIWidget>();
				tcm.mWidget[2] = this.createdColumns[childIndex-2].GetComponent<UIWidget>();
				tcm.mWidget[3] = this.createdColumns[childIndex-1].GetComponent<UIWidget>();
								
				//last column: locked/unlocked
				if (!NetworkManager.IsVersionCompatible(ServerBrowser.serverList[i].version))
				{
					this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerError.gameObject);
					this.createdColumns[childIndex].SetActive(true);
					this.createdColumns[childIndex].name = "Label"+rowSortKey+"E";	//name label with suffix for sort order
					this.createdColumns[childIndex].transform.parent = listParent;
					this.createdColumns[childIndex].transform.localScale = columnServerLocked.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				}
				else if (ServerBrowser.serverList[i].hasPassword)
				{
					this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerLocked.gameObject);
					this.createdColumns[childIndex].SetActive(true);
					this.createdColumns[childIndex].name = "Label"+rowSortKey+"E";	//name label with suffix for sort order
					this.createdColumns[childIndex].transform.parent = listParent;
					this.createdColumns[childIndex].transform.localScale = columnServerLocked.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				}
				else
				{
					this.createdColumns[childIndex] = (GameObject)Object.Instantiate(this.columnServerUnlocked.gameObject);
					this.createdColumns[childIndex].SetActive(true);
					this.createdColumns[childIndex].name = "Label"+rowSortKey+"E";	//name label with suffix for sort order
					this.createdColumns[childIndex].transform.parent = listParent;
					this.createdColumns[childIndex].transform.localScale = columnServerLocked.transform.localScale;//reset scale (UITable has scaled it to 0.1)
				}
	
				childIndex++;
			}
			
			//need to reposition the table now to have children aligned nicely!
			uiTable.Reposition();
		}
		catch (System.Exception)
		{
		   if (uiTable)
                uiTable.children.Clear();
		}
	}

    public void UpdateTable()
    {
        uiTable.Reposition();
    }
	
	//pad a string with 0 up to 5 characters
	private string PadString(string str)
	{
		while (str.Length < 5)
		{
			str = "0" + str;
		}
		return str;
	}

	public void JoinServerSB(string serverIndex)
	{
		if (TNManager.isTryingToConnect)
		{
			Debug.LogWarning("JoinServerSB called when trying to connect");
			return;
		}
		
		if (!TNManager.isNotConnected)
		{
			Debug.LogWarning("JoinServerSB called while already connected");
			return;
		}
		
		if (LastJoinTime > Time.time - 3.0f)
			return;
		LastJoinTime = Time.time;
		
		//first find the server to connect to
		//then we either do a direct join if the server doesn't 
		//have a password. Otherwise, prompt for the password on the GUI

		PasswordProtectedServer = null;
		
		int i = int.Parse(serverIndex);
		if (ServerBrowser.serverList.Count > i)
		{
			{
				if (ServerBrowser.serverList[i].gameMode == (int)ProbablyArcheryDefinitions.GameMode.Deathmatch)
					Analytics.LogSEG(Analytics.Stats.ServerBrowserDM, (ushort)Time.realtimeSinceStartup);
				else if (ServerBrowser.serverList[i].gameMode == (int)ProbablyArcheryDefinitions.GameMode.Horde)
					Analytics.LogSEG(Analytics.Stats.ServerBrowserHorde, (ushort)Time.realtimeSinceStartup);
				else if (ServerBrowser.serverList[i].gameMode == (int)ProbablyArcheryDefinitions.GameMode.Zoccer)
					Analytics.LogSEG(Analytics.Stats.ServerBrowserZoccer, (ushort)Time.realtimeSinceStartup);
				
				//check if the server is the same version
				if (!NetworkManager.IsVersionCompatible(ServerBrowser.serverList[i].version))
				{
					if (Menu.MenuInstance)
					{
						Menu.MenuInstance.ShowError("Version mismatch (Server = " + ServerBrowser.serverList[i].version + ")");
					}
					return;
				}
				
				//check password
				if (ServerBrowser.serverList[i].hasPassword)
				{
					if (Menu.MenuInstance)
					{
						Menu.MenuInstance.ShowPasswordPanel();
						ServerBrowser.PasswordProtectedServer = ServerBrowser.serverList[i];
					}
				}
				else
				{
					NetworkManager.ServerPassword = string.Empty;
					NetworkManager.JoinServer(ServerBrowser.serverList[i]);
				}
			}
		}
	}
	
	public void JoinServerSBPassword()
	{
		if (PasswordProtectedServer == null)
			return;
		
		if (LastJoinTime > Time.time - 3.0f)
			return;
		LastJoinTime = Time.time;
		
		ServerInfo serverInfo = PasswordProtectedServer;
		PasswordProtectedServer = null;
		
		//join the server with the password
		var password = string.Empty;
		if (Menu.MenuInstance)
		{
			password = Menu.MenuInstance.passwordInput.value;
		}
		
		NetworkManager.ServerPassword = password;
		NetworkManager.JoinServer(serverInfo);		
	}
	
	public static void QuickJoinDeathMatch()
	{
		ServerBrowser.DoQuickLaunchDeathmatch = true;
		ServerBrowser.DoQuickLaunchHorde = false;
		ServerBrowser.DoQuickLaunchZoccer = false;
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StopCoroutine("SearchQuickJoin");
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StartCoroutine("SearchQuickJoin");
		
		//send off a server refresh call
		if (ServerBrowser.LastServerRetrieveTime < Time.time - QuickLaunchServerRefreshMinSecs && ServerBrowser.Instance)
			ServerBrowser.Instance.RefreshServers();
	}
	
	
	public static void QuickJoinHorde()
	{
		ServerBrowser.DoQuickLaunchDeathmatch = false;
		ServerBrowser.DoQuickLaunchHorde = true;
		ServerBrowser.DoQuickLaunchZoccer = false;
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StopCoroutine("SearchQuickJoin");
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StartCoroutine("SearchQuickJoin");
		
		//send off a server refresh call
		if (ServerBrowser.LastServerRetrieveTime < Time.time - QuickLaunchServerRefreshMinSecs && ServerBrowser.Instance)
			ServerBrowser.Instance.RefreshServers();
	}
	
	
	public static void QuickJoinZoccer()
	{
		ServerBrowser.DoQuickLaunchDeathmatch = false;
		ServerBrowser.DoQuickLaunchHorde = false;
		ServerBrowser.DoQuickLaunchZoccer = true;
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StopCoroutine("SearchQuickJoin");
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StartCoroutine("SearchQuickJoin");
		
		//send off a server refresh call
		if (ServerBrowser.LastServerRetrieveTime < Time.time - QuickLaunchServerRefreshMinSecs && ServerBrowser.Instance)
			ServerBrowser.Instance.RefreshServers();
	}	
	
	public static void CancelQuickJoin()
	{
		ServerBrowser.DoQuickLaunchDeathmatch = false;
		ServerBrowser.DoQuickLaunchHorde = false;
		ServerBrowser.DoQuickLaunchZoccer = false;
		if (ServerBrowser.Instance)
			ServerBrowser.Instance.StopCoroutine("SearchQuickJoin");
	}
}
