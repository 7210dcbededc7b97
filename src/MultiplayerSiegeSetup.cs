/*
 * Runs a two-sided siege match. The local player picks side 1 or 2 in OnGUI, then Update creates
 * the player's archer over the network, and SetPlayer parents it to a random spawn point of that
 * side. On the host only, Update also times warrior spawns for each side along two alternating
 * waypoint paths and drops random powerups. Spawn and powerup intervals shrink as the weaker
 * side's health falls, through Mathf.Lerp on the lower of the two static health values that
 * DamageSide reduces.
 */
using UnityEngine;

public class MultiplayerSiegeSetup : MultiplayerSetup
{
	public Transform[] side1SpawnPoints;
	public Transform[] side2SpawnPoints;

	public GameObject[] side1Warriors;
	public GameObject[] side2Warriors;

	public bool lastWarriorWasSide1;
	public bool warriorCreated = true;

	public WaypointPath[] side1Path;
	public WaypointPath[] side2Path;

	[System.NonSerialized]
	public int path1Index;

	[System.NonSerialized]
	public int path2Index;

	public PowerupSpawnArea powerUpArea;
	public GameObject[] powerups;
	public float[] powerupFrequencyStart = new float[]
	{
		20f,
		40f,
	};

	public float[] powerupFrequencyEnd = new float[]
	{
		5f,
		15f,
	};

	private static float Side1Health = 1f;
	private static float Side2Health = 1f;

	private float timeBetweenSide1Spawn = 10f;
	private float timeBetweenSide1SpawnEnd = 2f;
	private float timeUntilSide1Spawn = 2f;

	private float timeBetweenSide2Spawn = 10f;
	private float timeBetweenSide2SpawnEnd = 2f;
	private float timeUntilSide2Spawn = 2f;

	private float timeUntilPowerup;

	public delegate void Side1HealthChanged(float health);
	public delegate void Side2HealthChanged(float health);

	public Side1HealthChanged side1HealthChangedCallback;
	public Side2HealthChanged side2HealthChangedCallback;

	void Start ()
	{
		Side1Health = 1f;
		Side2Health = 1f;

		GameManager.InMenu = true;
		// Update alternates between path indexes 0 and 1, so each side's path array needs at least
		// two entries.
		float testLength = side1Path[0].Length;
		testLength = side1Path[1].Length;
		testLength = side2Path[0].Length;
		testLength = side2Path[1].Length;

		timeUntilPowerup = Random.Range(powerupFrequencyStart[0], powerupFrequencyStart[1]);
	}
	
	void Update ()
	{
		// PlayerSpawned latches, so only one archer is created once a side is chosen.
		if (PlayerSpawned == false && PlayerSide != 0)
		{
			PlayerSpawned = true;
			GameManager.InMenu = false;
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, Vector3.zero, Quaternion.identity);
		}

		if (TNManager.isHosting)
		{
			timeUntilSide1Spawn -= Time.deltaTime;
			// warriorCreated gates both sides: after any warrior spawn, neither side spawns again
			// until it is set back to true.
			if (warriorCreated == true && timeUntilSide1Spawn <= 0f)
			{
				// The next interval is a lerp from 2s to 10s by the weaker side's health, plus the
				// overshoot so timing does not drift. For example, a minimum health of 0.5 gives
				// 6s, and a timer at -0.1 becomes 5.9.
				timeUntilSide1Spawn = Mathf.Lerp(timeBetweenSide1SpawnEnd, timeBetweenSide1Spawn, Mathf.Min(Side1Health, Side2Health)) + timeUntilSide1Spawn;
				lastWarriorWasSide1 = true;
				warriorCreated = false;
				path1Index += 1;
				// The index is incremented before use, so the first spawn takes path 1, then path
				// 0.
				path1Index = path1Index % 2;
				TNManager.Create(side1Warriors[0], side1Path[path1Index].GetPositionFast(0f), side1Path[path1Index].GetRotationAtPoint(0f));
			}

			timeUntilSide2Spawn -= Time.deltaTime;
			if (warriorCreated == true && timeUntilSide2Spawn  <= 0f)
			{
				timeUntilSide2Spawn = Mathf.Lerp(timeBetweenSide2SpawnEnd, timeBetweenSide2Spawn, Mathf.Min(Side1Health, Side2Health)) + timeUntilSide2Spawn;
				lastWarriorWasSide1 = false;
				warriorCreated = false;
				path2Index += 1;
				path2Index = path2Index % 2;

				// Side 2 warriors start at the end of their path (t = 1), and side 1 warriors
				// start at t = 0.
				TNManager.Create(side2Warriors[0], side2Path[path2Index].GetPositionFast(1f), side2Path[path2Index].GetRotationAtPoint(1f));
			}

			timeUntilPowerup -= Time.deltaTime;
			if (timeUntilPowerup <= 0f)
			{
				// At full health the interval is random between 20s and 40s, and at minimum health
				// 0 it is between 5s and 15s, with both bounds scaling linearly.
				timeUntilPowerup = Random.Range(Mathf.Lerp(powerupFrequencyEnd[0], powerupFrequencyStart[0], Mathf.Min(Side1Health, Side2Health))
					, Mathf.Lerp(powerupFrequencyEnd[1], powerupFrequencyStart[1], Mathf.Min(Side1Health, Side2Health))) + timeUntilPowerup;
				TNManager.Create(powerups[Random.Range(0,powerups.Length)], powerUpArea.GetPowerupPoint(), Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0));
			}
		}
	}

	void OnGUI()
	{
		if (PlayerSide == 0)
		{
			GUILayout.Label("Pick a side");
			if (GUILayout.Button("Side 1") || Input.GetKeyUp(KeyCode.Alpha1))
			{
				PlayerSide = 1;
			}
			else if (GUILayout.Button("Side 2") || Input.GetKeyUp(KeyCode.Alpha2))
			{
				PlayerSide = 2;
			}
		}
	}

	public override void SetPlayer()
	{
		int spawn = Random.Range(0, (PlayerSide == 1 ? side1SpawnPoints : side2SpawnPoints).Length);
		Transform playerSpawn;
		if (PlayerSide == 1)
		{
			playerSpawn = side1SpawnPoints[spawn];
		}
		else
		{
			playerSpawn = side2SpawnPoints[spawn];
		}

		GameManager.PlayerArcherObject.transform.parent = playerSpawn;
		GameManager.PlayerArcherObject.transform.localRotation = Quaternion.identity;
		GameManager.PlayerArcherObject.transform.localPosition = Vector3.zero;
		GameManager.PlayerArcher.canDodge = true;
		GameManager.PlayerArcher.multiplayerSide = PlayerSide;
		GameManager.PlayerArcher.spawnPoint = spawn;
		CameraManager.ResetRiftOrientation();
	}

	public override void SetOtherPlayer(Archer archer, int side)
	{
		// Other players always go to the first spawn point of their side, and any side other than
		// 1 uses side 2's.
		int spawn = 0;

		Transform playerSpawn;
		if (side == 1)
		{
			playerSpawn = side1SpawnPoints[spawn];
		}
		else
		{
			playerSpawn = side2SpawnPoints[spawn];
		}

		archer.thisTransform.parent = playerSpawn;
		archer.thisTransform.localRotation = Quaternion.identity;
		archer.thisTransform.localPosition = Vector3.zero;
	}

	public static void DamageSide(bool side1)
	{
		if (side1)
		{
			// Health is not clamped, so it reaches about 0 after 50 hits and can go below it.
			// Mathf.Lerp clamps its t, so intervals then stay at their minimums.
			Side1Health -= 0.02f;
			((MultiplayerSiegeSetup)CurrentMultiplayerSetup).side1HealthChangedCallback(Side1Health);
		}
		else
		{
			Side2Health -= 0.02f;
			((MultiplayerSiegeSetup)CurrentMultiplayerSetup).side2HealthChangedCallback(Side2Health);
		}
	}
}
