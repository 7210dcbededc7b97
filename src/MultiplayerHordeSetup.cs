/*
 * Co-op horde (level "MPHorde"): every player is on one side, archers stand at the Player spawn
 * points, and the host sends the waves. Each HordeWave spawns its events' enemies at their spawn
 * points (enemy prefab by SpawnPointType) at the event times, and is cleared when no living enemy
 * is left. Enemies that reach the archers take from the shared team health; the match is lost when
 * it runs out and won when the last wave is cleared. The host credits each arrow kill to
 * LastPlayerToKillHordeEnemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerHordeSetup : MultiplayerSetup
{
	const byte TNet_StartMatch		= 1;
	const byte TNet_StartWave		= 2;
	const byte TNet_WaveCleared		= 3;
	const byte TNet_TeamHealth		= 4;
	const byte TNet_KillCredited	= 5;
	const byte TNet_MatchEnded		= 6;

	public SpawnPoint[] playerSpawnPoints;
	public HordeWave[] waves;
	/// <summary>
	/// One enemy prefab per SpawnPoint.SpawnPointType, in enum order (the Player slot is unused).
	/// </summary>
	public GameObject[] enemyPrefabs;
	public float maxTeamHealth = 10.0f;
	public float timeBetweenWaves = 5.0f;
	public Transform pauseCamPosition;
	public UILabel waveLabel;
	public UISlider teamHealthBar;

	[System.NonSerialized]
	public float TeamHealth;
	[System.NonSerialized]
	public int CurrentWave = -1;

	/// <summary>
	/// Set by HordeEnemy when a player's arrow kills it, just before it dies; the host credits the
	/// kill on "HordeEnemyDied" and clears it.
	/// </summary>
	public static TNet.Player LastPlayerToKillHordeEnemy;
	/// <summary>
	/// Horde kills per player id in this match.
	/// </summary>
	public static Dictionary<int, int> Kills = new Dictionary<int, int>();

	TNObject tnObject;
	bool matchComplete = false;
	List<Archer> archers = new List<Archer>();

	protected override void Awake()
	{
		tnObject = GetComponent<TNObject>();
		base.Awake();
		LastPlayerToKillHordeEnemy = null;
		Kills.Clear();
		TeamHealth = maxTeamHealth;
		CameraManager.SetCameraPosition(pauseCamPosition, true);
	}

	void OnEnable()
	{
		MessageManager.RegisterReceiver("HordeEnemyDied", HordeEnemyDied);
	}

	protected override void OnDisable()
	{
		MessageManager.UnregisterReceiver("HordeEnemyDied", HordeEnemyDied);
		base.OnDisable();
	}

	/// <summary>
	/// The host starts the match at once (co-op needs no teams) and then runs the waves.
	/// </summary>
	IEnumerator Start()
	{
		if (!TNManager.isHosting)
			yield break;
		yield return null;
		tnObject.Send(TNet_StartMatch, TNet.Target.AllSaved);

		for (int wave = 0; wave < waves.Length && !matchComplete; wave++)
		{
			yield return new WaitForSeconds(timeBetweenWaves);
			tnObject.Send(TNet_StartWave, TNet.Target.AllSaved, wave);

			List<HordeWaveEvent> events = new List<HordeWaveEvent>(waves[wave].waveEvents);
			events.Sort();
			float waveStart = Time.time;
			for (int i = 0; i < events.Count && !matchComplete; i++)
			{
				while (Time.time - waveStart < events[i].time)
					yield return null;
				SpawnPoint point = events[i].spawnPoint;
				TNManager.Create(enemyPrefabs[(int)point.type], point.transform.position, point.transform.rotation);
			}
			while (!matchComplete && EnemiesAlive())
				yield return null;
			if (!matchComplete)
				tnObject.Send(TNet_WaveCleared, TNet.Target.All, wave + 1);
		}
		if (!matchComplete)
			tnObject.Send(TNet_MatchEnded, TNet.Target.All, true);
	}

	bool EnemiesAlive()
	{
		HordeEnemy[] enemies = (HordeEnemy[])FindObjectsOfType(typeof(HordeEnemy));
		for (int i = 0; i < enemies.Length; i++)
		{
			if (enemies[i].enabled)
				return true;
		}
		return false;
	}

	void Update()
	{
		GameManager.InMenu = Started == false;
		if (TNManager.isHosting && ServerListManager.LastServerUpdateTime + ServerListManager.TimeBetweenServerUpdates < Time.realtimeSinceStartup)
		{
			ServerListManager.UpdateServerOnDatabase();
		}
	}

	[TNet.RFC(TNet_StartMatch)]
	public override void StartMatch()
	{
		base.StartMatch();
		if (PlayerSpawned == false)
		{
			PlayerSpawned = true;
			GameManager.InMenu = false;
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, Vector3.zero, Quaternion.identity, true);
			Stats.IncrementStat("MPMatch_Horde", 1);
		}
		SceneSetup.CurrentSceneSetup.Unpause();
		SceneSetup.CurrentSceneSetup.GameplayStart();
	}

	[TNet.RFC(TNet_StartWave)]
	void StartWave(int wave)
	{
		CurrentWave = wave;
		waveLabel.text = "Wave " + (wave + 1);
	}

	[TNet.RFC(TNet_WaveCleared)]
	void WaveCleared(int wavesCleared)
	{
		waveLabel.text = "Wave " + wavesCleared + " cleared";
		if (wavesCleared >= 10)
		{
			Achievements.SetAchievement(Achievements.ACH_HordeWave10);
		}
	}

	/// <summary>
	/// The host takes each enemy's damage from the shared health; at zero the match is lost.
	/// </summary>
	public override void DealTeamDamage(float damage)
	{
		if (!TNManager.isHosting || TeamHealth <= 0.0f)
			return;
		TeamHealth = Mathf.Max(TeamHealth - damage, 0.0f);
		tnObject.Send(TNet_TeamHealth, TNet.Target.AllSaved, TeamHealth);
		if (TeamHealth <= 0.0f)
		{
			tnObject.Send(TNet_MatchEnded, TNet.Target.All, false);
		}
	}

	[TNet.RFC(TNet_TeamHealth)]
	void SetTeamHealth(float health)
	{
		TeamHealth = health;
		teamHealthBar.value = health / maxTeamHealth;
	}

	void HordeEnemyDied()
	{
		if (!TNManager.isHosting || LastPlayerToKillHordeEnemy == null)
			return;
		int kills = 0;
		Kills.TryGetValue(LastPlayerToKillHordeEnemy.id, out kills);
		tnObject.Send(TNet_KillCredited, TNet.Target.All, LastPlayerToKillHordeEnemy.id, kills + 1);
		LastPlayerToKillHordeEnemy = null;
	}

	[TNet.RFC(TNet_KillCredited)]
	void KillCredited(int playerID, int kills)
	{
		Kills[playerID] = kills;
	}

	/// <summary>
	/// Win and loss are shown through the level's own "WonLevel"/"LostLevel" presentation; the host
	/// reloads the level for the next match.
	/// </summary>
	[TNet.RFC(TNet_MatchEnded)]
	void EndMatch(bool won)
	{
		matchComplete = true;
		Stats.IncrementStat(won ? "MPWon_Horde" : "MPLost_Horde", 1);
		MessageManager.SendMessage(won ? "WonLevel" : "LostLevel");
		if (TNManager.isHosting)
			StartCoroutine(EndMatchCR());
	}

	IEnumerator EndMatchCR()
	{
		yield return new WaitForSeconds(5.0f);
		TNManager.LoadLevel("MPHorde");
	}

	public override void SetPlayer()
	{
		PlaceArcher(GameManager.PlayerArcher, PlayerSide);
		GameManager.PlayerArcher.DoSyncMultiplayerSetup();
		GameManager.PlayerArcher.DoSyncArcher();
		CameraManager.SetCameraToArcher(GameManager.PlayerArcher, true);
	}

	public override void SetOtherPlayer(Archer archer, int side)
	{
		PlaceArcher(archer, side);
		archer.DoSyncMultiplayerSetup();
		archer.DoSyncArcher();
	}

	/// <summary>
	/// Host only: the target of a new enemy, from the archers still in the game.
	/// </summary>
	public Archer GetRandomArcher()
	{
		RemoveLeftArchers();
		return archers[Random.Range(0, archers.Count)];
	}

	void PlaceArcher(Archer archer, int side)
	{
		RemoveLeftArchers();
		archer.multiplayerSide = side;
		archer.spawnPoint = 0;
		for (int i = 0; i < archers.Count; i++)
		{
			if (archers[i].spawnPoint == archer.spawnPoint)
			{
				archer.spawnPoint++;
				i = -1;
			}
		}
		archer.thisTransform.parent = playerSpawnPoints[archer.spawnPoint % playerSpawnPoints.Length].transform;
		archer.thisTransform.localPosition = Vector3.zero;
		archer.thisTransform.localRotation = Quaternion.identity;
		archers.Add(archer);
	}

	void RemoveLeftArchers()
	{
		for (int i = archers.Count - 1; i >= 0; i--)
		{
			if (archers[i] == null)
				archers.RemoveAt(i);
		}
	}
}
