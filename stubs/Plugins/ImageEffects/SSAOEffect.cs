// Stand-in for Unity's SSAO image effect: a camera behaviour that draws nothing.
using UnityEngine;

public class SSAOEffect : MonoBehaviour
{
}
