/*
 * Removes its game object through TNManager once secondsUntilDestroy seconds have passed after
 * Start.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
    public float secondsUntilDestroy = 30;
	// Use this for initialization
	void Start () {

        Invoke("DestroyNow", secondsUntilDestroy);
	}

    public void DestroyNow()
    {
        TNet.TNManager.Destroy(gameObject);
    }
}
