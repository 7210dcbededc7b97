/*
 * Each frame, copies otherRenderer's first shared material onto this renderer when the two differ.
 */
using UnityEngine;

public class MatchMaterial : MonoBehaviour {
	
	public Renderer otherRenderer = null;
	private Renderer thisRenderer = null;
	
	void OnEnable () {
		thisRenderer = renderer;
	}
	
	private void Update() {
		if (thisRenderer.sharedMaterials[0] != otherRenderer.sharedMaterials[0]) {
			thisRenderer.sharedMaterial = otherRenderer.sharedMaterials[0];
		}
	}
}
