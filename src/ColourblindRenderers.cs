/*
 * Gives a renderer and a particle system the blue material when ZoccerScene.Colourblind is set and
 * the green one otherwise. While enabled, it re-applies the material whenever a
 * "ColourblindChange" message arrives.
 */
using UnityEngine;
using System.Collections;

public class ColourblindRenderers : MonoBehaviour {
	
	public Renderer thisRenderer;
	public ParticleSystem thisParticleSystem;
	public Material greenMaterial;
	public Material blueMaterial;

	void OnEnable () {
		// Falls back to this object's own renderer and particle system when none is assigned.
		if(thisRenderer == null){
			thisRenderer = renderer;
		}
		if(thisParticleSystem == null){
			thisParticleSystem = particleSystem;
		}
        MessageManager.RegisterReceiver("ColourblindChange",new MessageManager.ReceiveMessage(SetMaterial));
	}
	
	void OnDisable () {
        MessageManager.UnregisterReceiver("ColourblindChange",new MessageManager.ReceiveMessage(SetMaterial));
	}
    
    /// <summary>
    /// Applies the material at start and again 0.3 s later.
    /// </summary>
    IEnumerator Start(){
        SetMaterial();
        yield return new WaitForSeconds(0.3f);
        SetMaterial();
    }

	public void SetMaterial(){
		if(ZoccerScene.Colourblind){
			// Each target is updated only if it exists, so an object with only one of them still
			// works.
			if(thisRenderer){
				thisRenderer.sharedMaterial = blueMaterial;
			}
			if(thisParticleSystem){
                thisParticleSystem.renderer.sharedMaterial = blueMaterial;
			}
		}else{
			if(thisRenderer){
				thisRenderer.sharedMaterial = greenMaterial;
			}
			if(thisParticleSystem){
                thisParticleSystem.renderer.sharedMaterial = greenMaterial;
			}
		}
	}
}
