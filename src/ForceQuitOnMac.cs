/*
 * Defines a component whose application-quit handler runs no code.
 */
using UnityEngine;


public class ForceQuitOnMac : MonoBehaviour
{
    void OnApplicationQuit()
    {
    }
}
