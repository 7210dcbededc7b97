/*
 * Turns the required InteractiveCloth off on the "Paused" message and back on at "Unpaused", so
 * the cloth simulation stops while the game is paused.
 */
using UnityEngine;

[RequireComponent(typeof(InteractiveCloth))]
public class ClothTimescale : MonoBehaviour
{
	InteractiveCloth cloth;
	
	// Use this for initialization
	void OnEnable()
	{
		cloth = GetComponent<InteractiveCloth>();
		MessageManager.RegisterReceiver("Paused", Pause);
		MessageManager.RegisterReceiver("Unpaused", UnPause);
	}
	
	void OnDisable()
	{
		MessageManager.UnregisterReceiver("Paused", Pause);
		MessageManager.UnregisterReceiver("Unpaused", UnPause);
	}
	
	void Pause()
	{
		cloth.enabled = false;
	}

	void UnPause()
	{
		cloth.enabled = true;
	}
}
