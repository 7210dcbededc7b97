/*
 * Bobs the object up and down around its starting local height by running a 0–1 time ping-pong
 * through an animation curve.
 */
using UnityEngine;

public class ObserveCameraMovement : MonoBehaviour
{
		public float speed;
		public float moveAmount = 1;
		public AnimationCurve curve;

		// Components
		private Transform thisTransform;

		// Internal
		private Vector3 position;
		private float yPosition;
	
		void OnEnable ()
		{
				thisTransform = transform;
				// Only y is rewritten in Update, so the x and z captured here stay fixed.
				position = thisTransform.localPosition;
				yPosition = position.y;
		}

		void Update ()
		{
				// Curve output 0–1 maps to -moveAmount..+moveAmount. For example, an output of
				// 0.75 with moveAmount 1 gives +0.5. Each sweep takes 1/speed seconds.
				position.y = yPosition + (curve.Evaluate(Mathf.PingPong(Time.time * speed, 1f)) - 0.5f) * 2 * moveAmount;
				thisTransform.localPosition = position;
		}
}
