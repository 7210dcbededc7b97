// Stand-in for the NGUI plug-in's UIWidget: holds its colour and alpha; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;

	public override float alpha { get { return color.a; } set { color.a = value; } }
}
