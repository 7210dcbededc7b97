// Stand-in for the UFPS plug-in's vp_FPCamera, with the game's childCam field: the first-person camera rig.
using UnityEngine;

public class vp_FPCamera : MonoBehaviour
{
	public Camera childCam;
}
