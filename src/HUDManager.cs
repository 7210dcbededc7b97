/*
 * Tracks the screen size and fades the four shared HUD panels. Other scripts register the panels
 * and set the Show flags through the static methods. Update then moves each Fade value toward 1 or
 * 0: a fade-in activates the panel and brings it on-screen, and a finished fade-out deactivates it
 * and parks it off-screen. Every Fade value is then written to its panel's alpha.
 * ResolutionChanged is broadcast on a real size change and whenever a panel starts to appear or
 * finishes disappearing.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour
{
    public static int ScreenWidth;
    public static int ScreenHeight;
    public static float AspectRatio = 1f;

    public static UILabel NockHelpLabel;

    public static GameObject LeftWristLabel;
    public static GameObject LeftElbowLabel;
    public static GameObject LeftShoulderLabel;

    public static GameObject RightWristLabel;
    public static GameObject RightElbowLabel;
    public static GameObject RightShoulderLabel;

    public static UIPanel ScenePanel;
    public static UIPanel MultiplayerPanel;
    public static UIPanel ControlsPanel;
    public static UIPanel OptionsPanel;

    /// <summary>
    /// Fade units per real second, so a full fade in or out lasts 1 / 1.75, about 0.57 seconds.
    /// </summary>
    private const float PanelFadeSpeed = 1.75f;

    public static bool ShowOptionsPanel;
    public static bool ShowScenePanel;
    public static bool ShowControlsPanel;
    public static bool ShowMultiplayerPanel;

    /// <summary>
    /// Each runs from 0 (hidden and off-screen) to 1 (fully shown) and is copied to its panel's
    /// alpha every Update.
    /// </summary>
    public static float FadeOptionsPanel;
    public static float FadeScenePanel;
    public static float FadeControlsPanel;
    public static float FadeMultiplayerPanel;

    private static float prevTime;
    private static HUDManager hudManager;

    void Awake()
    {
        hudManager = this;

        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;
        AspectRatio = (float)ScreenWidth / (float)ScreenHeight;
    }

    void Update()
    {
        // Real time is used so fades are unaffected by Time.timeScale. On the very first Update
        // prevTime is still 0, so delta spans all the time since startup.
        float delta = Time.realtimeSinceStartup - prevTime;
        prevTime = Time.realtimeSinceStartup;

        int width = Screen.width;
        int height = Screen.height;

        // Comparing with the cached size sends ResolutionChanged only on an actual change, not
        // every frame.
        if (width != ScreenWidth || height != ScreenHeight)
        {
            ScreenWidth = Screen.width;
            ScreenHeight = Screen.height;
            AspectRatio = (float)ScreenWidth / (float)ScreenHeight;
            MessageManager.SendMessage("ResolutionChanged");
        }

        // Runs every frame while the panel fades in; the activation and recentring repeat each
        // time but only matter on the first frame.
        if (ShowOptionsPanel && FadeOptionsPanel < 1f)
        {
            if (OptionsPanel)
            {
                OptionsPanel.gameObject.SetActive(true);
                OptionsPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            // An exact 0 marks the first frame of a fade-in from fully hidden, so
            // ResolutionChanged goes out once as the panel appears.
            if (FadeOptionsPanel == 0f)
                MessageManager.SendMessage("ResolutionChanged");

            FadeOptionsPanel += delta * PanelFadeSpeed;
            if (FadeOptionsPanel > 1f)
                FadeOptionsPanel = 1f;
                
        }
        else if (!ShowOptionsPanel && FadeOptionsPanel > 0f)
        {
            // Only when the fade drops below zero is the panel deactivated, moved to x -5000
            // off-screen, and its value clamped back to 0.
            FadeOptionsPanel -= delta * PanelFadeSpeed;
            if (FadeOptionsPanel < 0f)
            {
                if (OptionsPanel)
                {
                    OptionsPanel.gameObject.SetActive(false);
                    OptionsPanel.transform.localPosition = new Vector3(-5000.0f, 0.0f, 0.0f);
                }

                FadeOptionsPanel = 0f;
                MessageManager.SendMessage("ResolutionChanged");
            }
        }

        if (ShowScenePanel && FadeScenePanel < 1f)
        {
            if (ScenePanel)
            {
                ScenePanel.gameObject.SetActive(true);
                ScenePanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            if (FadeScenePanel == 0f)
                MessageManager.SendMessage("ResolutionChanged");

            FadeScenePanel += delta * PanelFadeSpeed;
            if (FadeScenePanel > 1f)
                FadeScenePanel = 1f;

        }
        else if (!ShowScenePanel && FadeScenePanel > 0f)
        {
            FadeScenePanel -= delta * PanelFadeSpeed;
            if (FadeScenePanel <= 0f)
            {
                if (ScenePanel)
                {
                    ScenePanel.gameObject.SetActive(false);
                    ScenePanel.transform.localPosition = new Vector3(-5000.0f, 0.0f, 0.0f);
                }

                FadeScenePanel = 0f;
                MessageManager.SendMessage("ResolutionChanged");
            }
        }

        if (ShowControlsPanel && FadeControlsPanel < 1f)
        {
            if (ControlsPanel)
            {
                ControlsPanel.gameObject.SetActive(true);
                ControlsPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            if (FadeControlsPanel == 0f)
                MessageManager.SendMessage("ResolutionChanged");

            FadeControlsPanel += delta * PanelFadeSpeed;
            if (FadeControlsPanel > 1f)
                FadeControlsPanel = 1f;

        }
        else if (!ShowControlsPanel && FadeControlsPanel > 0f)
        {
            FadeControlsPanel -= delta * PanelFadeSpeed;
            if (FadeControlsPanel < 0f)
            {
                if (ControlsPanel)
                {
                    ControlsPanel.gameObject.SetActive(false);
                    ControlsPanel.transform.localPosition = new Vector3(-5000.0f, 0.0f, 0.0f);
                }

                FadeControlsPanel = 0f;
                MessageManager.SendMessage("ResolutionChanged");
            }
        }

        if (ShowMultiplayerPanel && FadeMultiplayerPanel < 1f)
        {
            if (MultiplayerPanel)
            {
                MultiplayerPanel.gameObject.SetActive(true);
                MultiplayerPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            if (FadeMultiplayerPanel == 0f)
                MessageManager.SendMessage("ResolutionChanged");

            FadeMultiplayerPanel += delta * PanelFadeSpeed;
            // Reaching full opacity refreshes the server table once, because this branch stops
            // running when the fade is 1.
            if (FadeMultiplayerPanel >= 1f)
            {
                FadeMultiplayerPanel = 1f;
                if (ServerBrowser.Instance)
                    ServerBrowser.Instance.UpdateTable();
            }

        }
        else if (!ShowMultiplayerPanel && FadeMultiplayerPanel > 0f)
        {
            FadeMultiplayerPanel -= delta * PanelFadeSpeed;
            if (FadeMultiplayerPanel < 0f)
            {
                if (MultiplayerPanel)
                {
                    MultiplayerPanel.gameObject.SetActive(false);
                    MultiplayerPanel.transform.localPosition = new Vector3(-5000.0f, 0.0f, 0.0f);
                }

                FadeMultiplayerPanel = 0f;
                MessageManager.SendMessage("ResolutionChanged");
            }
        }

        // Alpha is written every frame, so each panel's opacity follows its Fade value even when
        // no fade is in progress.
        if (ScenePanel)
            ScenePanel.alpha = FadeScenePanel;

        if (MultiplayerPanel)
            MultiplayerPanel.alpha = FadeMultiplayerPanel;

        if (ControlsPanel)
            ControlsPanel.alpha = FadeControlsPanel;

        if (OptionsPanel)
            OptionsPanel.alpha = FadeOptionsPanel;
    }

    public static void HUDStateChanged()
    {
        MessageManager.SendMessage("HUDStateChanged");
    }

    public static void ShowNockHelpLabel()
    {
        if (NockHelpLabel)
            NockHelpLabel.enabled = true;
    }

    public static void HideNockHelpLabel()
    {
        if (NockHelpLabel)
            NockHelpLabel.enabled = false;
    }

    public static void HideAllPanels(bool immediate)
    {
        if (immediate)
        {
            // Setting 0.01 instead of 0 keeps the fade-out branch live for one more Update. That
            // frame drops each value below zero and runs the full hide path: deactivation, the
            // off-screen move and ResolutionChanged. A 16 ms frame gives a step of 0.028, enough
            // to finish in one frame.
            FadeOptionsPanel = .01f;
            FadeMultiplayerPanel = .01f;
            FadeScenePanel = .01f;
			FadeControlsPanel = .01f;
        }

        ShowOptionsPanel = false;
        ShowMultiplayerPanel = false;
        ShowControlsPanel = false;
        ShowScenePanel = false;
    }

    public static void DoShowScenePanel()
    {
        ShowOptionsPanel = false;
        ShowMultiplayerPanel = false;
        // The scene panel is always shown together with the controls panel.
        ShowControlsPanel = true;
        ShowScenePanel = true;
    }

    public static void DoShowOptionsPanel()
    {
        // The options panel is shown alone; the other three fade out.
        ShowOptionsPanel = true;
        ShowMultiplayerPanel = false;
        ShowControlsPanel = false;
        ShowScenePanel = false;
    }
}
