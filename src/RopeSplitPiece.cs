/*
 * When an object whose name starts with arrowNamePrefix hits this piece, the rope splits at this
 * collider. Any spring joint here is removed, and the hangman scene is notified.
 */
using UnityEngine;

public class RopeSplitPiece : MonoBehaviour {
	
	public RopeMesh ropeMesh;
	public HangmanScene hangmanScene;
	public string arrowNamePrefix = "Arrow";
	
	void OnCollisionEnter(Collision collisionInfo) {
		if (collisionInfo.gameObject.name.StartsWith(arrowNamePrefix)) {
			ropeMesh.SpitRope(collider);
			SpringJoint sj = GetComponent<SpringJoint>();
			if (sj) {
				Destroy(sj);
			}
			hangmanScene.RopeHit();
		}
	}
}
