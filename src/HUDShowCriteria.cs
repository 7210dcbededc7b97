/*
 * Turns the widgets and button on this object on or off whenever HUDStateChanged is sent. The
 * decision uses pause state, level progress, the show-controls setting and the control mode. Each
 * ticked flag adds one requirement, and all ticked requirements must hold at once. An object with
 * no flags ticked turns this component off and never subscribes.
 */
using UnityEngine;

public class HUDShowCriteria : MonoBehaviour
{
    // these booleans dictate when the object will show
    public bool paused;
    public bool unpaused;
    public bool levelStarted;
    public bool levelNotStarted;
    public bool levelComplete;
    public bool levelNotComplete;
    public bool pausedOrLevelComplete;
    public bool showControls;
    public bool keyboard;
    public bool gamepad;

    private UIWidget[] widgets;
    private UIButton button;

    void OnEnable()
    {
        widgets = GetComponents<UIWidget>();
        button = GetComponent<UIButton>();

        if (!paused && !unpaused && !levelStarted && !levelNotStarted && !levelComplete && !levelNotComplete
            && !pausedOrLevelComplete && !showControls && !keyboard && !gamepad)
        {
            this.enabled = false;
            return;
        }

        MessageManager.RegisterReceiver("HUDStateChanged", StateChanged);
        StateChanged();
    }

    void OnDisable()
    {
        MessageManager.UnregisterReceiver("HUDStateChanged", StateChanged);   
    }

    void StateChanged()
    {
        // Each term means "if the flag is set, its condition must be true; otherwise it passes".
        // Ticking paused and gamepad shows the object only while paused in GamePad mode, and
        // ticking both paused and unpaused can never pass. The keyboard flag accepts every mode
        // except GamePad.
        if ((paused && SceneSetup.Paused || !paused) && 
            (unpaused && !SceneSetup.Paused || !unpaused) &&
            (levelStarted && SceneSetup.GameplayStarted || !levelStarted) &&
            (levelNotStarted && !SceneSetup.GameplayStarted || !levelNotStarted) &&
            (levelComplete && SceneSetup.LevelFinished || !levelComplete) &&
            (levelNotComplete && !SceneSetup.LevelFinished || !levelNotComplete) && 
            (pausedOrLevelComplete && (SceneSetup.LevelFinished || SceneSetup.Paused) || !pausedOrLevelComplete) &&
            (showControls && SceneSetup.ShowControls || !showControls) &&
            (keyboard && ControlManager.controlMode != ControlManager.ControlMode.GamePad || !keyboard) &&
            (gamepad && ControlManager.controlMode == ControlManager.ControlMode.GamePad || !gamepad) )
        {

            for (int i = 0; i < widgets.Length; i++)
                widgets[i].enabled = true;

            // Switching the button too means a hidden button also stops responding.
            if (button)
                button.isEnabled = true;

            return;
        }

        for (int i = 0; i < widgets.Length; i++)
            widgets[i].enabled = false;

        if (button)
            button.isEnabled = false;
    }
}
