using System.Collections;
using UnityEngine;

/// <summary>
/// Example script which uses the ServerListManager to retrieve the server list
/// and simply display it on a GUI. Each line is a button, which can be clicked to have the
/// game connect to that server
/// </summary>
public class ExampleServerListDisplay : MonoBehaviour
{
	private string updatingDots = ".";
	
	public ServerInfo[] serverList = new ServerInfo[0];
	
	void Start()
	{
		StartCoroutine(ProgressUpdatingDots());
	}
	
	void OnGUI()
	{
		if (!ServerListManager.IsDownloadingList)
		{
			if (GUILayout.Button("Refresh Server List"))
			{
				//call GotServerList once the download is complete
				ServerListManager.GetServerList(GotServerList);
			}
		}
		else
		{
			GUILayout.Label("Refreshing list" + updatingDots);
		}
		
		//show the list of servers we found along with their pings, player counts etc
		GUILayout.Space(20);
		if (serverList != null)
		{
			for (int i=0;i<serverList.Length;i++)
			{
				string ping = " " + serverList[i].ping + "ms";
				if (serverList[i].ping < 0)
					ping = string.Empty;

				if (GUILayout.Button(serverList[i].serverName + " (" + serverList[i].numPlayers + "/" + serverList[i].maxPlayers + ")" + ping))
				{
					//user wants to connect to this server	
				}
			}
		}
	}
	
	private IEnumerator ProgressUpdatingDots()
	{
		while (Application.isPlaying)
		{
			yield return new WaitForSeconds(1.0f);
			updatingDots += ".";
			if (updatingDots.Length > 3)
				updatingDots = ".";
		}
	}
	
	//called as a callback from the UniSteamServerList or UniPHPServerList
	public void GotServerList(bool success, ServerInfo[] servers)
	{
		if (!success)
		{
		}
		
		//store the servers for display on GUI
		serverList = servers;
	}
}
