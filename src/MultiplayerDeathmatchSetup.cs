/*
 * Runs a two-team deathmatch over TNet, from lobby and countdown through match start to the end of
 * a round. The host keeps the authoritative red (side 0) and green (side 1) rosters. Clients ask
 * the host for a side through an RFC; the host checks team balance and size, then broadcasts
 * PlayerAdded to everyone and sends AllowPlayerJoinedSide back to the requester. Rosters, living
 * flags and the local team are static, so they survive the level reload the host triggers after a
 * match, and Awake re-seats the remaining players. Spawned archers are tracked per side with
 * spawn-slot flags that the host hands out in CommonPlayerSetup and rebuilds in SetNameLabels
 * after every roster change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TNet;


public class MultiplayerDeathmatchSetup : MultiplayerSetup
{
	/// <summary>
	/// RFC ids shared by tnObject.Send calls and the [RFC] attributes below; each value must stay
	/// distinct within this object.
	/// </summary>
	const byte TNetRFC_SetSide					= 1;
	const byte TNet_StartMatch					= 2;
	const byte TNet_RedWin						= 3;
	const byte TNet_GreenWin					= 4;
	const byte TNet_PlayerDied					= 5;
	const byte TNet_PlayerRespawned				= 6;
	const byte TNet_PlayerJoinedSide			= 7;
	const byte TNet_AllowPlayerJoinedSide		= 8;
	const byte TNet_PlayerChangedTeam			= 9;
	const byte TNet_PlayerJoinSetup				= 10;
	const byte TNet_MatchEnded					= 11;
	const byte TNet_PlayerAdded					= 12;

	public Transform[] side1SpawnPoints;
	public Transform[] side2SpawnPoints;

	/// <summary>
	/// Sizes the spawn-slot arrays and archer lists, while roster caps and the label loops below
	/// use a literal 5.
	/// </summary>
	public const int MaxPlayersPerTeam = 10;
	const float TimeBetweenTeamChanges = 30.0f;

	public float[] powerupFrequencyStart = new float[]{20.0f,40.0f};
	public float[] powerupFrequencyEnd = new float[]{5.0f,15.0f};
	float powerUpRampUpTime = 1.0f / 280.0f;

	/// <summary>
	/// One flag per spawn-slot index, set while an archer on that side holds the slot; only the
	/// host assigns slots.
	/// </summary>
	bool[] spawnPointsUsedSide1 = new bool[MaxPlayersPerTeam];
	bool[] spawnPointsUsedSide2 = new bool[MaxPlayersPerTeam];
	System.Collections.Generic.List<Archer> spawnedArchersSide1 = new System.Collections.Generic.List<Archer>(MaxPlayersPerTeam);
	System.Collections.Generic.List<Archer> spawnedArchersSide2 = new System.Collections.Generic.List<Archer>(MaxPlayersPerTeam);

	const float minSideDistance = 25.0f;
	const float maxSideDistance = 50.0f;
	/// <summary>
	/// Distance used to place archers: each one sits half of it in front of its spawn point. The
	/// host picks a value in [25, 50) when the match starts.
	/// </summary>
	float sideDistance = 25.0f;
	static int Side1Kills = 0;
	static int Side2Kills = 0;
	public PowerupSpawnArea powerUpArea;
	public GameObject[] powerups;
	float timeUntilPowerup;

	public Transform pauseCamPosition;
	public Transform redTeamCamera;
	public Transform greenTeamCamera;
	public GameObject redTeamJoinSprite;
	public GameObject greenTeamJoinSprite;
	public GameObject redTeamJoinedSprite;
	public GameObject greenTeamJoinedSprite;
	public UILabel cantChangeTeamsLabel;
	public GameObject hostMatchSettings;
	public GameObject teamList;

	/// <summary>
	/// 0 is red, 1 is green, and 255 means no team yet; checks of the form PlayerTeam &gt; 1 treat
	/// it as unassigned.
	/// </summary>
	public static byte PlayerTeam = 255;
	/// <summary>
	/// Set by StartMatch; once true, Awake keeps the static rosters across a level reload instead
	/// of clearing them.
	/// </summary>
	public static bool HasHadAMatch = false;
	/// <summary>
	/// Host-authoritative rosters; on clients, ClientPlayerAdded keeps these copies in step with
	/// the host.
	/// </summary>
	static System.Collections.Generic.List<Player> GreenPlayers = new System.Collections.Generic.List<Player>();
	static System.Collections.Generic.List<Player> RedPlayers = new System.Collections.Generic.List<Player>();
	/// <summary>
	/// True while a rostered player is alive this round. SetNameLabels and PlayerDied index these
	/// maps directly, so every rostered player needs an entry.
	/// </summary>
	static Dictionary<Player, bool> GreenPlayersLiving = new Dictionary<Player, bool>();
	static Dictionary<Player, bool> RedPlayersLiving = new Dictionary<Player, bool>();
	public UILabel[] redNameLabels = new UILabel[0];
	public UILabel[] greenNameLabels = new UILabel[0];
	public static bool AllowPlayersToJoinMidMatch = true;

	public GameObject panelMatchSettings;
	public GameObject panelGameplay;
	public GameObject panelMatchSettingsHost;
	/// <summary>
	/// Set by EndMatch; prevents the host from sending a second MatchEnded for the same round.
	/// </summary>
	static bool MatchComplete = false;
	public GameObject redWinLabel;
	public GameObject greenWinLabel;
	float timeUntilMatchStarts;

	public UILabel matchJoinInfoLabel;
	float timeChangeTime = -100.0f;
	float allowedTeamChangeTime = -100.0f;

	[System.NonSerialized]
	public TNObject tnObject;

	public UIToggle toggleMidMatch;

	protected override void Awake()
	{
		// Fetched before the sends below, which go through this object.
		tnObject = GetComponent<TNObject>();
		base.Awake();
		// Before the first match, stale rosters from an earlier session are dropped; after a
		// match, they are kept so players can be re-seated.
		if( !HasHadAMatch )
		{
			GreenPlayers.Clear();
			RedPlayers.Clear();
			GreenPlayersLiving.Clear();
			RedPlayersLiving.Clear();
		}
		CameraManager.SetCameraPosition(pauseCamPosition,true);

		matchJoinInfoLabel.gameObject.SetActive(true);
		redWinLabel.SetActive(false);
		greenWinLabel.SetActive(false);
		MatchComplete = false;

		spawnPointsUsedSide1 = new bool[MaxPlayersPerTeam];
		spawnPointsUsedSide2 = new bool[MaxPlayersPerTeam];

		if( TNManager.isHosting )
		{
			timeUntilMatchStarts = 5.0f;
			toggleMidMatch.value = AllowPlayersToJoinMidMatch;
			// Host re-seats players carried over from the last round. Null roster entries are
			// removed together with their archers' spawn slots, and i--/j-- keep each loop on the
			// element that shifted into the removed index. Each remaining player is marked alive
			// and sent PlayerJoinSetup with their side and the countdown, which makes that client
			// request the side again.
			for( int i = 0; i < RedPlayers.Count; ++i )
			{
				if( RedPlayers[i] == null )
				{
					for( int j = 0; j < spawnedArchersSide1.Count; ++j )
					{
						if( spawnedArchersSide1[j].owningPlayer == RedPlayers[i] )
						{
							spawnPointsUsedSide1[spawnedArchersSide1[j].spawnPoint] = false;
							spawnedArchersSide1.RemoveAt( j );
							j--;
						}
					}
					RedPlayersLiving.Remove( RedPlayers[i] );
					RedPlayers.RemoveAt( i );
					i--;
				}
				else
				{
					RedPlayersLiving[RedPlayers[i]] = true;
					tnObject.Send( TNet_PlayerJoinSetup,RedPlayers[i],(byte)0,AllowPlayersToJoinMidMatch,timeUntilMatchStarts );
				}
			}
			for( int i = 0; i < GreenPlayers.Count; ++i )
			{
				if( GreenPlayers[i] == null )
				{
					for( int j = 0; j < spawnedArchersSide2.Count; ++j )
					{
						if( spawnedArchersSide2[j].owningPlayer == GreenPlayers[i] )
						{
							spawnPointsUsedSide2[spawnedArchersSide2[j].spawnPoint] = false;
							spawnedArchersSide2.RemoveAt( j );
							j--;
						}
					}
					GreenPlayersLiving.Remove( GreenPlayers[i] );
					GreenPlayers.RemoveAt( i );
					i--;
				}
				else
				{
					GreenPlayersLiving[GreenPlayers[i]] = true;
					tnObject.Send( TNet_PlayerJoinSetup,GreenPlayers[i],(byte)1,AllowPlayersToJoinMidMatch,timeUntilMatchStarts );
				}
			}
		}
		else
		{
			hostMatchSettings.SetActive(false);
		}
	}
	
	/// <summary>
	/// The pause/unpause receivers registered here are removed again in OnDisable, so the
	/// registrations stay balanced.
	/// </summary>
	void OnEnable()
	{
		tnObject = GetComponent<TNObject>();
		MessageManager.RegisterReceiver("Paused",OnPause);
		MessageManager.RegisterReceiver("Unpaused",OnUnPause);
		SetNameLabels();
	}
	
	protected override void OnDisable()
	{
		MessageManager.UnregisterReceiver("Paused",OnPause);
		MessageManager.UnregisterReceiver("Unpaused",OnUnPause);
		base.OnDisable();
	}
	/// <summary>
	/// The host calls this after a network join so the newcomer receives the state of every archer
	/// already spawned; destroyed entries are skipped.
	/// </summary>
	void PlayerJoined()
	{
		for( int i = 0; i < spawnedArchersSide1.Count; ++i )
		{
			if( spawnedArchersSide1[i] != null )
			{
				spawnedArchersSide1[i].DoSyncArcher();
				spawnedArchersSide1[i].DoSyncMultiplayerSetup();
				spawnedArchersSide1[i].DoSyncCharacterSettings();
			}
		}
		for( int i = 0; i < spawnedArchersSide2.Count; ++i )
		{
			if( spawnedArchersSide2[i] != null )
			{
				spawnedArchersSide2[i].DoSyncArcher();
				spawnedArchersSide2[i].DoSyncMultiplayerSetup();
				spawnedArchersSide2[i].DoSyncCharacterSettings();
			}
		}
	}
	/// <summary>
	/// Only the host runs this. After one frame it requests its own side through the normal join
	/// RFC, which is sent to itself as host; any team other than 1, including unassigned, requests
	/// red.
	/// </summary>
	IEnumerator Start()
	{
		if( !TNManager.isHosting )
			yield break;
		yield return null;
		if( PlayerTeam == 1 )
		{
			JoinGreen();
		}
		else
		{
			JoinRed();
		}
		while( Started == false )
		{
			yield return null;
		}
	}

	/// <summary>
	/// The host calls this from Update with canStartNow true, then relays it to the other players.
	/// A latecomer who is not allowed to join mid-match receives false and only gets their team's
	/// camera. Clients return before the relay, so the message is never echoed back.
	/// </summary>
	[RFC(TNet_StartMatch)]void StartMatch(float distanceForMatch,bool canStartNow)
	{
		Started = true;
		sideDistance = distanceForMatch;
		if( canStartNow )//This happens when the host sends this for all players and the host is joining an ongoing match
		{
			hostMatchSettings.SetActive(false);
			teamList.SetActive(false);
			matchJoinInfoLabel.gameObject.SetActive(false);
			JoinedMatch();
		}
		else
		{
			if( PlayerTeam == 0 )
			{
				CameraManager.SetCameraPosition( redTeamCamera,true );
			}
			else
			{
				CameraManager.SetCameraPosition( greenTeamCamera,true );
			}
		}

		HasHadAMatch = true;
		if( TNManager.isHosting == false )
			return;
		if( TNManager.isHosting )
		{
			tnObject.Send( TNet_StartMatch,TNet.Target.Others,sideDistance,true );
		}
	}
	/// <summary>
	/// The PlayerSpawned guard makes sure a repeated StartMatch creates only one archer and counts
	/// the match stat only once for this client.
	/// </summary>
	void JoinedMatch()
	{
		if( PlayerSpawned == false )
		{
			PlayerSpawned = true;
			GameManager.InMenu = false;
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab,Vector3.zero,Quaternion.identity,true);
			Stats.IncrementStat( "MPMatch_Deathmatch",1 );
		}
		SceneSetup.CurrentSceneSetup.Unpause();
		SceneSetup.CurrentSceneSetup.GameplayStart();
		if( TNManager.isHosting )
		{
			ChatInput.ChatWindow.AddMessageToChat("Match Started","",ChatLabel.Event);
		}

		CameraManager.CameraBase.transform.localPosition = Vector3.zero;
		CameraManager.CameraBase.transform.localRotation = Quaternion.identity;
		panelGameplay.SetActive(true);
	}

	/// <summary>
	/// Every receiver scores a win or a loss against its own PlayerTeam, so an unassigned player
	/// (255) records a loss.
	/// </summary>
	[RFC(TNet_MatchEnded)]void EndMatch(int winningSide)
	{
		MatchComplete = true;
		if( PlayerTeam == winningSide )
		{
			Stats.IncrementStat( "MPWon_Deathmatch",1 );
		}
		else
		{
			Stats.IncrementStat( "MPLost_Deathmatch",1 );
		}
		if( winningSide == 0 )
		{
			redWinLabel.SetActive(true);
			greenWinLabel.SetActive(false);
		}
		else
		{
			redWinLabel.SetActive(false);
			greenWinLabel.SetActive(true);
		}
		if( TNManager.isHosting )
			StartCoroutine( EndMatchCR() );
	}
	/// <summary>
	/// Only the host reloads; Awake then runs again with HasHadAMatch true and re-seats the
	/// carried-over players.
	/// </summary>
	IEnumerator EndMatchCR()
	{
		yield return new WaitForSeconds(5.0f);
		TNManager.LoadLevel("MPDeathmatch");
	}

	/// <summary>
	/// While paused, the team list is shown, plus the match settings for the host.
	/// </summary>
	void OnPause()
	{
		hostMatchSettings.SetActive(TNManager.isHosting);
		teamList.SetActive(true);
	}
	/// <summary>
	/// In the lobby the panels stay visible; they are hidden only once the match has started.
	/// </summary>
	void OnUnPause()
	{
		if( Started )
		{
			hostMatchSettings.SetActive(false);
			teamList.SetActive(false);
		}
	}

	/// <summary>
	/// Any team value other than 0 becomes green (1). The camera moves only before the match
	/// starts, because afterwards the archer owns the view.
	/// </summary>
	void SetTeam(int team)
	{
		if( PlayerTeam > 1 )
			PlayerTeam = (byte)team;
		if( team == 0 )
		{
			PlayerTeam = 0;
		}
		else//green team
		{
			PlayerTeam = 1;
		}
		if( Started == false )
		{
			if(  PlayerTeam == 0 )
			{
				CameraManager.SetCameraPosition( redTeamCamera,true );
			}
			else
			{
				CameraManager.SetCameraPosition( greenTeamCamera,true );
			}
		}
	}

	/// <summary>
	/// Returns 0 (red) for an id with no connected player. A connected player found on neither
	/// roster logs an error and also gets 0.
	/// </summary>
	public override int GetPlayerSide( int playerID )
	{
		if( TNManager.GetPlayer(playerID) == null )
			return 0;
		for( int i = 0; i < RedPlayers.Count; ++i )
		{
			if( RedPlayers[i].id == playerID )
				return 0;
		}
		for( int i = 0; i < GreenPlayers.Count; ++i )
		{
			if( GreenPlayers[i].id == playerID )
				return 1;
		}
		Debug.LogError("GetPlayerSide called for player that hasn't been added to a deathmatch team " + playerID + " : " + TNManager.GetPlayer(playerID).name );
		return 0;
	}

	/// <summary>
	/// Runs every frame. Only the host can start the match; a client's countdown is for display
	/// only, and the real start arrives by RFC.
	/// </summary>
	void Update()
	{
		GameManager.InMenu = Started == false;
		if( TNManager.isHosting )
		{
			// Sends a heartbeat to the server list once TimeBetweenServerUpdates seconds of real
			// time have passed since the last update.
			if( ServerListManager.LastServerUpdateTime + ServerListManager.TimeBetweenServerUpdates < Time.realtimeSinceStartup )
			{
				ServerListManager.UpdateServerOnDatabase();
			}
			if( Started == false )
			{
				// The countdown runs only while both sides have at least one player. For example,
				// with one red, one green and a 5-second timer, the host calls StartMatch with a
				// random distance after about 5 seconds.
				if( RedPlayers.Count > 0 && GreenPlayers.Count > 0 )
					timeUntilMatchStarts -= Time.deltaTime;
				if( timeUntilMatchStarts <= 0.0f )
				{
					timeUntilMatchStarts = 0.0f;
					StartMatch( Random.Range(minSideDistance,maxSideDistance),true );
				}
			}
		}
		else
		{
			if( Started == false )
			{
				if( RedPlayers.Count > 0 && GreenPlayers.Count > 0 )
				{
					timeUntilMatchStarts -= Time.deltaTime;
					if( timeUntilMatchStarts <= 0.0f )
						timeUntilMatchStarts = 0.0f;
				}
			}
		}
		// If either side is empty, the timer resets to 5, so a departure restarts the full
		// countdown. The label shows the truncated seconds, for example 3.7 shows as 3.
		if( Started == false )
		{
			if( GreenPlayers.Count > 0 && RedPlayers.Count > 0 && timeUntilMatchStarts > 0.0f )
			{
				matchJoinInfoLabel.text = "Round will begin in " + (int)timeUntilMatchStarts + " seconds";
			}
			else
			{
				timeUntilMatchStarts = 5.0f;
				matchJoinInfoLabel.text = "Waiting for players...";
			}
		}
	}

	/// <summary>
	/// Sets up the local player's archer on PlayerTeam, then pushes its setup and state to the
	/// network.
	/// </summary>
	public override void SetPlayer()
	{
		CommonPlayerSetup( GameManager.PlayerArcher,PlayerTeam );
		GameManager.PlayerArcher.DoSyncMultiplayerSetup();
		GameManager.PlayerArcher.DoSyncArcher();
		CameraManager.ResetRiftOrientation(0);
	}
	public override void SetOtherPlayer( Archer archer,int side )
	{
		CommonPlayerSetup( archer,side );
		archer.DoSyncMultiplayerSetup();
		archer.DoSyncArcher();
	}
	/// <summary>
	/// An archer whose owner is not yet on a roster is parked in tempArchers until
	/// ClientPlayerAdded files it under that owner's side.
	/// </summary>
	public override void AddArcher( Archer archer )
	{
		if(RedPlayers.Contains(archer.owningPlayer))
		{
			spawnedArchersSide1.Add(archer);
		}
		else if(GreenPlayers.Contains(archer.owningPlayer))
		{
			spawnedArchersSide2.Add(archer);
		}
		else
		{
			Debug.Log("AddArcher called before player assigned team");
			
			tempArchers.Add(archer);
		}
	}

	System.Collections.Generic.List<Archer> tempArchers = new System.Collections.Generic.List<Archer>(MaxPlayersPerTeam);
	/// <summary>
	/// Random.Range with int arguments excludes the maximum, so the index runs from 0 to Count-1;
	/// an empty list makes index 0 throw.
	/// </summary>
	public Archer GetRandomArcherSide1()
	{
		int random = Random.Range( 0,spawnedArchersSide1.Count );
		return spawnedArchersSide1[random];
	}
	public Archer GetRandomArcherSide2()
	{
		int random = Random.Range( 0,spawnedArchersSide2.Count );
		return spawnedArchersSide2[random];
	}

	/// <summary>
	/// On the host, the archer gets the first free slot on its side and the index is stored in
	/// archer.spawnPoint; other machines reuse the index already stored on the archer. If every
	/// slot is taken, the stored index is kept. Green (side 1) takes transforms from
	/// side1SpawnPoints and red takes them from side2SpawnPoints.
	/// </summary>
	void CommonPlayerSetup( Archer archer,int side )
	{
		archer.multiplayerSide = side;
		Transform spawnPoint;

		int spawnPointIndex = archer.spawnPoint;
		if( side == 1 )
		{
			if( TNManager.isHosting )
			{
				for( int i = 0; i < spawnPointsUsedSide2.Length; ++i )
				{
					if( spawnPointsUsedSide2[i] == false )
					{
						spawnPointsUsedSide2[i] = true;
						spawnPointIndex = i;
						break;
					}
				}
			}
			spawnPoint = side1SpawnPoints[spawnPointIndex];
			spawnedArchersSide2.Add(archer);
		}
		else
		{
			if( TNManager.isHosting )
			{
				for( int i = 0; i < spawnPointsUsedSide1.Length; ++i )
				{
					if( spawnPointsUsedSide1[i] == false )
					{
						spawnPointsUsedSide1[i] = true;
						spawnPointIndex = i;
						break;
					}
				}
			}
			spawnPoint = side2SpawnPoints[spawnPointIndex];
			spawnedArchersSide1.Add(archer);
		}

		// Parents the archer to the spawn point, facing its forward and sideDistance/2 along it;
		// for example, a distance of 40 puts the archer 20 units out.
		archer.thisTransform.parent = spawnPoint;
		archer.thisTransform.localRotation = Quaternion.identity;
		archer.thisTransform.localPosition = Vector3.forward*sideDistance*0.5f;
		archer.spawnPoint = spawnPointIndex;
	}

	/// <summary>
	/// Only a request: the host decides in PlayerJoinedSide and answers with AllowPlayerJoinedSide.
	/// </summary>
	public void JoinGreen()
	{
		tnObject.Send( TNet_PlayerJoinedSide,Target.Host,(byte)1,TNManager.playerID );
	}
	public void JoinRed()
	{
		tnObject.Send( TNet_PlayerJoinedSide,Target.Host,(byte)0,TNManager.playerID );
	}

	/// <summary>
	/// Adopts the side and countdown the host sent, then requests that side again. A negative
	/// countdown with mid-match joining off means a round is already running. Any side other than 0
	/// is normalised to green.
	/// </summary>
	[RFC(TNet_PlayerJoinSetup)]void PlayerJoinSetup( byte side,bool canJoinMidMatch,float timeUntilMatchStart )
	{
		PlayerTeam = side;
		AllowPlayersToJoinMidMatch = canJoinMidMatch;
		timeUntilMatchStarts = timeUntilMatchStart;
		if( timeUntilMatchStarts < 0.0f && canJoinMidMatch == false )
		{
			matchJoinInfoLabel.text = "You'll join the match when this round ends";
		}
		if( PlayerTeam == 0 )
			JoinRed();
		else
		{
			PlayerTeam = 1;
			JoinGreen();
		}
	}

	/// <summary>
	/// Host only. Once at least two players are seated, a request for one side is refused if the
	/// other side is empty or the requester is its only member. For example, with red 1 and green 1
	/// (p), p asking for red is refused, so green is never emptied.
	/// </summary>
	[RFC(TNet_PlayerJoinedSide)]void PlayerJoinedSide( byte side,int playerId )
	{
		if( TNManager.isHosting == false )
			return;
		bool playerLeft = false;
		Player p = TNManager.GetPlayer(playerId);
		if( RedPlayers.Count + GreenPlayers.Count > 1 )
		{
			if( side == 0 && GreenPlayers.Count <= 1 )
			{
				if( GreenPlayers.Count == 0 )
					return;
				if( GreenPlayers.Contains(p) )
					return;
			}
			else if( side == 1 && RedPlayers.Count <= 1 )
			{
				if( RedPlayers.Count == 0 )
					return;
				if( RedPlayers.Contains(p) )
					return;
			}
		}
		// A request for the side the player already has is ignored. A switch needs the target side
		// to have fewer than 5 players; it removes the player from the old side and frees that
		// player's archers' spawn slots.
		if( GreenPlayers.Contains(p) )
		{
			if( side == 1 )
				return;
			else
			{
				if(RedPlayers.Count >= 5 )
					return;
			}
			GreenPlayersLiving.Remove(p);
			GreenPlayers.Remove(p);
			for( int i = 0; i < spawnedArchersSide2.Count; ++i )
			{
				if( spawnedArchersSide2[i].owningPlayer == p )
				{
					spawnPointsUsedSide2[spawnedArchersSide2[i].spawnPoint] = false;
					spawnedArchersSide2.RemoveAt(i);
					i--;
				}
			}
			playerLeft = true;
		}
		if( RedPlayers.Contains(p) )
		{
			if( side == 0 )
				return;
			else
			{
				if(GreenPlayers.Count >= 5)
					return;
			}
			RedPlayersLiving.Remove(p);
			RedPlayers.Remove(p);
			for( int i = 0; i < spawnedArchersSide1.Count; ++i )
			{
				if( spawnedArchersSide1[i].owningPlayer == p )
				{
					spawnPointsUsedSide1[spawnedArchersSide1[i].spawnPoint] = false;
					spawnedArchersSide1.RemoveAt(i);
					i--;
				}
			}
			playerLeft = true;
		}
		// Adds the player when the target side has room, sends PlayerAdded to everyone and sends
		// the player's roster index back to the requester.
		if( (side == 0 && RedPlayers.Count < 5) || (side == 1 && GreenPlayers.Count < 5) )
		{
			int playerNumber = 0;
			if( side == 1 )
			{
				GreenPlayers.Add(p);
				GreenPlayersLiving[p] = true;
				playerNumber = GreenPlayers.Count-1;
				ChatInput.ChatWindow.AddMessageToChat(p.name + " joined Blue Team","",ChatLabel.Event);
			}
			else
			{
				RedPlayers.Add(p);
				RedPlayersLiving[p] = true;
				playerNumber = RedPlayers.Count-1;
				ChatInput.ChatWindow.AddMessageToChat(p.name + " joined Red Team","",ChatLabel.Event);
			}
			tnObject.Send(TNet_PlayerAdded, TNet.Target.All, playerId,side);
			tnObject.Send(TNet_AllowPlayerJoinedSide,p,side,playerNumber);
		}
	}

	/// <summary>
	/// On clients, this moves p onto the given side's roster and living map and moves any parked
	/// archers owned by p into that side's list. The Contains checks make a repeated message
	/// harmless. The host has already updated its rosters, so it only refreshes the labels.
	/// </summary>
	[RFC(TNet_PlayerAdded)]void ClientPlayerAdded(int playerId,int side)
	{
		Player p = TNManager.GetPlayer(playerId);
		if( TNManager.isHosting == false )
		{
            if (side == 1)
			{
				for(int i = 0; i < tempArchers.Count;++i)
				{
					if( tempArchers[i].owningPlayer == p)
					{
						if(!spawnedArchersSide2.Contains(tempArchers[i]))
							spawnedArchersSide2.Add(tempArchers[i]);
						tempArchers.RemoveAt(i);
						i--;
					}
				}
				if( RedPlayers.Contains(p) )
					RedPlayers.Remove(p);
				if(!GreenPlayers.Contains(p))
					GreenPlayers.Add(p);
				if( RedPlayersLiving.ContainsKey(p) )
					RedPlayersLiving.Remove(p);
				GreenPlayersLiving[p] = true;
			}
            else
			{
				for(int i = 0; i < tempArchers.Count;++i)
				{
					if( tempArchers[i].owningPlayer == p)
					{
						if(!spawnedArchersSide1.Contains(tempArchers[i]))
							spawnedArchersSide1.Add(tempArchers[i]);
						tempArchers.RemoveAt(i);
						i--;
					}
				}
				if( GreenPlayers.Contains(p) )
					GreenPlayers.Remove(p);
				if(!RedPlayers.Contains(p))
					RedPlayers.Add(p);
				if( GreenPlayersLiving.ContainsKey(p) )
					GreenPlayersLiving.Remove(p);
				RedPlayersLiving[p] = true;
			}
		}
		SetNameLabels();
	}

	/// <summary>
	/// The local team changes only here, after the host has accepted the side.
	/// </summary>
	[RFC(TNet_AllowPlayerJoinedSide)]void AllowPlayerJoinedSide( byte side,int playerNumber )
	{
		if( PlayerTeam > 1 )
			SetTeam(side);
		else
		{
			SetTeam(side);
		}
		SetNameLabels();
	}

	/// <summary>
	/// The host sends the newcomer every current roster entry, then suggests green only when red is
	/// strictly larger (for example red 2, green 1 gives green; a tie gives red). During a match
	/// the newcomer gets countdown 0 and a spawning StartMatch, or -1 and a camera-only StartMatch
	/// when mid-match joins are off.
	/// </summary>
	void OnNetworkPlayerJoin( Player p )
	{
		if( TNManager.isHosting )
		{
			if( p != TNManager.player )
			{
				int team = RedPlayers.Count > GreenPlayers.Count ? 1 : 0;
				for( int i = 0; i < GreenPlayers.Count; ++i )
				{
					tnObject.Send(TNet_PlayerAdded, p, GreenPlayers[i].id,1);
				}
				for( int i = 0; i < RedPlayers.Count; ++i )
				{
					tnObject.Send(TNet_PlayerAdded, p, RedPlayers[i].id,0);
				}
				if( MultiplayerSetup.Started )
				{
					if( AllowPlayersToJoinMidMatch )
					{
						tnObject.Send( TNet_PlayerJoinSetup,p,RedPlayers.Count > GreenPlayers.Count ? (byte)team : (byte)team,AllowPlayersToJoinMidMatch,0.0f);
						tnObject.Send( TNet_StartMatch,p,sideDistance,true );
					}
					else
					{
						tnObject.Send( TNet_PlayerJoinSetup,p,RedPlayers.Count > GreenPlayers.Count ? (byte)team : (byte)team,AllowPlayersToJoinMidMatch,-1.0f);
						tnObject.Send( TNet_StartMatch,p,sideDistance,false );
	
					}
				}
				else
				{
					tnObject.Send( TNet_PlayerJoinSetup,p,RedPlayers.Count > GreenPlayers.Count ? (byte)team : (byte)team,AllowPlayersToJoinMidMatch,this.timeUntilMatchStarts);
				}
			}
			PlayerJoined();
		}
	}

	void OnNetworkPlayerLeave( Player p )
	{
		PlayerLeft(p);
		if( TNManager.isHosting )
			ChatInput.ChatWindow.AddMessageToChat(p.name + " left the game","",ChatLabel.Event);
	}
	/// <summary>
	/// Removes p from whichever roster holds it and frees its archers' spawn slots. On the host, a
	/// lone remaining player ends the match, with the host's own PlayerTeam sent as the winning
	/// side.
	/// </summary>
	void PlayerLeft( Player p )
	{
		if( GreenPlayers.Contains(p) )
		{
			if( GreenPlayersLiving.ContainsKey(p) )
				GreenPlayersLiving.Remove(p);
			GreenPlayers.Remove(p);
			for( int i = 0; i < spawnedArchersSide2.Count; ++i )
			{
				if( spawnedArchersSide2[i].owningPlayer == p )
				{
					spawnPointsUsedSide2[spawnedArchersSide2[i].spawnPoint] = false;
					spawnedArchersSide2.RemoveAt(i);
					i--;
				}
			}
		}
		if( RedPlayers.Contains(p) )
		{
			if( RedPlayersLiving.ContainsKey(p) )
				RedPlayersLiving.Remove(p);
			RedPlayers.Remove(p);
			for( int i = 0; i < spawnedArchersSide1.Count; ++i )
			{
				if( spawnedArchersSide1[i].owningPlayer == p )
				{
					spawnPointsUsedSide1[spawnedArchersSide1[i].spawnPoint] = false;
					spawnedArchersSide1.RemoveAt(i);
					i--;
				}
			}
		}
		SetNameLabels();
		if( TNManager.isHosting )
		if( GreenPlayers.Count + RedPlayers.Count == 1 && !MatchComplete )
		{
			tnObject.Send(TNet_MatchEnded,Target.All,PlayerTeam);
		}
	}

	/// <summary>
	/// The host rebuilds slot usage from scratch using each archer's stored spawnPoint; a negative
	/// index means no slot yet.
	/// </summary>
	void SetNameLabels()
	{
		if( TNManager.isHosting )
		{
			for( int i = 0; i < spawnPointsUsedSide1.Length; ++i )
			{
				spawnPointsUsedSide1[i] = false;
			}
			for( int i = 0; i < spawnPointsUsedSide2.Length; ++i )
			{
				spawnPointsUsedSide2[i] = false;
			}
			for( int i = 0; i < spawnedArchersSide1.Count; ++i )
			{
				if( spawnedArchersSide1[i].spawnPoint < 0 )
					continue;
				spawnPointsUsedSide1[spawnedArchersSide1[i].spawnPoint] = true;
			}
			for( int i = 0; i < spawnedArchersSide2.Count; ++i )
			{
				if( spawnedArchersSide2[i].spawnPoint < 0 )
					continue;
				spawnPointsUsedSide2[spawnedArchersSide2[i].spawnPoint] = true;
			}
		}
		// The join button for a side is hidden when that side holds 5 players or the local player
		// is already on it.
		if( RedPlayers.Count == 5 || PlayerTeam == 0 )
		{
			redTeamJoinSprite.SetActive(false);
			redTeamJoinedSprite.SetActive(true);
		}
		else
		{
			redTeamJoinSprite.SetActive(true);
			redTeamJoinedSprite.SetActive(false);
		}

		if( GreenPlayers.Count == 5 || PlayerTeam == 1 )
		{
			greenTeamJoinSprite.SetActive(false);
			greenTeamJoinedSprite.SetActive(true);
		}
		else
		{
			greenTeamJoinSprite.SetActive(true);
			greenTeamJoinedSprite.SetActive(false);
		}
		// Fills five rows per side, so each label array needs at least five entries. Names of
		// living players are wrapped in a colour tag, and unused rows are blanked.
		for( int i = 0; i < 5; ++i )
		{
			if( i < RedPlayers.Count )
			{
				redNameLabels[i].text = (RedPlayersLiving[RedPlayers[i]] ? "[666666]" : "") + RedPlayers[i].name + (RedPlayersLiving[RedPlayers[i]] ? "[-]": "");
			}
			else
			{
				redNameLabels[i].text = "";
			}
		}
		for( int i = 0; i < 5; ++i )
		{
			if( i < GreenPlayers.Count )
			{
				greenNameLabels[i].text = (GreenPlayersLiving[GreenPlayers[i]] ? "[666666]" : "") + GreenPlayers[i].name + (GreenPlayersLiving[GreenPlayers[i]] ? "[-]" : "");
			}
			else
			{
				greenNameLabels[i].text = "";
			}
		}

		// Once the match has started, an emptied side ends it, with the host's own PlayerTeam sent
		// as the winner.
		if( TNManager.isHosting && Started && !MatchComplete )
		{
			if( RedPlayers.Count == 0 || GreenPlayers.Count == 0 )
			{
				tnObject.Send(TNet_MatchEnded,Target.All,PlayerTeam);
			}
		}
	}
	/// <summary>
	/// The value is read when new players join and when Awake re-seats players.
	/// </summary>
	public void OnChangeToggleMidMatch()
	{
		if( TNManager.isHosting == false )
			return;
		AllowPlayersToJoinMidMatch = toggleMidMatch.value;
	}
	/// <summary>
	/// Marks the player dead, refreshes the labels, then checks whether a side has been wiped out.
	/// </summary>
	public override void PlayerDied( int playerID )
	{
		Player p = TNManager.GetPlayer(playerID);
		if( p == null )
			return;
		if( RedPlayersLiving.ContainsKey( p ) )
		{
			RedPlayersLiving[p] = false;
		}
		else if( GreenPlayersLiving.ContainsKey( p ) )
		{
			GreenPlayersLiving[p] = false;
		}
		SetNameLabels();
		// The flag becomes true only once the loop runs, so an empty red roster does not count as
		// wiped. Red is checked first, so if both sides are wiped, green (1) is sent as the
		// winner.
		bool allRedDead = false;
		for( int i = 0; i < RedPlayers.Count; ++i )
		{
			allRedDead = true;
			if( RedPlayersLiving[RedPlayers[i]] )
			{
				allRedDead = false;
				break;
			}
		}
		if( allRedDead )
		{
			tnObject.Send( TNet_MatchEnded,Target.All,1 );
		}
		else
		{
			bool allGreenDead = false;
			for( int i = 0; i < GreenPlayers.Count; ++i )
			{
				allGreenDead = true;
				if( GreenPlayersLiving[GreenPlayers[i]] )
				{
					allGreenDead = false;
					break;
				}
			}
			if( allGreenDead )
			{
				tnObject.Send( TNet_MatchEnded,Target.All,0 );
			}
		}
	}
}
