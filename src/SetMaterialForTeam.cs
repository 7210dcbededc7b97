/*
 * Swaps one material slot of a renderer to match the local team: red for team 0, otherwise green,
 * or blue in colourblind mode. It re-applies on each "ChangedTeam" message and once, 0.3 seconds
 * after Start.
 */
using UnityEngine;
using System.Collections;

public class SetMaterialForTeam : MonoBehaviour {
	public Renderer rendererToAlter;
	public int materialIndex;
	public Material redMaterial;
	public Material greenMaterial;
	public Material blueMaterial;
	
	void OnEnable()
	{
		MessageManager.RegisterReceiver("ChangedTeam", SetMaterial);
	}
	

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("ChangedTeam", new MessageManager.ReceiveMessage(SetMaterial));
	}
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.3f);
		SetMaterial();
	}
	

	void SetMaterial()
	{
		// sharedMaterials returns a copy of the array, so the slot is changed on the copy and the
		// whole array is assigned back. materialIndex must be inside that array.
		Material[] sharedMaterials = rendererToAlter.sharedMaterials;
		if (ZoccerScene.PlayerTeam == 0)
		{
			sharedMaterials[materialIndex] = redMaterial;
		}
		else if (!ZoccerScene.Colourblind)
		{
			sharedMaterials[materialIndex] = greenMaterial;
		}
		else
		{
			sharedMaterials[materialIndex] = blueMaterial;
		}
		rendererToAlter.sharedMaterials = sharedMaterials;
	}
}
