// Stand-in for the NGUI plug-in's UIToggle: holds its checked state.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
}
