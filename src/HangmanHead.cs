/*
 * Stops physics contacts between this collider and each ignore collider, and sets
 * HangmanScene.headHit when hit by an object whose name starts with "Arrow".
 */
using UnityEngine;

public class HangmanHead : MonoBehaviour {
	public Collider[] ignore;
	
	void OnEnable()
	{
		for(int i=0; i<ignore.Length; i++)
		{
			Physics.IgnoreCollision( collider, ignore[i], true );
		}
	}
	
	void OnCollisionEnter( Collision collisionInfo )
	{
		if(collisionInfo.gameObject.name.StartsWith("Arrow"))
		{
			HangmanScene hangmanScene = (HangmanScene)FindObjectOfType(typeof(HangmanScene));
			hangmanScene.headHit = true;
		}
	}
}
