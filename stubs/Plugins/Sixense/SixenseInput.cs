// Stand-in for the Sixense plug-in's SixenseInput: no controllers are attached here, so none is bound and no button is down and no controller moves unless the host says so through State and each Controller's Buttons, Position (millimetres) and Rotation.
public static class SixenseInput
{
	public enum ControllerManagerState
	{
		NONE,
		BIND_CONTROLLER_ONE,
		BIND_CONTROLLER_TWO
	}

	public class Controller
	{
		public SixenseButtons Buttons;
		public UnityEngine.Vector3 Position;
		public UnityEngine.Quaternion Rotation = UnityEngine.Quaternion.identity;

		public bool GetButton(SixenseButtons button) { return (Buttons & button) != 0; }
	}

	public static ControllerManagerState State = ControllerManagerState.NONE;
	public static Controller Left = new Controller();
	public static Controller Right = new Controller();

	public static Controller GetController(SixenseHands hand)
	{
		return hand == SixenseHands.LEFT ? Left : hand == SixenseHands.RIGHT ? Right : null;
	}

	public static ControllerManagerState CalibrationState() { return State; }

	// Unbinds the controllers; with none attached there is nothing left to bind.
	public static void Recalibrate()
	{
		State = ControllerManagerState.NONE;
		Left.Buttons = Right.Buttons = 0;
	}
}
