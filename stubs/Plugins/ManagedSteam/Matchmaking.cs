// Stand-in for the ManagedSteam plug-in's lobbies: created, joined and left lobbies and their data recorded in memory.
using System.Collections.Generic;
using ManagedSteam.SteamTypes;

namespace ManagedSteam
{
	public enum LobbyType { FriendsOnly = 1 }

	public interface IMatchmaking
	{
		SteamID CreateLobby(LobbyType type, int maxMembers);
		bool JoinLobby(SteamID lobby);
		void LeaveLobby(SteamID lobby);
		bool SetLobbyData(SteamID lobby, string key, string value);
		string GetLobbyData(SteamID lobby, string key);
	}

	public class SteamMatchmaking : IMatchmaking
	{
		/// <summary>Every lobby on this client's Steam, by ID, with its data.</summary>
		public static Dictionary<ulong, Dictionary<string, string>> Lobbies = new Dictionary<ulong, Dictionary<string, string>>();
		/// <summary>"create ID", "join ID", "leave ID", in order.</summary>
		public static List<string> Log = new List<string>();
		static ulong nextLobby = 109775240000000001UL;

		public SteamID CreateLobby(LobbyType type, int maxMembers)
		{
			ulong id = nextLobby++;
			Lobbies[id] = new Dictionary<string, string>();
			Log.Add("create " + id);
			return new SteamID(id);
		}

		public bool JoinLobby(SteamID lobby)
		{
			Log.Add("join " + lobby.ID);
			return Lobbies.ContainsKey(lobby.ID);
		}

		public void LeaveLobby(SteamID lobby)
		{
			Log.Add("leave " + lobby.ID);
		}

		public bool SetLobbyData(SteamID lobby, string key, string value)
		{
			Dictionary<string, string> data;
			if (!Lobbies.TryGetValue(lobby.ID, out data)) return false;
			data[key] = value;
			return true;
		}

		public string GetLobbyData(SteamID lobby, string key)
		{
			Dictionary<string, string> data;
			string value;
			return Lobbies.TryGetValue(lobby.ID, out data) && data.TryGetValue(key, out value) ? value : string.Empty;
		}
	}
}
