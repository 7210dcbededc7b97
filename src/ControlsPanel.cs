/*
 * Runs the in-game menu buttons and the motion-controller calibration prompts. Only an instance
 * with hydraCalibration assigned listens for the ControlModeChanged and HydraHandConfiguration
 * messages. ControlModeChanged decides whether calibration is needed and raises the shared
 * ConfiguringHydra flag. While the flag is set, Update picks the left, right or general prompt
 * from the Sixense calibration state, and HydraHandConfigured clears the flag once both hand
 * controllers report enabled. The button handlers act only while in a menu, paused, or after the
 * level has finished.
 */
using UnityEngine;

public class ControlsPanel : MonoBehaviour
{
    public GameObject hydraCalibration;
    public GameObject hydraCalibrationLeft;
    public GameObject hydraCalibrationRight;

    /// <summary>
    /// Static, so every instance shares one calibration flag; Update leaves the prompts alone while
    /// it is false.
    /// </summary>
    public static bool ConfiguringHydra = false;

    void OnEnable()
    {
        if (hydraCalibration)
        {
            MessageManager.RegisterReceiver("ControlModeChanged", ControlModeChanged);
            MessageManager.RegisterReceiver("HydraHandConfiguration", HydraHandConfigured);

            // Entering while Hydra mode is already active would otherwise miss the change message,
            // so the check runs once here.
            if (ControlManager.controlMode == ControlManager.ControlMode.Hydra)
                ControlModeChanged();
        }
    }

    void OnDisable()
    {
        if (hydraCalibration)
        {
            MessageManager.UnregisterReceiver("ControlModeChanged", ControlModeChanged);
            MessageManager.UnregisterReceiver("HydraHandConfiguration", HydraHandConfigured);
        }
    }

    void Update()
    {
        if (!hydraCalibration)
            return;

        if (ConfiguringHydra)
        {
            if (ControlManager.controlMode == ControlManager.ControlMode.Hydra)
            {
                // BIND_CONTROLLER_ONE shows only the left-hand prompt and BIND_CONTROLLER_TWO only
                // the right-hand one. Any other state falls back to the general prompt with both
                // hand prompts hidden.
                if (SixenseInput.CalibrationState() == SixenseInput.ControllerManagerState.BIND_CONTROLLER_ONE)
                {
                    hydraCalibrationLeft.SetActive(true);
                    hydraCalibrationRight.SetActive(false);
                }
                else if (SixenseInput.CalibrationState() == SixenseInput.ControllerManagerState.BIND_CONTROLLER_TWO)
                {
                    hydraCalibrationRight.SetActive(true);
                    hydraCalibrationLeft.SetActive(false);
                }
                else
                {
                    hydraCalibration.SetActive(true);
                    hydraCalibrationRight.SetActive(false);
                    hydraCalibrationLeft.SetActive(false);
                }
            }
            else
            {
                // Switching away from Hydra mode mid-calibration ends it and hides all three
                // prompts.
                ConfiguringHydra = false;
                hydraCalibration.SetActive(false);
                hydraCalibrationRight.SetActive(false);
                hydraCalibrationLeft.SetActive(false);
            }
        }   
    }

    public void OptionButton()
    {
        HUDManager.DoShowOptionsPanel();
    }

    public void ButtonMenu()
    {
        if (GameManager.InMenu || SceneSetup.Paused || SceneSetup.LevelFinished)
        {
            if (CameraManager.CameraBase)
                CameraManager.CameraBase.parent = null;

            // The camera base is unparented both before and after Unpause, so it has no parent
            // when LoadLevel runs, whatever Unpause did to it.
            SceneSetup.CurrentSceneSetup.Unpause();

            if (CameraManager.CameraBase)
                CameraManager.CameraBase.parent = null;

            Application.LoadLevel("Menu");
        }
    }

    public void ButtonBackToGame()
    {
        if (GameManager.InMenu || SceneSetup.Paused || SceneSetup.LevelFinished)
            SceneSetup.CurrentSceneSetup.Unpause();
    }

    public void ButtonRestartLevel()
    {
        // Restarting is refused in multiplayer, before any other check.
        if (MultiplayerSetup.InMultiplayer)
            return;

        if (GameManager.InMenu || SceneSetup.Paused || SceneSetup.LevelFinished)
        {
            if (CameraManager.CameraBase)
                CameraManager.CameraBase.parent = null;

            SceneSetup.CurrentSceneSetup.Unpause();

            if (CameraManager.CameraBase)
                CameraManager.CameraBase.parent = null;

            // Reloads the scene that is currently loaded, by its name.
            Application.LoadLevel(Application.loadedLevelName);
        }
    }

    void ControlModeChanged()
    {
        if (!hydraCalibration)
            return;

        if (ControlManager.controlMode == ControlManager.ControlMode.Hydra)
        {
            // If both hand controllers are already enabled, calibration is complete and the
            // prompts are hidden. Otherwise the right-hand prompt is shown and the flag hands
            // control to Update.
            if (GameManager.PlayerArcher && GameManager.PlayerArcher.rightHandController.IsEnabled &&
                GameManager.PlayerArcher.leftHandController.IsEnabled)
            {
                ConfiguringHydra = false;
                hydraCalibration.SetActive(false);
                hydraCalibrationLeft.SetActive(false);
                hydraCalibrationRight.SetActive(false);
            }
            else
            {
                hydraCalibrationRight.SetActive(true);
                ConfiguringHydra = true;
            }
        }
        else
        {
            ConfiguringHydra = false;
            hydraCalibration.SetActive(false);
            hydraCalibrationLeft.SetActive(false);
            hydraCalibrationRight.SetActive(false);
        }
    }

    void HydraHandConfigured()
    {
        if (!hydraCalibration)
            return;

        // The flag is cleared only when both hands report enabled, so a message that arrives with
        // one hand still unbound leaves calibration running.
        if (GameManager.PlayerArcher && GameManager.PlayerArcher.rightHandController.IsEnabled &&
            GameManager.PlayerArcher.leftHandController.IsEnabled)
        {
            hydraCalibration.SetActive(false);
            hydraCalibrationLeft.SetActive(false);
            hydraCalibrationRight.SetActive(false);
            ConfiguringHydra = false;
        }
    }
}
