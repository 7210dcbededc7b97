/*
 * Keeps static multiplayer state that outlives any one instance: whether multiplayer is active,
 * whether the match has started, the local player's side and spawn status, and maps of joined
 * players and player sides keyed by player id. Awake resets the per-match flags and registers the
 * instance as CurrentMultiplayerSetup, and ClearMultiplayerSettings empties the maps and flags
 * again. The instance hooks here are empty or minimal virtual methods for mode subclasses to
 * override.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerSetup : MonoBehaviour
{
	public static MultiplayerSetup CurrentMultiplayerSetup;

	public static int PlayerSide = 0;
	public static bool PlayerSpawned = false;
	public static bool InMultiplayer = false;
	public static int SpawnPoint = 0;

	public static bool Started = false;

	public float MatchTime;

	public static Dictionary<int, MultiplayerPlayer> Players = new Dictionary<int, MultiplayerPlayer>(32);
	public static Dictionary<int, int> PlayerSides = new Dictionary<int, int>(32);

	protected virtual void Awake()
	{
		Started = false;
		InMultiplayer = true;
		PlayerSpawned = false;
		PlayerSide = 0;
		CurrentMultiplayerSetup = this;
	}

	protected virtual void OnDisable()
	{

	}

	public static bool SetupPlayer()
	{
		if (InMultiplayer)
			return true;

		return false;
	}

	public virtual void SetPlayer()
	{

	}

	public virtual void SetOtherPlayer(Archer archer, int side)
	{
	}

	public virtual void DealTeamDamage(float damage)
	{

	}

	public virtual void AddArcher(Archer archer)
	{

	}

	public virtual int GetPlayerSide(int playerID)
	{
		int side = 0;
		// TryGetValue leaves side at 0 for unknown ids, so 0 means no side assigned.
		PlayerSides.TryGetValue(playerID, out side);
		return side;
	}

	public static void ClearMultiplayerSettings()
	{
		Players.Clear();
		PlayerSides.Clear();
		PlayerSpawned = false;
		InMultiplayer = false;
		Started = false;
	}

	public static void PlayedJoined(TNet.Player p)
	{
		// Dictionary.Add throws if the same id joins again before leaving.
		Players.Add(p.id, new MultiplayerPlayer(p));
	}

	public static void PlayedLeft(TNet.Player p)
	{
		Players.Remove(p.id);
	}

	public virtual void StartMatch()
	{
		MatchTime = 0f;
		Started = true;
	}

	public virtual void PlayerDied(int playerID)
	{
	}
}
