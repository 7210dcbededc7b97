using UnityEngine;

public class MaterialColourGradient : MonoBehaviour {
	public Renderer thisRenderer;
	public Gradient gradient;
	private Material material;
	
	void OnEnable()
	{
		if(thisRenderer == null)
		{
			thisRenderer = renderer;
		}
		
		material = new Material( thisRenderer.sharedMaterial );
		float lerp = Random.value;
		material.color = gradient.Evaluate( lerp*lerp );
		thisRenderer.sharedMaterial = material;
	}
	
	void OnDisable()
	{
		Destroy( material );
	}
}
