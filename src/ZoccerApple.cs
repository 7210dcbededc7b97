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
		MessageManager.UnregisterReceiver("ColourblindChange", new MessageManager.ReceiveMessage(SetMaterial));
	}
	

	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.3f);
		SetMaterial();
	}
	

	public void SetMaterial()
	{
		int num = zoccerPlayer.team;
		if (ZoccerScene.Colourblind && num == 1)
		{
			num = 2;
		}
		renderer.sharedMaterial = materials[num];
		Material[] sharedMaterials = batRenderer.sharedMaterials;
		sharedMaterials[1] = batMaterials[num];
		batRenderer.sharedMaterials = sharedMaterials;
		appleChildCollider.appleChunks = matchingAppleChunks[num];
	}
}
