/*
 * At Start, makes every pair of RoundTarget colliders found ignore each other, setting each pair
 * once per order. Targets created later are not included.
 */
using UnityEngine;

public class RoundTagetsCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
		RoundTarget[] targets = Object.FindObjectsOfType<RoundTarget>();
		for (int i = 0; i < targets.Length; i++) {
			for (int j = 0; j < targets.Length; j++) {
				if (targets[i] != targets[j]) {
					Physics.IgnoreCollision(targets[i].collider, targets[j].collider, true);
				}
			}
		}
	}
}
