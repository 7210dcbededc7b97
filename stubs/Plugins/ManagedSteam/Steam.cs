// Stand-in for the ManagedSteam plug-in's entry point: a Steam client with one local user; stats, achievements and lobbies kept in memory.
namespace ManagedSteam
{
	public class Steam
	{
		/// <summary>Whether the Steam client runs on this machine; the host chooses (default: running).</summary>
		public static bool IsRunning = true;
		/// <summary>The local user's persona name.</summary>
		public static string UserName = "SteamPlayer";

		public IStats Stats { get; private set; }
		public IFriends Friends { get; private set; }
		public IMatchmaking Matchmaking { get; private set; }

		Steam()
		{
			Stats = new SteamStats();
			Friends = new SteamFriends();
			Matchmaking = new SteamMatchmaking();
		}

		/// <summary>Connects to the running client; null when Steam is not running.</summary>
		public static Steam Initialize()
		{
			return IsRunning ? new Steam() : null;
		}
	}
}
