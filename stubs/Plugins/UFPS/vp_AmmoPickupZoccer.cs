// Stand-in for the game's UFPS ammo pickup for zombie soccer: ForceRespawn brings the pickup back at a new place.
using UnityEngine;

public class vp_AmmoPickupZoccer : MonoBehaviour
{
	public void ForceRespawn(Vector3 position)
	{
		transform.position = position;
		gameObject.SetActive(true);
	}
}
