// Stand-in for the Sixense plug-in's hand controller, with the game's IsEnabled getter: a hand is enabled once bound (here only when the host sets it).
using UnityEngine;

public class SixenseHandController : MonoBehaviour
{
	public bool IsEnabled { get; set; }
}
