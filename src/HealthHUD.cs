/*
 * Shows a health bar as a quad held in front of the main camera. Setup parents everything to the
 * camera and caches the screen rectangle's corners in the camera's local space. Start hooks
 * SetHealth to one siege side's health callback, and each new value rescales the quad and slides
 * it toward one edge.
 */
using UnityEngine;

public class HealthHUD : MonoBehaviour {
	public Transform quad;
	public bool connectToSide1 = true;
	public bool moveRight = false;
	[System.NonSerialized]
	public Transform thisTransform;
	public float health = 1f;
	/// <summary>
	/// Viewport fractions with y counted down from the top: the default spans x 0.05 to 0.45 and y
	/// 0.075 to 0.125 below the top edge.
	/// </summary>
	public Rect screenArea = new Rect( 0.05f, 0.075f, 0.4f, 0.05f );
	private Vector3 topLeft = Vector3.zero;
	private Vector3 bottomRight = Vector3.zero;
	private float scaleX = 1f;
	private float scaleY = 1f;
	private float centerX = 0f;
	private float zOffset = 0.5f;
	private Camera currentCamera;
	private Vector3 localPosition = new Vector3();

	private void OnEnable()
	{
		thisTransform = transform;
		Setup();
	}

	private void Start()
	{
		if( connectToSide1 )
		{
			((MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup).side1HealthChangedCallback += SetHealth;
		}
		else
		{
			((MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup).side2HealthChangedCallback += SetHealth;
		}
	}

	private void Setup()
	{
		currentCamera = Camera.main;
		// Must run before CalculateConstants, whose InverseTransformPoint assumes this transform
		// sits at the camera.
		thisTransform.parent = currentCamera.transform;
		thisTransform.localPosition = Vector3.zero;
		thisTransform.localRotation = Quaternion.identity;
		quad.parent = thisTransform;
		CalculateConstants();		
		SetupQuadTransform();
	}

	[ContextMenu("Calculate Constants")]
	private void CalculateConstants()
	{
		topLeft = thisTransform.InverseTransformPoint( Camera.main.ViewportToWorldPoint( new Vector3( screenArea.xMin, 1f -  screenArea.yMin, zOffset ) ) );
		bottomRight = thisTransform.InverseTransformPoint( Camera.main.ViewportToWorldPoint( new Vector3( screenArea.xMax, 1f - screenArea.yMax, zOffset ) ) );
		scaleX = (bottomRight.x - topLeft.x);
		scaleY = (topLeft.y - bottomRight.y);
		centerX = topLeft.x + (bottomRight.x - topLeft.x) * 0.5f;
		localPosition.y = topLeft.y + (bottomRight.y - topLeft.y) * 0.5f;
		localPosition.z = topLeft.z;
		quad.rotation = Quaternion.LookRotation( Camera.main.transform.forward, Camera.main.transform.up );
	}

	[ContextMenu("Setup Quad Transform")]
	private void SetupQuadTransform()
	{
		// Health 1 centres the quad at full width; health 0.5 puts it halfway between the chosen
		// edge and the centre at half width, so with a one-unit quad that edge stays fixed while
		// the bar shrinks.
		localPosition.x = Mathf.Lerp( moveRight ? bottomRight.x : topLeft.x, centerX, health );
		quad.localPosition = localPosition;
		quad.localScale = new Vector3( scaleX * health, scaleY, 1f );
	}

	private void SetHealth( float health )
	{
		this.health = health;
		SetupQuadTransform();
	}
}
