using UnityEngine;
using System.Collections.Generic;

// Hands out instances of prefabs, reusing an instance that has been deactivated before making
// a new one.
public class PoolManager : MonoBehaviour {

	public static PoolManager Instance;

	private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	void Awake() {
		Instance = this;
	}

	public GameObject GetObject(GameObject prefab) {
		List<GameObject> pool;
		if(!pools.TryGetValue(prefab, out pool)) {
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}

		pool.RemoveAll(pooled => pooled == null);
		for(int i = 0; i < pool.Count; i++) {
			if(!pool[i].activeSelf) {
				pool[i].SetActive(true);
				return pool[i];
			}
		}

		GameObject created = (GameObject)Instantiate(prefab);
		created.SetActive(true);
		pool.Add(created);
		return created;
	}
}
