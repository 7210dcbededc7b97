// Stand-in for the OVR plug-in's OVRCameraController: the Rift's left and right camera pair; holds its settings, renders nothing.
using UnityEngine;

public class OVRCameraController : MonoBehaviour
{
	/// <summary>Size of the eyes' render targets relative to the screen (super-sampling).</summary>
	public float ScaleRenderTarget = 1.0f;
	/// <summary>Whether the lens's chromatic aberration is corrected.</summary>
	public bool ChromaticAberration = false;
}
