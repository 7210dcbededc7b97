/*
 * Colours a player's apple and bat by team. It sets the apple material, the bat's second material
 * slot and the matching chunk object on the apple collider, re-running on each "ColourblindChange"
 * message, 0.3 s after Start and from ZoccerPlayer.SetTeam.
 */
using UnityEngine;
using System.Collections;

public class ZoccerApple : MonoBehaviour {
	
	public ZoccerPlayer zoccerPlayer;
	
	public Renderer renderer;
	public Renderer batRenderer;
	
	public Material[] materials;
	public Material[] batMaterials;
	
	public AppleChildCollider appleChildCollider;
	public GameObject[] matchingAppleChunks;
	
	void OnEnable()
	{
		MessageManager.RegisterReceiver("ColourblindChange", SetMaterial);
	}
	

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("ColourblindChange", SetMaterial);
	}
	

	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.3f);
		SetMaterial();
	}
	

	public void SetMaterial()
	{
		int materialIndex = zoccerPlayer.team;
		// Colourblind mode remaps team 1 to index 2, so all three arrays need three entries.
		if (ZoccerScene.Colourblind && materialIndex == 1)
		{
			materialIndex = 2;
		}
		renderer.sharedMaterial = materials[materialIndex];
		Material[] sharedMaterials = batRenderer.sharedMaterials;
		sharedMaterials[1] = batMaterials[materialIndex];
		batRenderer.sharedMaterials = sharedMaterials;
		appleChildCollider.appleChunks = matchingAppleChunks[materialIndex];
	}
}
