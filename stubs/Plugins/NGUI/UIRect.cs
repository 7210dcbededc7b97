// Stand-in for the NGUI plug-in's UIRect: the common base of widgets and panels, which both have an alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
