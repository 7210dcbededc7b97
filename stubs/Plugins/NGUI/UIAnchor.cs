// Stand-in for the NGUI plug-in's UIAnchor: keeps its object at the centre of its parent, moved by pixelOffset (one UI unit a pixel).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public Vector2 pixelOffset = Vector2.zero;

	public void Update()
	{
		transform.localPosition = new Vector3(pixelOffset.x, pixelOffset.y, transform.localPosition.z);
	}
}
