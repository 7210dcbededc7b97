// Stand-in for the NGUI plug-in's UIPanel: holds its alpha; draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}
