// Stand-in for Unity's scatter depth-of-field image effect: holds its focus settings; draws nothing.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
	public float focalLength = 10f;
	public float focalSize = 0.05f;
}
