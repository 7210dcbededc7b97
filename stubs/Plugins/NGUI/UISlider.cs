// Stand-in for the NGUI plug-in's UISlider: holds its value (0 to 1). A player's drag moves it by the drag's x, taken in
// slider widths, then sends functionName to the target (this object if none), passing the slider, as the scene wires
// it; the game's own assignments to value send nothing.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float value = 1f;
	public GameObject target;
	public string functionName;

	void OnDrag(Vector2 delta)
	{
		value = Mathf.Clamp01(value + delta.x);
		if (!string.IsNullOrEmpty(functionName)) (target ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
