// Stand-in for TNet's game server, kept in memory by TNServerInstance: its ports, channels and players.
namespace TNet
{
	public class GameServer
	{
		public bool isActive;
		public bool PlayersCanJoin;
		public string name = "";
		public int tcpPort, udpPort, lobbyPort;
		public List<Channel> channels = new List<Channel>();
		public List<Player> players = new List<Player>();
		internal ServerList.Entry lanEntry;

		public class Channel
		{
			public int id;
			public string level;
			public bool persistent;
			public int playerLimit;
			public string password;
			public List<Player> players = new List<Player>();
		}
	}
}
