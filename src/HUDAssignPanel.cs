/*
 * On enable, stores this object's UIPanel in each HUDManager slot its flags select so HUDManager
 * can fade it; ticking several flags puts the same panel in several slots.
 */
using UnityEngine;

public class HUDAssignPanel : MonoBehaviour
{
    public bool options;
    public bool multiplayer;
    public bool scene;
    public bool controls;

    void OnEnable()
    {        
        if (options)
            HUDManager.OptionsPanel = GetComponent<UIPanel>();
        if (multiplayer)
            HUDManager.MultiplayerPanel = GetComponent<UIPanel>();
        if (scene)
            HUDManager.ScenePanel = GetComponent<UIPanel>();
        if (controls)
            HUDManager.ControlsPanel = GetComponent<UIPanel>();
    }
}
