/*
 * Spawns networked zombies on the host only. It places 25 at once across the field, then one every
 * spawnFrequency seconds at a random spawn area while the scene has started, up to 50 alive. The
 * live count rises with each spawn and falls on each "ZombieDied" message, which only the host
 * registers for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoccerSpawn : MonoBehaviour {
	public GameObject[] spawnObjects;
	public SpawnArea[] spawnAreas;
	public SpawnArea fieldArea;
	/// <summary>
	/// Stays true until the first timed spawn clears it; InitialSpawn sets it again.
	/// </summary>
	public static bool InitialZombieSpawn = true;
	
	private int maxZombies = 50;
	private int numStartZombies = 25;
	private int numZombies;
	public float spawnFrequency = 3f;
	private static SoccerSpawn SoccerSpawnInstance;
	
	void OnEnable()
	{
		SoccerSpawnInstance = this;
		if (TNet.TNManager.isHosting)
		{
			MessageManager.RegisterReceiver("ZombieDied", ZombieDied);
		}
	}
	

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("ZombieDied", ZombieDied);
	}
	

	void Start()
	{
		if (TNet.TNManager.isHosting)
		{
			InitialSpawn();
			StartCoroutine(SpawnUpdate());
		}
	}
	

	IEnumerator SpawnUpdate()
	{
		while (enabled)
		{
			// This is rechecked on every loop, so spawning pauses whenever Started is false.
			// Disabling the component while waiting ends the coroutine.
			while (!ZoccerScene.Instance.Started)
			{
				if (!enabled)
				{
					yield break;
				}
				yield return null;
			}
			yield return new WaitForSeconds(spawnFrequency);
			InitialZombieSpawn = false;
			// Starting at 25 with no deaths, the count reaches 50 after 25 timed spawns, which
			// takes about 75 s at the default 3 s.
			if (numZombies < maxZombies)
			{
				Vector3 spawnPoint = spawnAreas[Random.Range(0, spawnAreas.Length)].GetRandomPoint(true);
				TNet.TNManager.Create(spawnObjects[Random.Range(0, spawnObjects.Length)], spawnPoint, Quaternion.identity, true);
				numZombies++;
			}
		}
	}
	

	void InitialSpawn()
	{
		InitialZombieSpawn = true;
		for (int i = 0; i < numStartZombies; i++)
		{
			Vector3 position = fieldArea.GetRandomPoint(true);
			TNet.TNManager.Create(spawnObjects[Random.Range(0, spawnObjects.Length)], position, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), true);
			numZombies++;
		}
	}
	

	void ZombieDied()
	{
		numZombies--;
	}
	

	/// <summary>
	/// Uses the most recently enabled instance, so one must have been enabled before this is
	/// called.
	/// </summary>
	public static Vector3 GetRandomDestination()
	{
		return SoccerSpawnInstance.fieldArea.GetRandomPoint(true);
	}
}
