/*
 * Gives the renderer its own copy of its material, tinted from the gradient; on disable it
 * restores the shared material and destroys the copy.
 */
using UnityEngine;

public class MaterialColourGradient : MonoBehaviour {
	public Renderer thisRenderer;
	public Gradient gradient;
	private Material material;
	private Material originalMaterial;
	
	void OnEnable()
	{
		if(thisRenderer == null)
		{
			thisRenderer = renderer;
		}
		
		originalMaterial = thisRenderer.sharedMaterial;
		material = new Material( originalMaterial );
		float lerp = Random.value;
		// Squaring skews picks toward the gradient's start: a roll of 0.5 samples 0.25.
		material.color = gradient.Evaluate( lerp*lerp );
		thisRenderer.sharedMaterial = material;
	}
	
	void OnDisable()
	{
		thisRenderer.sharedMaterial = originalMaterial;
		Destroy( material );
	}
}
