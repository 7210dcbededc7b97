/*
 * The game's wrapper over the Steam client: starts it, gives the player's Steam name, opens pages
 * in the overlay, and keeps the lobby that lets friends join the server this player is on. Every
 * call is safe without Steam; SteamInterface stays null until Init finds the client running.
 */
using UnityEngine;
using ManagedSteam;
using ManagedSteam.SteamTypes;

public class Steamworks
{
	public const string LobbyServerIPKey = "ServerIP";
	public const int LobbyMaxMembers = 16;

	public static Steam SteamInterface = null;

	private static SteamID currentLobby;
	private static bool inLobby = false;

	/// <summary>
	/// Starts Steam once; returns whether it is running.
	/// </summary>
	public static bool Init()
	{
		if (SteamInterface == null) {
			SteamInterface = Steam.Initialize();
			if (SteamInterface == null)
				Debug.LogWarning("Steam is not running");
		}
		return SteamInterface != null;
	}

	public static string GetSteamName()
	{
		if (SteamInterface == null)
			return string.Empty;

		string steamName = SteamInterface.Friends.GetPersonaName();
		return steamName == null ? string.Empty : steamName;
	}

	public static void OpenURL(string url)
	{
		if (SteamInterface == null) {
			Application.OpenURL(url);
			return;
		}

		SteamInterface.Friends.ActivateGameOverlayToWebPage(url);
	}

	public static bool InLobby()
	{
		return inLobby;
	}

	/// <summary>
	/// Opens a friends lobby that carries the server's address, so a friend joining it through
	/// Steam connects to the same server.
	/// </summary>
	public static void CreateLobbyForServer(string serverIP)
	{
		if (SteamInterface == null)
			return;

		DisconnectFromLobby();

		currentLobby = SteamInterface.Matchmaking.CreateLobby(LobbyType.FriendsOnly, LobbyMaxMembers);
		SteamInterface.Matchmaking.SetLobbyData(currentLobby, LobbyServerIPKey, serverIP);
		inLobby = true;
		Debug.Log("Created Steam lobby " + currentLobby + " for server " + serverIP);
	}

	/// <summary>
	/// Joins a friend's lobby (from "+connect_lobby") and connects to the server it names.
	/// </summary>
	public static void JoinServerFromLobby(SteamID lobby)
	{
		if (SteamInterface == null)
			return;

		DisconnectFromLobby();

		if (!SteamInterface.Matchmaking.JoinLobby(lobby)) {
			Debug.LogWarning("Could not join Steam lobby " + lobby);
			return;
		}

		currentLobby = lobby;
		inLobby = true;

		string serverIP = SteamInterface.Matchmaking.GetLobbyData(lobby, LobbyServerIPKey);
		Debug.Log("Joined Steam lobby " + lobby + " for server " + serverIP);
		NetworkManager.JoinServer(serverIP);
	}

	public static void DisconnectFromLobby()
	{
		if (!inLobby)
			return;

		if (SteamInterface != null)
			SteamInterface.Matchmaking.LeaveLobby(currentLobby);

		inLobby = false;
	}
}
