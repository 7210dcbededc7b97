/*
 * Draws a health bar as a quad attached to the main camera, filling the screenArea rectangle.
 * Setup parents everything to the camera. CalculateConstants finds the rectangle's corners in
 * camera-local space and derives the bar's size, centre and rotation, redoing this when the camera
 * width changes. Each health value from the HangmanScene callback rescales the quad so it shrinks
 * toward one edge.
 */
using System;
using UnityEngine;

public class HangmanHUD : MonoBehaviour
{
	public Transform quad;
	
	public float health = 1;
	/// <summary>
	/// Viewport fractions, with y measured down from the top of the screen: the default spans x
	/// 0.05 to 0.45 and 0.075 to 0.125 from the top.
	/// </summary>
	public Rect screenArea = new Rect(0.05f, 0.075f, 0.4f, 0.05f);

    public bool moveRight;

	private float scaleX = 1f;
	private float scaleY = 1f;
	/// <summary>
	/// Depth in front of the camera at which the viewport corners are placed.
	/// </summary>
	private float zOffset = .5f;
		
	private Vector3 localPosition = new Vector3();
	private Vector3 topLeft;
	private Vector3 bottomRight;
	private float centerX;
	private Camera currentCamera;
	[System.NonSerialized]	
	public Transform thisTransform;
	private float previousCameraWidth;
	
	void OnEnable() 
	{
		thisTransform = transform;
		Setup();
    }

    void Start()
    {
        HangmanScene hangmanScene;
        hangmanScene = (HangmanScene)FindObjectOfType(typeof(HangmanScene));
        hangmanScene.healthChangedCallback += SetHealth;
    }
	
	void Setup()
	{
		currentCamera = Camera.main;
		thisTransform.parent = currentCamera.transform;
		thisTransform.localPosition = Vector3.zero;
		thisTransform.localRotation = Quaternion.identity;
		previousCameraWidth = currentCamera.pixelWidth;
		
		quad.parent = thisTransform;
		CalculateConstants();
		SetupQuadTransform();
	}	
	
	void Update()
	{
		// update constants if screen width changes
		if(previousCameraWidth != currentCamera.pixelWidth)
		{
            previousCameraWidth = currentCamera.pixelWidth;
            CalculateConstants();
            SetupQuadTransform();
        }
	}
	
	[ContextMenu("Calculate Constants")]
	void CalculateConstants()
	{
		// calc corners
		topLeft = thisTransform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(new Vector3(screenArea.xMin, 1f-screenArea.yMin, zOffset)));
        bottomRight = thisTransform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(new Vector3(screenArea.xMax, 1f - screenArea.yMax, zOffset)));
		
		// calc constants for creating the quad
		scaleX = bottomRight.x - topLeft.x;
		scaleY = topLeft.y - bottomRight.y;
		centerX = topLeft.x + (bottomRight.x - topLeft.x) * .5f;
		localPosition.y = topLeft.y + (bottomRight.y - topLeft.y) * .5f;
        localPosition.z = topLeft.z;
		
		// rotation is just the camera rotation
        quad.rotation = Quaternion.LookRotation(Camera.main.transform.forward, Camera.main.transform.up);
	}
	
	[ContextMenu("Setup Quad Transform")]
	void SetupQuadTransform()
	{
        // Lerping from an edge toward the centre keeps one end fixed. With corners at x -1 and 1
        // and health 0.5, x is -0.5 and the width is 1, so the bar spans -1 to 0. With moveRight,
        // x is 0.5 and the bar spans 0 to 1.
        localPosition.x = Mathf.Lerp(moveRight ? bottomRight.x : topLeft.x, centerX, health);
        quad.localPosition = localPosition;
        quad.localScale = new Vector3(scaleX * health, scaleY, 1f);
	}
	
	void SetHealth(float health)
	{
		this.health = health;
		SetupQuadTransform();
	}
}
