// Stand-in for the UFPS plug-in's vp_SimpleInventory: the game only holds a reference to it.
using UnityEngine;

public class vp_SimpleInventory : MonoBehaviour
{
}
