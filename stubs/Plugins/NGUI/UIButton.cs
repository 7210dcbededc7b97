// Stand-in for the NGUI plug-in's UIButton: holds whether it is enabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
