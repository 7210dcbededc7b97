using UnityEngine;
using System.Collections;

public class BalloonMovement : MonoBehaviour
{
	public float maxYOffset = 0.12f;		// Max Y movement
	public float maxRotation = 5;			// Max rotation
	public float yMoveSpeed = 0.02f;		// Y move speed
	public float rotationSpeed = 0.5f;		// Rotation speed
	private Vector3 startPos = Vector3.zero;// Start position
	private Quaternion startRot;			// Start balloon orientation
	private float yMove;					// Current Y movement
	private float xRotMove;					// Current X rotation
	private float yRotMove;					// Current Y rotation
	private float rotationX;				// Current X rotation
	private float rotationY;				// Current Y rotation
	private float yOffset;					// Current Y movement

	// Cache initial position and rotation
	private void OnEnable()
	{
		// Cache position and rotation
		startPos = transform.localPosition;
		startRot = transform.localRotation;
	}

	// Start move coroutines
	private void Start()
	{
		StartCoroutine( NewYMove() );
		StartCoroutine( NewXRotMove() );
		StartCoroutine( NewYRotMove() );
	}

	// Update transform
	private void Update()
	{
		yOffset += Time.deltaTime * yMove;
		yOffset = Mathf.Clamp( yOffset, -maxYOffset, maxYOffset );
		rotationX += Time.deltaTime * xRotMove;
		rotationX = Mathf.Clamp( rotationX, -maxRotation, maxRotation );
		rotationY += Time.deltaTime * yRotMove;
		rotationY = Mathf.Clamp( rotationY, -maxRotation, maxRotation );
		transform.localPosition = startPos + Vector3.up * yOffset;
		transform.localRotation = startRot * Quaternion.Euler( rotationX, rotationY, 0 );
	}

	// The following functions change direction of motion

	// Change Y move direction
	private IEnumerator NewYMove()
	{
		while( Application.isPlaying && enabled )
		{
			yMove = UnityEngine.Random.Range( -yMoveSpeed, yMoveSpeed );
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.4f, 1f ) );
		}
	}

	// Change X rotation direction
	private IEnumerator NewXRotMove()
	{
		while( Application.isPlaying && enabled )
		{
			xRotMove = UnityEngine.Random.Range( -rotationSpeed, rotationSpeed );
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.4f, 1f ) );
		}
	}

	// Change Y rotation direction
	private IEnumerator NewYRotMove()
	{
		while( Application.isPlaying && enabled )
		{
			yRotMove = UnityEngine.Random.Range( -rotationSpeed, rotationSpeed );
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.4f, 1f ) );
		}
	}
}
