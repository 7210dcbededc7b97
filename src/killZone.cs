/*
 * Declares an empty KillZone component with no members.
 */
using UnityEngine;

public class KillZone : MonoBehaviour {
}
