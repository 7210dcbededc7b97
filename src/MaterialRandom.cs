/*
 * Picks a material for the renderer on enable and, if an AppleChildCollider is set, the chunk
 * object at the same index, so matchingAppleChunks must line up with materials.
 */
using UnityEngine;

public class MaterialRandom : MonoBehaviour {
	public Renderer thisRenderer;
	public Material[] materials;
	public AppleChildCollider appleChildCollider;
	public GameObject[] matchingAppleChunks;
	
	void OnEnable()
	{
		if(thisRenderer == null)
		{
			thisRenderer = renderer;
		}

		int materialIndex = 0;

		if( materials.Length == 2 )
		{
			// Integer range 0 to 4: 0 to 2 give material 0 (3 in 5), and 3 or 4 give material 1 (2
			// in 5).
			materialIndex = Random.Range( 0, 5 );

			if( materialIndex < 3 )
			{
				materialIndex = 0;
			}
			else
			{
				materialIndex = 1;
			}
		}
		else
		{
			materialIndex = Random.Range( 0, materials.Length );
		}
		thisRenderer.sharedMaterial = materials[materialIndex];
		if( appleChildCollider )
		{
			appleChildCollider.appleChunks = matchingAppleChunks[materialIndex];
		}
	}
}
