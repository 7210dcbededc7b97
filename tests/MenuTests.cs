/*
 * Runs menu and level scenarios end to end through the engine loop, clicking widgets, pressing
 * keys and stepping frames, then asserting on the static game state. Prefab and Level build shared
 * objects once, parked under an inactive holder that survives level loads, and register levels
 * whose setup delegates run at load time. Several tests call Restart and StartGame to check that a
 * choice made in one run is read back in the next. Many waits are fixed frame counts, so each
 * assertion depends on how many frames have passed since the matching click or key.
 */
using System;
using System.Linq;
using ManagedSteam;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 5 to 11: options, character, credits, music, HUD, pause and the level's end.</summary>
public class MenuTests : PlayerTest
{
	/// <summary>
	/// Created on first use and reused: prefabs is the inactive holder, archer the player archer
	/// prefab, heads the five head prefabs Head0 to Head4 in index order.
	/// </summary>
	GameObject prefabs, archer;
	GameObject[] heads;

	/// <summary>A prefab: held under an inactive holder kept across loads, so only its copies wake.</summary>
	GameObject Prefab(string name, Action<GameObject> setup)
	{
		// Unity's bool test is false for a missing or destroyed object, so a new holder is made
		// only then; keeping it inactive stops the prefabs' components from running until they are
		// copied out.
		if (!prefabs) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); Object.DontDestroyOnLoad(prefabs); }
		return Build(name, setup, prefabs.transform);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static T[] Many<T>(GameObject parent, string name, int count) where T : Component
	{
		// Names get the index appended, so count 1 under name "GamePC" gives a single child
		// "GamePC0", which is the name the HUD test later looks up.
		return Enumerable.Range(0, count).Select(i => Child(parent, name + i).AddComponent<T>()).ToArray();
	}

	/// <summary>
	/// Built active and then switched off, so a test can check that the scene code activates it.
	/// </summary>
	static GameObject Hidden(string name) { GameObject go = Build(name); go.SetActive(false); return go; }

	static T Seen<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>
	/// One frame held and one frame released, so code reacting to the press and code reacting to
	/// the release each get a frame.
	/// </summary>
	static void Press(KeyCode key) { Input.SetKey(key, true); Frames(1); Input.SetKey(key, false); Frames(1); }

	static T OnMainCamera<T>() where T : Component { return CameraManager.MainCamera().GetComponent<T>(); }

	/// <summary>Drags a slider on screen to a value.</summary>
	static void Drag(UISlider slider, float value)
	{
		// Fails the test on a hidden slider, so an option tab that did not open shows up here
		// rather than as a wrong value later.
		Assert.True(slider.gameObject.activeInHierarchy, slider.name + " is not on screen");
		// The drag delta is the target minus the current value, so the slider ends at value: from
		// 0.5 to 0.2 the delta is -0.3.
		slider.SendMessage("OnDrag", new Vector2(value - slider.value, 0f));
	}

	/// <summary>Opens the Menu's options panel as the player clicks Options, and waits for its fade.</summary>
	static Options OpenOptions()
	{
		Click("Options");
		Frames(35);
		return Seen<Options>("OptionsPanel");
	}

	/// <summary>Registers a level: what build makes, then its SceneSetup (set up by scene) under a UI camera, with the
	/// level's HUDManager and the ObjectManager that hands out the archer and its heads.</summary>
	void Level(string name, Action<SceneSetup> scene = null, Action build = null)
	{
		// The archer and heads are built only once per test object, so every level registered here
		// shares the same prefabs.
		if (!archer)
		{
			archer = Prefab("Archer", go =>
			{
				Archer a = go.AddComponent<Archer>();
				a.owned = true;
				a.headParent = Child(go, "HeadParent").transform;
				a.maleArmsRenderer = Child(go, "ArmsMale").AddComponent<SkinnedMeshRenderer>();
				a.femaleArmsRenderer = Child(go, "ArmsFemale").AddComponent<SkinnedMeshRenderer>();
			});
			heads = Enumerable.Range(0, 5).Select(i => Prefab("Head" + i, h => h.AddComponent<ArcherHead>())).ToArray();
		}
		EngineLoop.RegisterLevel(name, () =>
		{
			// build runs before SceneSetup is made, so objects it creates and the variables it
			// assigns are ready when scene is invoked; the pause and end tests rely on this to
			// hand their camera spots to SceneSetup.
			build?.Invoke();
			Build("SceneSetup", go =>
			{
				go.AddComponent<HUDManager>();
				ObjectManager objects = go.AddComponent<ObjectManager>();
				objects.archerNormal = archer;
				objects.heads = heads;
				SceneSetup setup = go.AddComponent<SceneSetup>();
				setup.uiCamera = Child(go, "UICamera").AddComponent<Camera>();
				// scene runs last, after the HUD manager, object manager and UI camera exist, so
				// its settings overwrite the defaults.
				scene?.Invoke(setup);
			});
		});
	}

	SceneSetup Load(string name, Action<SceneSetup> scene = null, Action build = null)
	{
		Level(name, scene, build);
		// The one frame after loading lets the new scene's components start, so CurrentSceneSetup
		// is the freshly loaded one.
		Application.LoadLevel(name);
		Frames(1);
		return SceneSetup.CurrentSceneSetup;
	}

	[Theory]
	[InlineData(false, 0.2f)]
	[InlineData(true, 0.8f)]
	public void OptionsApplyAndSaveEachSettingAndItIsBackAtTheNextStart(bool on, float level)
	{
		// One sensor is reported, so resetting the direction has a sensor 0 whose reset appears in
		// the debug log.
		OVRDevice.SensorCount = 1;
		StartGame();
		Options o = OpenOptions();
		Assert.True(o.panelCharacter.activeSelf && !o.panelDisplay.activeSelf);
		// Clicks once, then again only if the box still differs from on, so each box ends at on
		// whatever state it started in.
		void Tick(UIToggle box) { Click(box.gameObject); if (box.value != on) Click(box.gameObject); }
		// The row path switches the options tab before any box is ticked; Row("Sound") with no
		// boxes only switches tabs.
		void Row(string row, params UIToggle[] boxes) { Click("UI Root/Camera/OptionsPanel/" + row); Array.ForEach(boxes, Tick); }
		Row("Display", o.vsyncCheckbox, o.ssaoCheckbox, o.lightShaftCheckbox, o.aaCheckbox, o.controlsHelpCheckbox, o.windowCheckbox);
		Assert.True(o.panelDisplay.activeSelf && !o.panelCharacter.activeSelf);
		Row("Rift", o.useRiftCheckbox, o.superSamplingCheckbox, o.superSamplingCheckbox1_5, o.chromaticAberrationCheckbox);
		Click(o.riftContents.transform.Find("ResetDirection").gameObject);
		Row("Controls", o.easyWristsCheckbox, o.altInputCheckbox, o.razerHydraAltCheckbox, o.razerHydraCheckbox);
		// The sensitivity sliders stay in the Controls tab, which is still open after the last Row
		// call.
		Array.ForEach(new[] { o.sensMouseArchery, o.sensMouseZoccer, o.sensControllerArchery, o.sensControllerZoccer }, s => Drag(s, level));
		Row("Sound");
		Drag(o.masterVolumeSlider, level);
		Drag(o.musicVolumeSlider, level);
		Frames(1);

		Assert.Equal(on ? 1 : 0, QualitySettings.vSyncCount);
		Assert.Equal(on, OnMainCamera<SSAOEffect>().enabled);
		Assert.Equal(on, OnMainCamera<SunShafts>().enabled);
		Assert.Equal(on, SceneSetup.ShowControls);
		Assert.Equal(!on, Screen.fullScreen);
		Assert.Equal(1060, Screen.height); // a window at the full height leaves room for its title bar, kept back in full screen
		Assert.Equal(level, AudioListener.volume, 3);
		Assert.Equal(level, MusicManager.MusicVolume, 3);
		// The slider maps 0 to 1 onto 0.25 to 3 for the archery mouse: level 0.2 gives 0.25 + 2.75
		// × 0.2 = 0.8, level 0.8 gives 2.45.
		Assert.Equal(Mathf.Lerp(0.25f, 3f, level), ControlManager.MouseSensitivityArcher, 3);
		// Controller sensitivity runs from 0.5 to 3 instead: level 0.2 gives 1.0, level 0.8 gives
		// 2.5.
		Assert.Equal(Mathf.Lerp(0.5f, 3f, level), ControlManager.ControllerSensitivityZoccer, 3);
		Assert.Equal(on, ControlManager.ScreenRelativeWrists);
		Assert.Equal(on, ControlManager.UseAlternateInput);
		// When on, both control boxes are ticked, the alternate one first; the mode then follows
		// the last box ticked.
		Assert.Equal(on ? ControlManager.ControlMode.Hydra : ControlManager.ControlMode.PC, ControlManager.controlMode);
		Assert.Equal(on, o.razerHydraAltCheckbox.gameObject.activeSelf);
		Assert.Equal(on, ControlManager.HardHydraMode);
		Assert.False(o.superSamplingCheckbox.value); // 1.5x unticks 2x
		OVRCameraController rift = Seen<CameraManager>("CameraRig").riftController;
		// With on, the 2x box is ticked before the 1.5x box, so 1.5 is the scale that remains.
		Assert.Equal(on ? 1.5f : 1f, rift.ScaleRenderTarget);
		Assert.Equal(on, rift.ChromaticAberration);
		Assert.Equal(on ? CameraManager.CameraMode.Oculus : CameraManager.CameraMode.Standard, CameraManager.CurrentCameraMode);
		Assert.Contains("OVRDevice: orientation of sensor 0 reset", Debug.Lines);
		Click("UI Root/Camera/OptionsPanel/Back");
		// Back fades the options out over the same 35 frames that OpenOptions waits for the fade
		// in.
		Frames(35);
		// The scene panel's own headset button sets the camera back to Standard, even after the
		// options turned the headset mode on.
		Click("UI Root/Camera/ScenePanel/Rift");
		Assert.Equal(CameraManager.CameraMode.Standard, CameraManager.CurrentCameraMode);

		// After a restart only saved settings remain, so the checks below show which choices
		// persist.
		Restart();
		StartGame();
		Assert.All(new[] { AudioListener.volume, MusicManager.MusicVolume }, v => Assert.Equal(level, v, 3)); // applied at the start, before the options open
		o = OpenOptions();
		// The 2x box is left out because ticking 1.5x unticked it; the headset and control mode
		// boxes are also not checked after the restart.
		Assert.All(new[] { o.vsyncCheckbox, o.ssaoCheckbox, o.lightShaftCheckbox, o.aaCheckbox, o.controlsHelpCheckbox, o.windowCheckbox,
			o.easyWristsCheckbox, o.altInputCheckbox, o.superSamplingCheckbox1_5, o.chromaticAberrationCheckbox }, box => Assert.Equal(on, box.value));
		Assert.All(new[] { o.masterVolumeSlider, o.musicVolumeSlider, o.sensMouseArchery, o.sensMouseZoccer, o.sensControllerArchery,
			o.sensControllerZoccer }, slider => Assert.Equal(level, slider.value, 3));
		Assert.Equal(on ? 1 : 0, QualitySettings.vSyncCount);
		// Only the zoccer controller value was checked before the restart; here the archery one
		// shows that slider was saved too.
		Assert.Equal(Mathf.Lerp(0.5f, 3f, level), ControlManager.ControllerSensitivityArcher, 3);
		Assert.Equal(on, ControlManager.UseAlternateInput);
		Assert.Equal(on, OnMainCamera<SunShafts>().enabled);
		Assert.Equal(on ? 1.5f : 1f, Seen<CameraManager>("CameraRig").riftController.ScaleRenderTarget);
	}

	[Theory]
	[InlineData(2, "Will/iam\\Tell;", "WilliamTell")]
	[InlineData(7, "AFarTooLongNameForTheScoreboard", "AFarTooLongNameForTheScor")]
	[InlineData(1, "", "")]
	public void CharacterChoicesAreSavedAndReachThePlayerArcher(int nextHeads, string typed, string kept)
	{
		StartGame();
		Load("Targets", build: () => Build("ArcherSpawn"));
		Options o = null;
		// The panel is built inside the level because the head and arm choices act on the archer
		// spawned there.
		Build("Options", go => o = StartScene.OptionsPanel(go.transform)); // the level's pause menu holds the Menu's options panel
		Frames(1);
		Archer archer = GameManager.PlayerArcher;
		void Pick(string button) { Click(o.panelCharacter.transform.Find(button).gameObject); }
		// Seven clicks from head 0 stop at head 4, the last of the five, which is why head is
		// min(nextHeads, 4).
		for (int i = 0; i < nextHeads; i++) Pick("NextHead"); // past the last head it stays there
		Pick("PreviousArm"); // already the first arms: nothing to do
		Pick("NextArm");
		Click(o.armColours[3].gameObject);
		// A second click on the same colour leaves colour 3 chosen, as the saved ArmColour of 3
		// confirms after the restart.
		Click(o.armColours[3].gameObject); // the box stays ticked
		Click(o.trailColours[5].gameObject);
		// The first case expects '/', '\' and ';' to be stripped; the second case expects the name
		// cut to its first 25 characters.
		o.playerNameInput.value = typed;
		// Two frames let the input field filter the text and pass the name on to the network
		// manager.
		Frames(2);

		int head = Math.Min(nextHeads, 4);
		Assert.Equal("Head" + head + "(Clone)", archer.head.name);
		// Exactly one head sprite is lit, the one for the chosen head.
		Assert.Equal(new[] { head }, Enumerable.Range(0, 5).Where(i => o.headSprites[i].enabled));
		Assert.True(o.armSprites[1].activeSelf && !o.armSprites[0].activeSelf);
		Assert.True(archer.femaleArmsRenderer.enabled && !archer.maleArmsRenderer.enabled);
		// Arm type 1 selects the female renderer, and colour 3 picks the matching material, named
		// ArmsFemale3.
		Assert.Equal("ArmsFemale3", archer.armsRenderer.sharedMaterial.name);
		Assert.True(o.armFemaleSprites[3].enabled && !o.armFemaleSprites[0].enabled);
		Assert.Equal(5, archer.trailColour);
		Assert.Equal(kept, o.playerNameInput.value);
		Assert.Equal(kept, TNManager.playerName);

		Restart();
		StartGame();
		Assert.Equal(new[] { head, 1, 3, 5 }, new[] { Archer.HeadType, Archer.ArmType, Archer.ArmColour, Archer.ArrowColour });
		Assert.Equal(kept == "" ? Steam.UserName : kept, GameManager.PlayerName); // an empty name takes the Steam name
	}

	[Theory]
	[InlineData(KeyCode.Escape, 10f)]
	[InlineData(KeyCode.JoystickButton1, 500f)]
	public void CreditsRollUpAndTheBackKeyReturnsToTheMenu(KeyCode back, float speed)
	{
		Credits roll = null;
		// Registered before the game starts so the credits button has a level to load; roll is set
		// when the level builds.
		Level("Credits", build: () => Build("Credits", go =>
		{
			roll = go.AddComponent<Credits>();
			roll.speed = speed;
			roll.leftAnchor = Child(go, "Anchor-Left").transform;
			roll.rightAnchor = Child(go, "Anchor-Right").transform;
		}));
		StartGame();
		Click(OpenOptions().creditsButton);
		Assert.Equal("Credits", Application.loadedLevelName);
		Frames(50);
		// The roll starts at -1000 and is expected to rise by speed over these 50 frames: -990 at
		// speed 10, -500 at 500.
		Assert.Equal(-1000f + speed, roll.transform.localPosition.y, 2);
		Frames(60);
		// After 110 frames the rise is 2.2 × speed, clamped at 0: -978 at speed 10, while 500
		// would reach 100, so the expected value is 0.
		Assert.Equal(Math.Min(0f, -1000f + 2.2f * speed), roll.transform.localPosition.y, 2); // at 500 the roll has ended

		Input.SetKey(back, true);
		// Two frames with the key held check that leaving waits for the release, not the press.
		Frames(2);
		Assert.Equal("Credits", Application.loadedLevelName); // held, not yet let go
		Input.SetKey(back, false);
		Frames(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale); // Escape in the credits does not pause the game
	}

	[Theory]
	[InlineData(0f, 0.5f)]
	[InlineData(0.5f, 0.25f)]
	[InlineData(0f, 0.5f, 1)]
	public void MusicFollowsItsVolumeAlternatesItsClipsAndImpactSoundsRefill(float delay, float volume, int clips = 2)
	{
		// Both clips are 0.8 long; the source's 0.8 volume is the base that the music volume
		// scales.
		AudioClip first = new AudioClip("Theme", 0.8f), second = new AudioClip("Theme2", 0.8f);
		AudioSource source = null;
		Level("Targets", build: () => Build("Music", go =>
		{
			source = go.AddComponent<AudioSource>();
			source.clip = first;
			source.volume = 0.8f;
			Music music = go.AddComponent<Music>();
			// With clips = 1 only the first clip is cycled, so the alternation check below expects
			// first again.
			music.cycleClips = new[] { first, second }.Take(clips).ToArray(); // one clip plays again
			music.delayStart = delay;
		}));
		StartGame();
		Options o = OpenOptions();
		Click("UI Root/Camera/OptionsPanel/Sound");
		Drag(o.musicVolumeSlider, volume);
		Click("UI Root/Camera/OptionsPanel/Back");
		Frames(35);
		Click("Targets");
		Frames(19);
		// The source's 0.8 base is scaled by the slider: 0.5 gives 0.4 and 0.25 gives 0.2.
		Assert.Equal(0.8f * volume, source.volume, 3);
		Assert.Equal(delay == 0f, source.isPlaying); // a delayed start is still silent
		Frames(35);
		AudioClip playing = source.clip;
		Assert.True(source.isPlaying);
		Frames(50);
		Assert.True(source.isPlaying);
		// After these frames the clip has changed: from first to second when there are two clips,
		// otherwise back to first.
		Assert.Equal(playing == first && clips == 2 ? second : first, source.clip);

		ImpactEffects.NumAllowedSounds = 2; // eight impact sounds have just played
		// Counts frames until the value changes, giving up after 100 so a counter that never moves
		// cannot hang the test.
		int Until(int value) { int n = 0; while (ImpactEffects.NumAllowedSounds == value && n < 100) { Frames(1); n++; } return n; }
		Until(2);
		// One refill step adds five, from 2 to 7.
		Assert.Equal(7, ImpactEffects.NumAllowedSounds);
		// The next step takes about 50 frames and stops at 10, not 12.
		Assert.InRange(Until(7), 49, 51);
		Assert.Equal(10, ImpactEffects.NumAllowedSounds); // five a second, up to ten
	}

	[Theory]
	[InlineData(KeyCode.Escape, false)]
	[InlineData(KeyCode.JoystickButton7, true)]
	public void HUDPanelsAndWidgetsFollowTheGameState(KeyCode pause, bool multiplayer)
	{
		// Gamepad mode is taken from the pause key, which decides which pause hints are expected.
		bool pad = pause == KeyCode.JoystickButton7;
		StartGame();
		GameObject hud = Prefab("HUD", go =>
		{
			go.AddComponent<UIPanel>();
			go.AddComponent<HUDAssignPanel>().scene = true;
			Child(go, "Paused").AddComponent<UILabel>().gameObject.AddComponent<HUDShowCriteria>().paused = true;
			Child(go, "PadPrompt").AddComponent<UISprite>().gameObject.AddComponent<HUDShowCriteria>().gamepad = true;
			GameObject restart = Child(go, "Restart");
			restart.AddComponent<UISprite>();
			restart.AddComponent<UIButton>();
			restart.AddComponent<BoxCollider>();
			restart.AddComponent<HUDShowCriteria>().pausedOrLevelComplete = true;
			restart.AddComponent<HUDShowCriteriaMP>();
			Child(go, "Legend").AddComponent<UISprite>().gameObject.AddComponent<HUDShowCriteriaZoccer>();
			Child(go, "LegendColourblind").AddComponent<UISprite>().gameObject.AddComponent<HUDShowCriteriaZoccer>().colourblind = true;
			Child(go, "NockHelp").AddComponent<UILabel>().gameObject.AddComponent<SetNockHelpLabel>();
			ControlSpecificWidgets hints = go.AddComponent<ControlSpecificWidgets>();
			hints.introScreenPCWidgets = Many<UISprite>(go, "IntroPC", 1);
			hints.gamePCWidgets = Many<UISprite>(go, "GamePC", 1);
			hints.pauseScreenPCWidgets = Many<UISprite>(go, "PausePC", 1);
			hints.pauseScreenGamepadWidgets = Many<UISprite>(go, "PausePad", 1);
			foreach (string side in new[] { "Anchor-Left", "Anchor-Right" })
			{
				GameObject anchor = Child(go, side);
				foreach (string joint in new[] { "Wrist", "Elbow", "Shoulder" })
					Child(anchor, "Label-" + joint).AddComponent<UILabel>().gameObject.AddComponent<GamepadLabel>();
			}
		});
		GameObject controls = Prefab("Controls", go => { go.AddComponent<UIPanel>(); go.AddComponent<HUDAssignPanel>().controls = true; go.AddComponent<ControlsPanel>(); });
		GameObject options = Prefab("Options", go => { go.AddComponent<UIPanel>(); go.AddComponent<HUDAssignPanel>().options = true; });
		// All three panels are built from prefabs before loading so SceneSetup copies them into
		// the level; multiplayer uses a deathmatch level so restart can be checked as missing.
		Load(multiplayer ? "MPDeathmatch" : "Targets", s => { s.multiplayer = multiplayer; s.uiPanels = new[] { hud, controls, options }; }, () => Build("ArcherSpawn"));
		// These frames cover the panels' fade in, after which both scene and controls panels are
		// fully shown and the options panel is off.
		Frames(35);
		UIWidget paused = Seen<UIWidget>("Paused"), prompt = Seen<UIWidget>("PadPrompt"), restartSprite = Seen<UIWidget>("Restart");
		UILabel nock = Seen<UILabel>("NockHelp");
		Assert.Equal(1f, HUDManager.ScenePanel.alpha);
		Assert.Equal(1f, HUDManager.ControlsPanel.alpha);
		Assert.False(HUDManager.OptionsPanel.gameObject.activeSelf);
		Assert.True(Seen<UIWidget>("IntroPC0").enabled);
		// During the intro only the intro hint shows; pause, prompt, restart, nock help and game
		// hints are all hidden.
		Assert.False(paused.enabled || prompt.enabled || restartSprite.enabled || nock.enabled || Seen<UIWidget>("GamePC0").enabled);

		Press(KeyCode.Return); // skips the intro
		Assert.True(Seen<UIWidget>("GamePC0").enabled && !Seen<UIWidget>("IntroPC0").enabled);
		Assert.True(Seen<UIWidget>("Legend").enabled && !Seen<UIWidget>("LegendColourblind").enabled);
		ZoccerScene.Colourblind = true; // as ZoccerScene.SetColourblind does when its box is ticked
		// The message makes the legends update at once, without a frame step.
		MessageManager.SendMessage("ColourblindChange");
		Assert.True(Seen<UIWidget>("LegendColourblind").enabled && !Seen<UIWidget>("Legend").enabled);
		if (!multiplayer)
		{
			// The bumper is held for one frame; on release the right elbow label is shown instead
			// of the wrist label.
			Input.SetButton("RightBumper", true);
			Frames(1);
			Input.SetButton("RightBumper", false);
			Assert.True(HUDManager.RightElbowLabel.activeSelf && !HUDManager.RightWristLabel.activeSelf);
			Frames(50);
			Assert.False(HUDManager.RightElbowLabel.activeSelf); // it hides itself after a second
			HUDManager.ShowNockHelpLabel(); // as the bow does for an arrow too far from the string
			Assert.True(nock.enabled);
			Frames(1);
			Assert.False(nock.enabled); // the archer's next frame hides it
		}

		// The pause widgets below react in the same frames that Press steps.
		Press(pause);
		Assert.True(paused.enabled);
		Assert.Equal(pad, prompt.enabled);
		Assert.Equal(pad, Seen<UIWidget>("PausePad0").enabled);
		Assert.Equal(!pad, Seen<UIWidget>("PausePC0").enabled);
		Assert.Equal(!multiplayer, restartSprite.enabled); // multiplayer offers no restart
		Assert.Equal(!multiplayer, restartSprite.GetComponent<UIButton>().isEnabled);
		Assert.Equal(!multiplayer, restartSprite.GetComponent<BoxCollider>().enabled);

		// The options button on the controls panel swaps both visible panels for the options panel
		// after its fade.
		GameObject.Find("Controls(Clone)").SendMessage("OptionButton");
		Frames(35);
		Assert.Equal(1f, HUDManager.OptionsPanel.alpha);
		Assert.False(HUDManager.ScenePanel.gameObject.activeSelf || HUDManager.ControlsPanel.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(KeyCode.Return, KeyCode.Escape, KeyCode.Return, null, "Menu")]
	[InlineData(KeyCode.JoystickButton1, KeyCode.JoystickButton7, KeyCode.Backspace, null, "Berserker")]
	[InlineData(KeyCode.Return, KeyCode.Escape, KeyCode.None, "ButtonMenu", "Menu")]
	[InlineData(KeyCode.JoystickButton1, KeyCode.JoystickButton7, KeyCode.None, "ButtonRestartLevel", "Berserker")]
	public void PauseResumeAndLeaveTheLevel(KeyCode skip, KeyCode pause, KeyCode leaveKey, string leaveButton, string expected)
	{
		StartGame();
		Transform spot = null;
		GameObject shown = null;
		ControlsPanel controls = null;
		SceneSetup first = Load("Berserker", s => { s.pausePosition = spot; s.showWhenPaused = new[] { shown }; }, () =>
		{
			Build("ArcherSpawn");
			spot = Build("PauseCamera").transform;
			shown = Hidden("PauseMenu");
			controls = Build("Controls", go => go.AddComponent<ControlsPanel>()).GetComponent<ControlsPanel>();
		});
		// Each case leaves either by a controls panel message or by a key; KeyCode.None is never
		// pressed because those cases always have a button.
		void Leave() { if (leaveButton != null) controls.SendMessage(leaveButton); else Press(leaveKey); Frames(1); }

		Press(skip);
		Assert.True(SceneSetup.GameplayStarted);
		Press(pause);
		// Time scale is zero while paused, yet the camera still moves to the pause spot a frame
		// after the press.
		Frames(1); // the camera moves a frame later
		Assert.Equal(0f, Time.timeScale);
		Assert.Same(spot, CameraManager.CameraBase.parent);
		Assert.True(shown.activeSelf);
		Assert.Equal(pause == KeyCode.JoystickButton7, Screen.lockCursor); // the mouse is freed unless a gamepad is in use

		controls.SendMessage("ButtonBackToGame");
		Frames(1);
		Assert.Equal(1f, Time.timeScale);
		// Resuming puts the camera back on the player archer and hides the pause menu again.
		Assert.Same(GameManager.PlayerArcher.transform, CameraManager.CameraBase.parent);
		Assert.False(shown.activeSelf);
		Leave(); // while playing: nothing happens
		Assert.Same(first, SceneSetup.CurrentSceneSetup);

		Press(pause);
		Leave();
		Assert.Equal(expected, Application.loadedLevelName);
		// A new SceneSetup shows the level was really reloaded, even when expected names the same
		// Berserker level.
		Assert.NotSame(first, SceneSetup.CurrentSceneSetup);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(SceneSetup.Paused);
		Assert.Equal(expected == "Menu", SceneSetup.GameplayStarted); // the Menu starts at once, the level again from its intro
	}

	[Theory]
	[InlineData("WonLevel", "LevelWon_Berserker")]
	[InlineData("LostLevel", "LevelLost_Berserker")]
	public void WinningOrLosingMovesTheCameraShowsTheEndAndCountsTheStat(string message, string stat)
	{
		StartGame();
		Transform won = null, lost = null;
		GameObject wonText = null, lostText = null, playing = null;
		Load("Berserker", s =>
		{
			// Starting at once skips the intro, so the win or loss message arrives during play.
			s.startsImmediately = true;
			s.winCameraPosition = won;
			s.loseCameraPosition = lost;
			// won and the other variables are still null when this runs; they are read only after
			// build has assigned them, because build runs before this delegate.
			s.showWhenWon = new[] { wonText, null }; // an empty slot is skipped
			s.hideWhenWon = new[] { playing, null };
			s.showWhenLost = new[] { lostText, null };
			s.hideWhenLost = new[] { playing, null };
		}, () =>
		{
			Build("ArcherSpawn");
			won = Build("WinCamera").transform;
			lost = Build("LoseCamera").transform;
			wonText = Hidden("YouWin");
			lostText = Hidden("YouLose");
			playing = Build("GameHUD");
		});
		// A frame for the level to start before the result message is sent.
		Frames(1);
		MessageManager.SendMessage(message); // as the level's rules send it
		Frames(1);

		bool win = message == "WonLevel";
		Assert.Same(win ? won : lost, CameraManager.CameraBase.parent);
		Assert.Equal(win, wonText.activeSelf);
		Assert.Equal(!win, lostText.activeSelf);
		Assert.False(playing.activeSelf);
		SteamStats steam = (SteamStats)Stats.SteamsStats;
		// Both the level play count and the win or loss count are 1 after a single finish.
		Assert.Equal(1, steam.Ints["Level_Berserker"]);
		Assert.Equal(1, steam.Ints[stat]);
		Press(KeyCode.Escape);
		Assert.False(SceneSetup.Paused); // a finished level does not pause

		// Return on the end screen goes back to the Menu.
		Press(KeyCode.Return);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, steam.StoredInts[stat]); // uploaded as the level changes
	}
}
