// Stand-in for Unity's sun shafts image effect: holds its settings; draws nothing.
using UnityEngine;

public class SunShafts : MonoBehaviour
{
	public Color sunColor = Color.white;
	public Transform sunTransform;
	public bool useDepthTexture = true;
	public float sunShaftIntensity = 1f;
}
