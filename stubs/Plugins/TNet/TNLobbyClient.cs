// Stand-in for TNet's TNLobbyClient: the known server list and the lobby port; it talks to no lobby.
using UnityEngine;

public class TNLobbyClient : MonoBehaviour
{
	public static TNet.ServerList knownServers = new TNet.ServerList();

	public int remotePort = 5129;
}
