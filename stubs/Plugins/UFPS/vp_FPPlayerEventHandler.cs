// Stand-in for the UFPS plug-in's vp_FPPlayerEventHandler: holds the first-person player's activities and values.
using UnityEngine;

public class vp_FPPlayerEventHandler : MonoBehaviour
{
	public readonly vp_Activity Dead = new vp_Activity();
	public readonly vp_Activity Run = new vp_Activity();
	public readonly vp_Value<int> CurrentWeaponID = new vp_Value<int>();
	public readonly vp_Value<float> Health = new vp_Value<float>();
}
