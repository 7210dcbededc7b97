using System;
using UnityEngine;

public class BodyJoint : MonoBehaviour
{
	public int updateIndex;						// This identifies the update order; Parents are updated before their children
	public Vector3 rotationAxisX = Vector3.forward;// Local relative axis around which this part can rotate in X direction; In left hand this often is Vector3.forward
	public float minRotationXAngle = -45;		// Minimum angular offset from initial configuration for X rotation
	public float maxRotationXAngle = 45;		// Maximum angular offset from initial configuration for X rotation
	public Vector3 rotationAxisY = Vector3.right;// Local relative axis around which this part can rotate in Y direction; In left hand this often is Vector3.right
	public float minRotationYAngle = -45;		// Minimum angular offset from initial configuration for Y rotation
	public float maxRotationYAngle = 45;		// Maximum angular offset from initial configuration for Y rotation
	public float rotationXMoveSpeed = 1;		// Control speed for X rotation
	public float rotationYMoveSpeed = 1;		// Control speed for Y rotation
	public float rotationXAutoMoveSpeed = 1;	// For functions like getting arrow and returning arrow
	public float rotationYAutoMoveSpeed = 1;	// For functions like getting arrow and returning arrow
	public Archer parentArcher;					// Archer script that contains this IK
	[ControlState]
	public Archer.ControlState requiredControlStates;				// These states should match
	[ControlState]
	public Archer.ControlState requiredNegativeControlStates;		// None of these states may be active
	public Archer.ActivityState[] allowedActivityStates;			// These are allowed activity states
	public bool movesToGetArrow;					// Is this joint actuated to get arrow
	public float rotationXForGettingArrow;			// Joint rotation needed for getting arrow automatically
	public float rotationYForGettingArrow;			// Joint rotation needed for getting arrow automatically
	private float rotationXForReturningArrow;		// Joint rotation that will be used to return arrow; This will get calculated using current joint position and pre-determined return pose; Automatically just like Get arrow
	private float rotationYForReturningArrow;		// Joint rotation that will be used to return arrow; This will get calculated using current joint position and pre-determined return pose; Automatically just like Get arrow
	public float originalXForReturningArrow;		// Pre-determined return pose joint X rotation
	public float originalYForReturningArrow;		// Pre-determined return pose joint Y rotation
	[NonSerialized]
	public float currentRotationX;					// Current rotation in X direction
	[NonSerialized]
	public float currentRotationY;					// Current rotation in Y direction
	public bool moveScreenRelative;					// Should the control be screen relative
	public bool syncRotationAxisX;					// Sync rotation axis X with the original rotation of the part to which it attaches
	public bool syncRotationAxisY;					// Sync rotation axis Y with the original rotation of the part to which it attaches
	private Quaternion originalLocalRotation;		// Initial local rotation
	private Transform thisTransform;				// Cached transform

	// Cache stuff
	private void OnEnable()
	{
		thisTransform = transform;
		originalLocalRotation = thisTransform.localRotation;
	}

	// Get input data and rotate the joint
	public void JointUpdate()
	{
		bool leftArm = (requiredControlStates & Archer.ControlState.LeftArm) == Archer.ControlState.LeftArm;
		bool rightArm = (requiredControlStates & Archer.ControlState.RightArm) == Archer.ControlState.RightArm;
		// Validate control state
		if( leftArm )
		{
			if( (parentArcher.controlStatesLeft & requiredControlStates) != requiredControlStates )
				return;
		}
		else if( rightArm )
		{
			if( (parentArcher.controlStatesRight & requiredControlStates) != requiredControlStates )
				return;
		}
		else if( (parentArcher.controlStates & requiredControlStates) != requiredControlStates )
			return;
		// Validate negative control state
		if( (parentArcher.controlStates & requiredNegativeControlStates) != 0 )
			return;
		// Validate activity state
		bool validActivityState = false; 
		for( int i = 0; i < allowedActivityStates.Length; i++ )
			if( allowedActivityStates[ i ] == parentArcher.activityState )
			{
				validActivityState = true;
				break;
			}

		if( !validActivityState )
			return;
		// Get mouse input in case controls for this arm are done with the mouse
		float mouseDeltaX = ControlManager.GetMouseX() * ControlManager.MouseSensitivityArcher;
		float mouseDeltaY = -ControlManager.GetMouseY() * ControlManager.MouseSensitivityArcher;
		// If there is no mouse input then use controller
		if( Mathf.Abs( mouseDeltaX ) < 0.001f )
		{
			if( leftArm )
				mouseDeltaX = ControlManager.joystickCurve.Evaluate( Input.GetAxis( "Joy-Horizontal1" ) ) * 10 * ControlManager.ControllerSensitivityArcher;
			else
				mouseDeltaX = ControlManager.joystickCurve.Evaluate( Input.GetAxis( "Joy-Horizontal2" ) ) * 10 * ControlManager.ControllerSensitivityArcher;
		}
		if( Mathf.Abs( mouseDeltaY ) < 0.001f )
		{
			if( leftArm )
				mouseDeltaY = -ControlManager.joystickCurve.Evaluate( Input.GetAxis( "Joy-Vertical1" ) ) * 10 * ControlManager.ControllerSensitivityArcher;
			else
				mouseDeltaY = ControlManager.joystickCurve.Evaluate( Input.GetAxis( "Joy-Vertical2" ) ) * 10 * ControlManager.ControllerSensitivityArcher;
		}
		// Lets not control this joint faster than desired
		mouseDeltaX *= Time.deltaTime;
		mouseDeltaY *= Time.deltaTime;
		// If screen relative
		if( moveScreenRelative && ControlManager.ScreenRelativeWrists )
		{
			// Determine axis directions relative to archer's head
			// First transform axes relative to forward transform
			Vector3 frcRotationAxisX = parentArcher.forwardXform.InverseTransformDirection( thisTransform.TransformDirection( rotationAxisX ) );
			frcRotationAxisX.z = 0;
			frcRotationAxisX.Normalize();
			Vector3 frcRotationAxisY = parentArcher.forwardXform.InverseTransformDirection( thisTransform.TransformDirection( rotationAxisY ) );
			frcRotationAxisY.z = 0;
			frcRotationAxisY.Normalize();
			// Now get the dot product between projection of those axes on screen
			float xOnRight = Vector3.Dot( frcRotationAxisX, parentArcher.thisTransform.right );
			float xOnUp = Vector3.Dot( frcRotationAxisX, parentArcher.thisTransform.up );
			float yOnRight = Vector3.Dot( frcRotationAxisY, parentArcher.thisTransform.right );
			float yOnUp = Vector3.Dot( frcRotationAxisY, parentArcher.thisTransform.up );
			// Adjust rotations
			currentRotationX += (mouseDeltaY * xOnRight + mouseDeltaX * xOnUp) * rotationXMoveSpeed;
			currentRotationX = Mathf.Clamp( currentRotationX, minRotationXAngle, maxRotationXAngle );
			currentRotationY += (mouseDeltaY * yOnRight + mouseDeltaX * yOnUp) * rotationYMoveSpeed;
			currentRotationY = Mathf.Clamp( currentRotationY, minRotationYAngle, maxRotationYAngle );
		}
		else
		{
			// Adjust rotations
			currentRotationX += mouseDeltaX * rotationXMoveSpeed;
			currentRotationX = Mathf.Clamp( currentRotationX, minRotationXAngle, maxRotationXAngle );
			currentRotationY += mouseDeltaY * rotationYMoveSpeed;
			currentRotationY = Mathf.Clamp( currentRotationY, minRotationYAngle, maxRotationYAngle );
		}
	}
	
	// Move the joint to get arrow position
	public bool JointGetArrow()
	{
		if( !movesToGetArrow )
			return true;

		// Adjust rotations
		if( currentRotationX < rotationXForGettingArrow )
		{
			currentRotationX += rotationXAutoMoveSpeed * Time.deltaTime;
			if( currentRotationX > rotationXForGettingArrow )
				currentRotationX = rotationXForGettingArrow;
		}
		else if( currentRotationX > rotationXForGettingArrow )
		{
			currentRotationX -= rotationXAutoMoveSpeed * Time.deltaTime;
			if( currentRotationX < rotationXForGettingArrow )
				currentRotationX = rotationXForGettingArrow;
		}

		if( currentRotationY < rotationYForGettingArrow )
		{
			currentRotationY += rotationYAutoMoveSpeed * Time.deltaTime;
			if( currentRotationY > rotationYForGettingArrow )
				currentRotationY = rotationYForGettingArrow;
		}
		else if( currentRotationY > rotationYForGettingArrow )
		{
			currentRotationY -= rotationYAutoMoveSpeed * Time.deltaTime;
			if( currentRotationY < rotationYForGettingArrow )
				currentRotationY = rotationYForGettingArrow;
		}

		if( currentRotationX == rotationXForGettingArrow && currentRotationY == rotationYForGettingArrow )
			return true;
		else
			return false;
	}

	// Move joint to return arrow position
	public bool JointReturning()
	{
		if( !movesToGetArrow )
			return true;

		// Adjust rotations
		if( currentRotationX < rotationXForReturningArrow )
		{
			currentRotationX += rotationXAutoMoveSpeed * Time.deltaTime;
			if( currentRotationX > rotationXForReturningArrow )
				currentRotationX = rotationXForReturningArrow;
		}
		else if( currentRotationX > rotationXForReturningArrow )
		{
			currentRotationX -= rotationXAutoMoveSpeed * Time.deltaTime;
			if( currentRotationX < rotationXForReturningArrow )
				currentRotationX = rotationXForReturningArrow;
		}

		if( currentRotationY < rotationYForReturningArrow )
		{
			currentRotationY += rotationYAutoMoveSpeed * Time.deltaTime;
			if( currentRotationY > rotationYForReturningArrow )
				currentRotationY = rotationYForReturningArrow;
		}
		else if( currentRotationY > rotationYForReturningArrow )
		{
			currentRotationY -= rotationYAutoMoveSpeed * Time.deltaTime;
			if( currentRotationY < rotationYForReturningArrow )
				currentRotationY = rotationYForReturningArrow;
		}

		if( currentRotationX == rotationXForReturningArrow && currentRotationY == rotationYForReturningArrow )
			return true;
		else
			return false;
	}

	// Set local rotation by reseting it to initial rotation and apply current rotations
	public void SetRotations()
	{
		transform.localRotation = originalLocalRotation;

		if( currentRotationX != 0 )
			transform.Rotate( rotationAxisX, currentRotationX, Space.Self );
		if( currentRotationY != 0 )
			transform.Rotate( rotationAxisY, currentRotationY, Space.Self );
	}

	// Do not apply rotations in Hydra control mode
	private void LateUpdate()
	{
		if( ControlManager.controlMode == ControlManager.ControlMode.Hydra )
			return;

		SetRotations();
	}

	// Cache current rotation values to be used for imitating arrow return rotations of joint
	public void CaptureJointPositionsForReturning()
	{	// Capture current position but set it to the average of original and current position
		rotationXForReturningArrow = (currentRotationX + originalXForReturningArrow) * 0.5f;
		rotationYForReturningArrow = (currentRotationY + originalYForReturningArrow) * 0.5f;
	}
}
