// Stand-in for TNet's TNServerInstance: a server kept in memory in this process; TNManager.Connect reaches it.
using TNet;

public static class TNServerInstance
{
	public static string serverName = "";
	public static GameServer game = new GameServer();

	public static bool isActive { get { return game.isActive; } }

	/// <summary>
	/// Opens no sockets and ignores fileName, so it always succeeds; TNet listens on the ports and
	/// can fail.
	/// </summary>
	public static bool Start(int tcpPort, int udpPort, string fileName, int lobbyPort)
	{
		Stop();
		game = new GameServer();
		game.isActive = true;
		game.name = serverName;
		game.tcpPort = tcpPort;
		game.udpPort = udpPort;
		game.lobbyPort = lobbyPort;
		if (lobbyPort != 0)
		{
			System.Net.IPEndPoint ip = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, tcpPort);
			game.lanEntry = new ServerList.Entry { name = serverName, externalAddress = ip, internalAddress = ip };
			TNLobbyClient.knownServers.list.Add(game.lanEntry);
		}
		return true;
	}

	public static void Stop()
	{
		if (!game.isActive) return;
		game.isActive = false;
		TNLobbyClient.knownServers.list.Remove(game.lanEntry);
		if (TNManager.isConnected) TNManager.Disconnect();
	}

	internal static void ResetState()
	{
		serverName = "";
		game = new GameServer();
	}
}
