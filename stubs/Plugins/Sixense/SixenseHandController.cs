// Stand-in for the Sixense plug-in's hand controller, with the game's IsEnabled getter. As the plug-in's object controller
// does, pressing START on the hand's controller switches the hand on or off; while on, the hand follows the controller's
// movement since that press (scaled by Sensitivity) and its rotation. Each switch tells the game "HydraHandConfiguration".
using UnityEngine;

public class SixenseHandController : MonoBehaviour
{
	public SixenseHands Hand;
	public Vector3 Sensitivity = new Vector3(0.001f, 0.001f, 0.001f);

	public bool IsEnabled { get; set; }

	Vector3 initialPosition, baseControllerPosition;
	Quaternion initialRotation;
	bool startWasDown;

	void Start()
	{
		initialPosition = transform.localPosition;
		initialRotation = transform.localRotation;
	}

	void Update()
	{
		SixenseInput.Controller controller = SixenseInput.GetController(Hand);
		if (controller == null)
			return;

		Vector3 position = Vector3.Scale(controller.Position, Sensitivity);
		bool start = controller.GetButton(SixenseButtons.START);
		if (start && !startWasDown)
		{
			IsEnabled = !IsEnabled;
			baseControllerPosition = position;
			initialPosition = transform.localPosition;
			MessageManager.SendMessage("HydraHandConfiguration");
		}
		startWasDown = start;

		if (IsEnabled)
		{
			transform.localPosition = initialPosition + (position - baseControllerPosition);
			transform.localRotation = controller.Rotation * initialRotation;
		}
	}
}
