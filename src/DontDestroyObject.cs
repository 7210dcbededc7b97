using UnityEngine;

public class DontDestroyObject : MonoBehaviour {
	
	// Use this for initialization
	protected void Awake () {
		DontDestroyOnLoad(gameObject);
	}
		
}
