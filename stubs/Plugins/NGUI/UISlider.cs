// Stand-in for the NGUI plug-in's UISlider: holds its value (0 to 1).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}
