/*
 * Decides each frame which input device is active and announces each change with
 * "ControlModeChanged" and "HUDStateChanged". Update checks in a fixed order: a Hydra request
 * first, then gamepad input while in PC or Hydra mode, then mouse or keys to return to PC. The
 * mode, the sensitivities and the joystick curve are static, so other scripts read them directly.
 */
using UnityEngine;

public class ControlManager : MonoBehaviour
{
	public enum ControlMode
	{
		PC,
		GamePad,
		Hydra,
	};

	public AnimationCurve joystickCurveHey;
	public static AnimationCurve joystickCurve;
	public AnimationCurve joystickCurvePositive = AnimationCurve.EaseInOut(-1, -1, 1, 1);
	public AnimationCurve joystickCurveNegative = AnimationCurve.EaseInOut(-1, -1, 1, 1);
	
	public static ControlMode controlMode = ControlMode.PC;

	private static float PreviousStickMove = 0;
	
	public static bool HasUsedGamepad = false;
	public static bool HasUsedHydra = false;

	public static bool UseHydra = false;
	public static bool HardHydraMode = false;

	public static float MouseSensitivityArcher = 1.0f;
	public static float MouseSensitivityZoccer = 1.0f;
	public static float ControllerSensitivityArcher = 1.0f;
	public static float ControllerSensitivityZoccer = 1.0f;

	public static bool InvertYZoccer = false;

	public static bool ScreenRelativeWrists = false;

	public static bool UseAlternateInput = false;
	private static bool ProcessedAlternate = false;
	public static float AltIntMouseX = 0;
	public static float AltIntMouseY = 0;
	private static Vector3 MousePosPrevious = Vector3.zero;

	public static ControlManager Instance = null;
	
	void Awake()
	{
		Instance = this;

		// Oh GOD why do I need to do this?  Things work fine in the editor, but when making a build,
		// the joystick is way wonkily processed.  I hate everything.
		Keyframe[] keys = new Keyframe[3];
		// Builds a three-key curve through (-1,-1), (0,0) and (1,1), with the outer tangents taken
		// from the inspector curves; joystickCurvePositive needs at least two keys.
		keys[0] = new Keyframe(-1, -1);
		keys[0].outTangent = joystickCurveNegative.keys[0].outTangent;
		keys[1] = new Keyframe( 0,  0);
		keys[1].outTangent = 0;
		keys[2] = new Keyframe( 1,  1);
		keys[2].inTangent = joystickCurvePositive.keys[1].inTangent;
		keys[2].outTangent = joystickCurvePositive.keys[1].outTangent;

		joystickCurve = new AnimationCurve(keys);
		joystickCurveHey = new AnimationCurve(keys);
	}
	
	void OnEnable()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		
	}

	/// <summary>
	/// Stores the mouse movement in pixels since the last call; the first call measures from
	/// Vector3.zero, so a cursor at (640,360) yields 640 and 360.
	/// </summary>
	private static void ProcessAlternate()
	{
		Vector3 mousePos = Input.mousePosition;

		AltIntMouseX = mousePos.x - MousePosPrevious.x;
		AltIntMouseY = mousePos.y - MousePosPrevious.y;

		MousePosPrevious = mousePos;
		ProcessedAlternate = true;
	}

	public static float GetMouseX()
	{
		if(!UseAlternateInput)
		{
			return Input.GetAxis("Mouse X");
		}

		// Reuses the delta already computed this frame, so repeated reads agree until LateUpdate
		// clears the flag.
		if(!ProcessedAlternate)
		{
			ProcessAlternate();
		}

		return AltIntMouseX;
	}

	public static float GetMouseY()
	{
		if(!UseAlternateInput)
		{
			return Input.GetAxis("Mouse Y");
		}

		if(!ProcessedAlternate)
		{
			ProcessAlternate();
		}
		
		return AltIntMouseY;
	}
	
	void Update()
	{
		if(UseAlternateInput && !ProcessedAlternate)
		{
			ProcessAlternate();
		}

		// Nothing in this class sets UseHydra true; the stat is recorded only the first time, and
		// the messages go out only on the frame the mode changes.
		if(UseHydra && controlMode != ControlMode.Hydra)
		{
			controlMode = ControlMode.Hydra;
			
			if(!HasUsedHydra)
			{
				Stats.SetStat("Device_Hydra", 1);
				Analytics.LogSEG(Analytics.Stats.UseHydra, (ushort)Time.realtimeSinceStartup);
			}

			HasUsedHydra = true;
			
			MessageManager.SendMessage("ControlModeChanged");
			MessageManager.SendMessage("HUDStateChanged");;
		}
		// Check the gamepad's joysticks every so often to see if we should switch to gamepad mode.
		else if(controlMode == ControlMode.PC || controlMode == ControlMode.Hydra)
		{
			// A jump of more than 0.2 between frames in the summed absolute stick axes, e.g. from
			// 0 to 0.3, or any listed button switches to gamepad.
			float stickMove = Mathf.Abs(Input.GetAxis("Joy-Horizontal1")) + Mathf.Abs(Input.GetAxis("Joy-Vertical1"))
						+ Mathf.Abs(Input.GetAxis("Joy-Horizontal2")) + Mathf.Abs(Input.GetAxis("Joy-Vertical2"));

			if(Mathf.Abs(PreviousStickMove - stickMove) > 0.2f || Input.GetKeyDown(KeyCode.JoystickButton0) ||
                Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.JoystickButton2) || Input.GetKeyDown(KeyCode.JoystickButton3)
                || Input.GetKeyUp(KeyCode.JoystickButton7) || Input.GetButtonDown("LeftBumper") || Input.GetButtonDown("RightBumper"))
			{
				controlMode = ControlMode.GamePad;
				UseHydra = false;

				MessageManager.SendMessage("ControlModeChanged");
				MessageManager.SendMessage("HUDStateChanged");

				if(!HasUsedGamepad)
				{
					Stats.SetStat("Device_Gamepad", 1);
					Analytics.LogSEG(Analytics.Stats.UseGamepad, (ushort)Time.realtimeSinceStartup);
				}

				HasUsedGamepad = true;
			}
			
			PreviousStickMove = stickMove;
		}

		if(controlMode != ControlMode.Hydra || !UseHydra)
		{
			float mouseMove = Mathf.Abs(GetMouseX()) + Mathf.Abs(GetMouseY());

			// Also runs in gamepad and PC mode, and in PC mode the messages repeat on every
			// qualifying frame; a Hydra mode with UseHydra cleared falls back to PC here.
			if((controlMode == ControlMode.Hydra && !UseHydra) || mouseMove > 1.0f || Input.GetKeyDown(KeyCode.Return)
			   || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space)
			   || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				// The stick is not measured in gamepad mode, so the stored value is from before it.
				if(controlMode == ControlMode.GamePad)
					PreviousStickMove = 0;
				controlMode = ControlMode.PC;
				UseHydra = false;
                UICamera.useFakeMouse = false;

				MessageManager.SendMessage("ControlModeChanged");
				MessageManager.SendMessage("HUDStateChanged");
			}
		}
	}

	void LateUpdate()
	{
		ProcessedAlternate = false;
	}
}
