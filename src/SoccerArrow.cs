/*
 * Declares a component whose only member is a private player Transform.
 */
using UnityEngine;

public class SoccerArrow : MonoBehaviour {
	private Transform playerTransform;
}
