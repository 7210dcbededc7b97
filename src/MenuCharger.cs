/*
 * Recycles a menu background object. When enabled it gets a random x within xRange of -30.
 * Whenever its z falls below -140 it goes back to a random x and a z between 9 and 49.
 */
using UnityEngine;

public class MenuCharger : MonoBehaviour
{
	Transform thisTransform;
	public float xRange = 15;
	public float zRange = 20;
	Vector3 spawnPos = new Vector3(-30, 0, 29);
	float zLimit = -140;

	void OnEnable()
	{
		thisTransform = transform;
		thisTransform.position = new Vector3(spawnPos.x + Random.Range(-xRange, xRange), spawnPos.y, thisTransform.position.z);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(thisTransform.position.z < zLimit)
		{
			thisTransform.position = new Vector3(spawnPos.x + Random.Range(-xRange, xRange), spawnPos.y, spawnPos.z + Random.Range(-zRange, zRange));
		}
	}
}
