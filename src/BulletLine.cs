/*
 * Draws a shot trail between two points, then fades it out and destroys it. OnEnable gives the
 * object its own copy of the material, so fading the alpha does not change other renderers, and it
 * hides the trail until Setup places it.
 */
using UnityEngine;
using System.Collections;

public class BulletLine : MonoBehaviour {
	
	Material bulletLineMaterial;

	void OnEnable () {
		bulletLineMaterial = new Material(renderer.sharedMaterial);
        renderer.sharedMaterial = bulletLineMaterial;
        renderer.enabled = false;
	}
	
	void OnDisable () {
		Destroy(bulletLineMaterial);
	}
	
	public void Setup(Vector3 startPos, Vector3 endPos){
		// The y scale is half the length between the points.
		float distance = Vector3.Distance(startPos,endPos) * 0.5f;
		transform.position = Vector3.Lerp(startPos,endPos,0.5f);
		transform.LookAt(endPos);
		// Turns the local y axis onto the line toward endPos.
		transform.Rotate(90,0,0);
		
		transform.localScale = new Vector3(0.05f,distance,0.05f);
        
        renderer.enabled = true;
		
		StartCoroutine(DestroyAfterTime());
	}
	
	IEnumerator DestroyAfterTime(){
        yield return new WaitForSeconds(1f);
		float remaining = 1f;
		Color bColor = bulletLineMaterial.color;
		float originalAlpha = bColor.a;
		while(remaining > 0f){
			remaining -= Time.deltaTime;
			// Fades linearly over one second: with 0.5 s left, alpha is half the original.
			bColor.a = remaining * originalAlpha;
			bulletLineMaterial.color = bColor;
			yield return null;
		}	
		Destroy(gameObject);
	}
}
