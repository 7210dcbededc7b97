using UnityEngine;
using System;

public class ArrowHitAdjuster : MonoBehaviour
{
	[NonSerialized] public Matrix4x4 previousMatrix;	// Cache holder of moving objects' previous matrix for arrow stickage
	private Transform thisTransform;					// Cached transform

	// Get transform
	private void OnEnable()
	{
		thisTransform = transform;
	}

	// When object is animating we cache the previous transform matrix into a holder which we can use in Arrow.OnCollisionEnter
	private void LateUpdate()
	{
		previousMatrix = thisTransform.worldToLocalMatrix;
	}
}
