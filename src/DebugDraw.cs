using UnityEngine;

public static class DebugDraw {

	// Draws a circle of Gizmos lines in the plane of the up and right axes
	public static void GizmosCircle(Vector3 centre, float radius, Vector3 up, Vector3 right, int segments, Color colour) {
		Gizmos.color = colour;
		Vector3 previous = centre + right * radius;
		for(int i = 1; i <= segments; i++) {
			float angle = i * Mathf.PI * 2f / segments;
			Vector3 next = centre + (right * Mathf.Cos(angle) + up * Mathf.Sin(angle)) * radius;
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}
}
