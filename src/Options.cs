using UnityEngine;
using System.Collections;

public class Options : MonoBehaviour
{
		private const float MouseSensMin = 0.25f;
		private const float MouseSensMax = 3f;
		private const float ControllerSensMin = 0.5f;
		private const float ControllerSensMax = 3f;

		#region Inspector fields

		// Display
		public UIToggle windowCheckbox;
		public UIToggle ssaoCheckbox;
		public UIToggle lightShaftCheckbox;
		public UIToggle aaCheckbox;
		public UIToggle controlsHelpCheckbox;
		public UIToggle razerHydraCheckbox;
		public UIToggle razerHydraAltCheckbox;
		public UIToggle useRiftCheckbox;
		public UIToggle superSamplingCheckbox;
		public UIToggle superSamplingCheckbox1_5;
		public UIToggle chromaticAberrationCheckbox;
		
		// Sound
		public UISlider musicVolumeSlider;
		public UISlider masterVolumeSlider;
		public UIToggle vsyncCheckbox;

		// Controls
		public UISlider sensMouseArchery;
		public UISlider sensMouseZoccer;

		public UISlider sensControllerArchery;
		public UISlider sensControllerZoccer;

		public UIToggle easyWristsCheckbox;
		public UIToggle altInputCheckbox;

		// Character
		public UIInput playerNameInput;
		public UIToggle[] trailColours;
		public UISprite[] headSprites;
		public GameObject[] armSprites;
		public UIToggle[] armColours;
		public UISprite[] armMaleSprites;
		public UISprite[] armFemaleSprites;

		// Panels
		public GameObject panelDisplay;
		public GameObject panelSound;
		public GameObject panelControls;
		public GameObject panelRift;
		public GameObject panelCharacter;
		public GameObject creditsButton;
	
		public GameObject riftContents;
		public GameObject noRiftLabel;

		public GameObject[] hydraObjects;
		#endregion


		private static bool HasLoaded = false;
		public static bool Refresh = false;

		void Awake()
		{
				SettingsManager.Init();
				if (!HasLoaded)
				{
						QualitySettings.vSyncCount = SettingsManager.GetValueBool("VSync") ? 1 : 0;
						AudioListener.volume = SettingsManager.GetValueFloat("MasterVolume");
						MusicManager.MusicVolume = SettingsManager.GetValueFloat("MusicVolume");
						SettingsManager.SettingChanged();
				}

				panelDisplay.SetActive(false);
				panelSound.SetActive(false);
				panelControls.SetActive(false);
				panelRift.SetActive(false);
				panelCharacter.SetActive(false);

				#if UNITY_WEBPLAYER
				creditsButton.SetActive(false);
				#else
				if (Application.loadedLevelName == "Menu")
				{
						creditsButton.SetActive(true);
				}
				else
				{
						creditsButton.SetActive(false);
				}
				#endif

				HUDManager.HUDStateChanged();

				HasLoaded = true;
		}

		void OnEnable()
		{
				windowCheckbox.value = !Screen.fullScreen;
				ssaoCheckbox.value = SettingsManager.GetValueBool("SSAO");
				lightShaftCheckbox.value = SettingsManager.GetValueBool("LShafts");
				aaCheckbox.value = SettingsManager.GetValueBool("FXAA");
				vsyncCheckbox.value = SettingsManager.GetValueBool("VSync");
				controlsHelpCheckbox.value = SettingsManager.GetValueBool("ControlsHelp");

				musicVolumeSlider.value = SettingsManager.GetValueFloat("MusicVolume");
				masterVolumeSlider.value = SettingsManager.GetValueFloat("MasterVolume");

				sensMouseArchery.value = (SettingsManager.GetValueFloat("SenseMA") - MouseSensMin) / (MouseSensMax - MouseSensMin);
				sensControllerArchery.value = (SettingsManager.GetValueFloat("SenseCA") - ControllerSensMin) / (ControllerSensMax - ControllerSensMin);

				sensMouseZoccer.value = (SettingsManager.GetValueFloat("SenseMZ") - MouseSensMin) / (MouseSensMax - MouseSensMin);
				sensControllerZoccer.value = (SettingsManager.GetValueFloat("SenseCZ") - ControllerSensMin) / (ControllerSensMax - ControllerSensMin);

				easyWristsCheckbox.value = SettingsManager.GetValueBool("EasyWrists");
				altInputCheckbox.value = SettingsManager.GetValueBool("AltInput");

				useRiftCheckbox.value = CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus;
				superSamplingCheckbox.value = SettingsManager.GetValueBool("RiftSS");
				superSamplingCheckbox1_5.value = SettingsManager.GetValueBool("RiftSS15");
				chromaticAberrationCheckbox.value = SettingsManager.GetValueBool("RiftCA");

				playerNameInput.value = GameManager.PlayerName;

				for (int a = 0; a < trailColours.Length; a++)
				{
						trailColours[a].value = (Archer.ArrowColour == a);
				}

				for (int a = 0; a < headSprites.Length; a++)
				{
						headSprites[a].enabled = (Archer.HeadType == a);
				}
				for (int a = 0; a < armSprites.Length; a++)
				{
						armSprites[a].SetActive(Archer.ArmType == a);
				}

				for (int a = 0; a < armColours.Length; a++)
				{
						armColours[a].value = (Archer.ArmColour == a);
						armMaleSprites[a].enabled = (Archer.ArmColour == a);
						armFemaleSprites[a].enabled = (Archer.ArmColour == a);
				}

				panelDisplay.SetActive(false);
				panelSound.SetActive(false);
				panelControls.SetActive(false);
				panelRift.SetActive(false);
				panelCharacter.SetActive(true);

				if (OVRDevice.SensorCount == 0)
				{
						noRiftLabel.SetActive(true);
						riftContents.SetActive(false);
				}
				else
				{
						noRiftLabel.SetActive(false);
						riftContents.SetActive(true);
				}

				HUDManager.HUDStateChanged();

				HasLoaded = true;
		}

		void Update()
		{
				if (playerNameInput.value != GameManager.PlayerName)
				{
						playerNameInput.value = GameManager.SetPlayerName(playerNameInput.value);
				}
		}

		#region Panels

		public void OptionButtonDisplay()
		{
				HideAllPanels();
				panelDisplay.SetActive(true);
		}

		public void OptionButtonSound()
		{
				HideAllPanels();
				panelSound.SetActive(true);
		}

		public void OptionButtonControls()
		{
				HideAllPanels();
				panelControls.SetActive(true);
		}

		public void OptionButtonRift()
		{
				HideAllPanels();
				panelRift.SetActive(true);
		}

		public void OptionButtonCharacter()
		{
				HideAllPanels();
				panelCharacter.SetActive(true);
		}

		public void OptionButtonCredits()
		{
				if(GameManager.loadedLevelName == "Menu")
				{
					Application.LoadLevel("Credits");
				}
		}

		private void HideAllPanels()
		{
				panelDisplay.SetActive(false);
				panelSound.SetActive(false);
				panelControls.SetActive(false);
				panelRift.SetActive(false);
				panelCharacter.SetActive(false);
		}

		private void OptionBackButton()
		{
				HUDManager.DoShowScenePanel();
		}
		#endregion

		#region Callbacks

		// Display
		public void OnVSyncChange()
		{
				SettingsManager.SetValue("VSync", vsyncCheckbox.value);
				SettingsManager.SettingChanged();

				if (vsyncCheckbox.value)
				{
						QualitySettings.vSyncCount = 1;
				}
				else
				{
						QualitySettings.vSyncCount = 0;
				}
		}

		// Sound
		public void OnMasterVolumeChange()
		{
				AudioListener.volume = masterVolumeSlider.value;
				SettingsManager.SetValue("MasterVolume", masterVolumeSlider.value);
				SettingsManager.SettingChanged();
		}

		public void OnMusicVolumeChange()
		{
				MusicManager.MusicVolume = musicVolumeSlider.value;
				SettingsManager.SetValue("MusicVolume", musicVolumeSlider.value);
				SettingsManager.SettingChanged();
		}

		public void OnSensMouseArcheryChanged()
		{
				ControlManager.MouseSensitivityArcher = Mathf.Lerp(MouseSensMin, MouseSensMax, sensMouseArchery.value);
				SettingsManager.SetValue("SenseMA", ControlManager.MouseSensitivityArcher);
				SettingsManager.SettingChanged();
		}

		public void OnSensMouseZoccerChanged()
		{
				ControlManager.MouseSensitivityZoccer = Mathf.Lerp(MouseSensMin, MouseSensMax, sensMouseZoccer.value);
				SettingsManager.SetValue("SenseMZ", ControlManager.MouseSensitivityZoccer);
				SettingsManager.SettingChanged();
		}

		public void OnSensControllerArcheryChanged()
		{
				ControlManager.ControllerSensitivityArcher = Mathf.Lerp(ControllerSensMin, ControllerSensMax, sensControllerArchery.value);
				SettingsManager.SetValue("SenseCA", ControlManager.ControllerSensitivityArcher);
				SettingsManager.SettingChanged();
		}

		public void OnSensControllerZoccerChanged()
		{
				ControlManager.ControllerSensitivityZoccer = Mathf.Lerp(ControllerSensMin, ControllerSensMax, sensControllerZoccer.value);
				SettingsManager.SetValue("SenseCZ", ControlManager.ControllerSensitivityZoccer);
				SettingsManager.SettingChanged();
		}

		public void OnSSAOChange()
		{
				SettingsManager.SetValue("SSAO", ssaoCheckbox.value);
				SettingsManager.SettingChanged();
		}

		public void OnLightShaftsChange()
		{
				SettingsManager.SetValue("LShafts", lightShaftCheckbox.value);
				SettingsManager.SettingChanged();
		}

		public void OnAAChange()
		{
				SettingsManager.SetValue("FXAA", aaCheckbox.value);
				SettingsManager.SettingChanged();
		}

		public void OnControlsHelpChange()
		{
				SettingsManager.SetValue("ControlsHelp", controlsHelpCheckbox.value);
				SettingsManager.SettingChanged();
				HUDManager.HUDStateChanged();
		}

		public void OnWindowedChange()
		{
				#if !UNITY_WEBPLAYER
				Screen.fullScreen = !windowCheckbox.value;

				SettingsManager.SetValue("Windowed", windowCheckbox.value);
				SettingsManager.SettingChanged();

				if (windowCheckbox.value && Screen.height == CameraManager.maxHeight)
				{
						Screen.SetResolution(Screen.width, Screen.height - 20, !windowCheckbox.value);
				}
				#endif
		}

		public void OnRazerHydraChange()
		{
				if (razerHydraCheckbox.value)
				{
						ControlManager.UseHydra = true;
						razerHydraAltCheckbox.gameObject.SetActive(true);
				}
				else
				{
						ControlManager.UseHydra = false;
						razerHydraAltCheckbox.gameObject.SetActive(false);
				}
		}

		public void OnRazerHydraAltChange()
		{
				ControlManager.HardHydraMode = razerHydraAltCheckbox.value;
		}

		// Rift
		public void OnUseRiftChange()
		{
				if (useRiftCheckbox.value)
				{
						CameraManager.StartUsingRift = true;
						CameraManager.StopUsingRift = false;
				}
				else
				{
						CameraManager.StopUsingRift = true;
						CameraManager.StartUsingRift = false;
				}
		}

		public void OnSuperSampling1_5Change()
		{
				if (superSamplingCheckbox1_5.value)
				{
						superSamplingCheckbox.value = false;
						CameraManager.EnableSuperSampling1_5();

						SettingsManager.SetValue("RiftSS15", true);
						SettingsManager.SetValue("RiftSS", false);
				}
				else
				{
						CameraManager.DisableSuperSampling1_5();
						SettingsManager.SetValue("RiftSS15", false);
				}
		}

		public void OnSuperSamplingChange()
		{
				if (superSamplingCheckbox.value)
				{
						superSamplingCheckbox1_5.value = false;
						CameraManager.EnableSuperSampling2();

						SettingsManager.SetValue("RiftSS", true);
						SettingsManager.SetValue("RiftSS15", false);
				}
				else
				{
						CameraManager.DisableSuperSampling2();
						SettingsManager.SetValue("RiftSS", false);
				}
		}

		public void OnChromaticAberrationChange()
		{
				if (chromaticAberrationCheckbox.value)
				{
						CameraManager.EnableChromaticAberration();
				}
				else
				{
						CameraManager.DisableChromaticAberration();
				}

				SettingsManager.SetValue("RiftCA", chromaticAberrationCheckbox.value);
		}

		public void OnEasyWristsChange()
		{
				SettingsManager.SetValue("EasyWrists", easyWristsCheckbox.value);
				ControlManager.ScreenRelativeWrists = easyWristsCheckbox.value;
				SettingsManager.SettingChanged();
		}

		public void OnAltInputChange()
		{
				SettingsManager.SetValue("AltInput", altInputCheckbox.value);
				ControlManager.UseAlternateInput = altInputCheckbox.value;
				SettingsManager.SettingChanged();
		}

		public void ResetRiftDirection()
		{
				CameraManager.ResetRiftOrientation(0);
		}

		public void OnTrailColourChange()
		{
				StartCoroutine(TrailColChangeCR());
		}

		private IEnumerator TrailColChangeCR()
		{
				yield return null; // wait a frame for network channel joins etc to be handled
				for (int a = 0; a < trailColours.Length; a++)
				{
						if (trailColours[a].value)
						{
								Archer.ArrowColour = a;
								break;
						}
				}

				MessageManager.SendMessage("ArrowColourChanged");
				SettingsManager.SetValue("ArrowTrail", Archer.ArrowColour);
		}

		public void OnArmColourChange()
		{
				StartCoroutine(ArmColChangeCR());
		}

		private IEnumerator ArmColChangeCR()
		{
				yield return null; // wait a frame for network channel joins etc to be handled
				for (int a = 0; a < armColours.Length; a++)
				{
						if (armColours[a].value)
						{
								Archer.ArmColour = a;
								break;
						}
				}

				for (int a = 0; a < armColours.Length; a++)
				{
						armMaleSprites[a].enabled = (Archer.ArmColour == a);
						armFemaleSprites[a].enabled = (Archer.ArmColour == a);
				}

				MessageManager.SendMessage("ArmTypeChanged");
				SettingsManager.SetValue("ArmColour", Archer.ArmColour);
		}

		public void OnNextHead()
		{
				if (Archer.HeadType < 4)
				{
						Archer.HeadType++;

						for (int a = 0; a < headSprites.Length; a++)
						{
								headSprites[a].enabled = Archer.HeadType == a;
						}
						MessageManager.SendMessage("HeadTypeChanged");
						SettingsManager.SetValue("Head", Archer.HeadType);
				}
		}

		public void OnPreviousHead()
		{
				if (Archer.HeadType > 0)
				{
						Archer.HeadType--;

						for (int a = 0; a < headSprites.Length; a++)
						{
								headSprites[a].enabled = Archer.HeadType == a;
						}
						MessageManager.SendMessage("HeadTypeChanged");
						SettingsManager.SetValue("Head", Archer.HeadType);
				}
		}

		public void OnNextArm()
		{
				if (Archer.ArmType < 2)
				{
						Archer.ArmType++;
						for (int a = 0; a < armSprites.Length; a++)
						{
								armSprites[a].SetActive(Archer.ArmType == a);
						}
						MessageManager.SendMessage("ArmTypeChanged");
						SettingsManager.SetValue("Arms", Archer.ArmType);
				}
		}

		public void OnPreviousArm()
		{
				if (Archer.ArmType > 0)
				{
						Archer.ArmType--;
						for (int a = 0; a < armSprites.Length; a++)
						{
								armSprites[a].SetActive(Archer.ArmType == a);
						}
						MessageManager.SendMessage("ArmTypeChanged");
						SettingsManager.SetValue("Arms", Archer.ArmType);
				}
		}
		#endregion
}
