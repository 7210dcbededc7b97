// Stand-in for the NGUI plug-in's UIInput: holds the text typed into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}
