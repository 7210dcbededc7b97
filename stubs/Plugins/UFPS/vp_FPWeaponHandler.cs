// Stand-in for the UFPS plug-in's vp_FPWeaponHandler: the game only holds a reference to it.
using UnityEngine;

public class vp_FPWeaponHandler : MonoBehaviour
{
}
