/*
 * While enabled, every spawnFrequency seconds it instantiates a randomly chosen prefab at a random
 * point, at local height 0, in a randomly chosen SpawnArea.
 */
using UnityEngine;
using System.Collections;

public class RandomSpawn : MonoBehaviour {
	public GameObject[] spawnObjects;
	public SpawnArea[] spawnAreas;
	public float spawnFrequency = 3f;
	
	void Start()
	{
		StartCoroutine(SpawnUpdate());
	}
	

	IEnumerator SpawnUpdate()
	{
		while (enabled)
		{
			
			yield return new WaitForSeconds(spawnFrequency);
			// Both arrays must be non-empty, because the integer Random.Range excludes its upper
			// bound.
			Vector3 spawnPoint = spawnAreas[Random.Range(0, spawnAreas.Length)].GetRandomPoint(true);
			Object.Instantiate(spawnObjects[Random.Range(0, spawnObjects.Length)], spawnPoint, Quaternion.identity);
		}
	}
}
