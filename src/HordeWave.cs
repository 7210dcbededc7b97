/*
 * HordeWaveEvent pairs a spawn time with a SpawnPoint and compares by time alone, earlier first,
 * so List.Sort orders waveEvents by time; HordeWave only holds that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HordeWaveEvent : System.IComparable<HordeWaveEvent> {
	public float time;
	public SpawnPoint spawnPoint;
	
	public HordeWaveEvent(float time, SpawnPoint spawnPoint)
	{
		this.time = time;
		this.spawnPoint = spawnPoint;
	}

	public int CompareTo(HordeWaveEvent other) {
		if(time < other.time)
			return -1;

		if(time > other.time)
			return 1;

		return 0;
	}
}

public class HordeWave : MonoBehaviour {
	public List<HordeWaveEvent> waveEvents = new List<HordeWaveEvent>();
}
