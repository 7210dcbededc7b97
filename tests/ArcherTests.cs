/*
 * Builds the game's scenes by hand, drives them through the test doubles for Input, SixenseInput
 * and OVRDevice, and checks the archer, its arrows, the camera rig, the control mode and the
 * recorded Steam stats. StartScene must run first: it makes the objects kept across loads, the
 * camera rig and the prefabs, and Level reads those prefabs into ObjectManager. Inside StartScene
 * the arrow prefab is made before the archer prefabs, because they store arrowPrefab's game
 * object. A test changes prefabs or options between StartScene and Level, runs a frame, then reads
 * the spawned archer from GameManager.PlayerArcher.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using CS = Archer.ControlState;
using AS = Archer.ActivityState;

/// <summary>The archer, its input devices and the camera rig, in levels built as their scenes hold them.</summary>
public class ArcherTests : GameTest
{
	Transform assets; // prefabs: an inactive holder kept across loads, so they never wake and each Instantiate makes a live copy
	GameObject[] prefabs; // normal archer, Hydra archer, head, explosion, hit text
	/// <summary>
	/// The Arrow on the arrow prefab, which both archer prefabs point at; ArrowImpact sets its
	/// explode flag after StartScene and before Level, so the archer spawned in that level shoots
	/// that kind of arrow.
	/// </summary>
	Arrow arrowPrefab;
	/// <summary>
	/// Set anew by each StartScene; tests compare its transform with the level's camera markers and
	/// the archer's eyes, and read the Rift cameras and fade quad from it.
	/// </summary>
	CameraManager rig;

	/// <summary>
	/// Every part of the hand-built scenes goes through this, so the offsets passed here are the
	/// positions the assertions later depend on, such as the quiver at height 1.85.
	/// </summary>
	static GameObject Part(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Copies states into requiredControlStates and allowed into allowedActivityStates, limits both
	/// rotation axes to -90..90 degrees and gives both axes the same move speed.
	/// </summary>
	static BodyJoint Limb(GameObject g, Archer a, CS states, Vector3 axisX, Vector3 axisY, float speed, params AS[] allowed)
	{
		BodyJoint j = g.AddComponent<BodyJoint>();
		j.parentArcher = a; j.requiredControlStates = states; j.rotationAxisX = axisX; j.rotationAxisY = axisY; j.allowedActivityStates = allowed;
		j.minRotationXAngle = j.minRotationYAngle = -90; j.maxRotationXAngle = j.maxRotationYAngle = 90;
		j.rotationXMoveSpeed = j.rotationYMoveSpeed = speed;
		return j;
	}

	/// <summary>The archer prefab: the left wrist holds the bow (string 0.15 behind the grip), the right shoulder swings the hand up to the quiver for an arrow.</summary>
	GameObject ArcherPrefab(bool hydra)
	{
		// Made under the inactive assets holder, so the prefab's own components never run; only
		// the copies Instantiate makes do.
		GameObject root = Part(hydra ? "ArcherHydra" : "Archer", assets);
		Archer a = root.AddComponent<Archer>();
		a.owned = true;
		a.arrowPrefab = arrowPrefab.gameObject;
		a.eyeCameraTransform = Part("Eyes", root.transform, 0, 1.6f, 0).transform;
		a.headParent = Part("HeadParent", root.transform, 0, 1.6f, 0).transform;
		CapsuleCollider body = Part("Body", root.transform, 0, 1, 0).AddComponent<CapsuleCollider>();
		body.radius = 0.25f;
		a.livingColliders = new Collider[] { body };
		GameObject arms = Part("Arms", root.transform);
		a.armsAnimator = arms.AddComponent<Animator>();
		a.maleArmsRenderer = arms.AddComponent<SkinnedMeshRenderer>();
		// The bow hand sits 0.6 ahead at height 1.4. HydraCalibratesAndItsHandsDriveTheArms
		// expects the left IK goal at (0, 1.5, 0.6), 0.1 above this point, once the left
		// controller's Position is 100 on y.
		BodyJoint leftWrist = Limb(Part("LeftWrist", root.transform, 0, 1.4f, 0.6f), a, CS.LeftArm | CS.Wrist, Vector3.up, Vector3.right, 20, AS.Normal, AS.ArrowNocked);
		GameObject bowObject = Part("Bow", leftWrist.transform);
		Bow bow = bowObject.AddComponent<Bow>();
		bow.bowDrawAnimator = bowObject.AddComponent<Animator>();
		bow.bowDrawAnimationName = "Draw";
		bow.drawSound = bowObject.AddComponent<AudioSource>();
		bow.shootSound = bowObject.AddComponent<AudioSource>();
		bow.arrowGuide = Part("ArrowGuide", bowObject.transform).transform;
		bow.stringCenter = Part("StringCenter", bowObject.transform, 0, 0, -0.15f).transform;
		bow.stringRopeAttachment = Part("StringRope", bowObject.transform, 0, 0, -0.15f).transform;
		a.currentWeapon = bow;
		// With the hand 0.45 ahead of this shoulder at (0, 1.4, 0), turning that offset by -90
		// degrees about the right axis lifts it to (0, 1.85, 0), the centre of the quiver zone
		// made below.
		BodyJoint shoulder = Limb(Part("RightShoulder", root.transform, 0, 1.4f, 0), a, CS.RightArm | CS.ShoulderMove, Vector3.right, Vector3.up, 45, AS.Normal);
		shoulder.movesToGetArrow = true; shoulder.rotationXForGettingArrow = -90; shoulder.rotationXAutoMoveSpeed = 900;
		a.rightArmBase = shoulder.transform;
		// At rest the hand is at (0, 1.4, 0.45), the bow's StringCenter point (grip at 0.6, string
		// 0.15 behind), so an arrow brought back from the quiver lands on the string.
		BodyJoint hand = Limb(Part("RightHand", shoulder.transform, 0, 0, 0.45f), a, CS.RightArm | CS.Wrist, Vector3.up, Vector3.right, 20, AS.Normal);
		a.arrowAttachPoint = Part("ArrowAttach", hand.transform).transform;
		a.rightHandGrabZone = Part("Quiver", root.transform, 0, 1.85f, 0).AddComponent<SphereCollider>();
		a.rightHandGrabZone.radius = 0.15f; a.rightHandGrabZone.isTrigger = true;
		// The controller objects sit at the rest points of the bow wrist (0.6 ahead) and the
		// drawing hand (0.45 ahead), so an untouched controller leaves each hand where the joints
		// put it.
		if (hydra)
		{
			a.leftHandController = Part("LeftHydraHand", root.transform, 0, 1.4f, 0.6f).AddComponent<SixenseHandController>();
			a.rightHandController = Part("RightHydraHand", root.transform, 0, 1.4f, 0.45f).AddComponent<SixenseHandController>();
			a.leftHandController.Hand = SixenseHands.LEFT; a.rightHandController.Hand = SixenseHands.RIGHT;
			a.rightHand = a.rightHydraHand = a.rightHandController.transform;
			// Replaces the attach point made on the joint hand above: in this prefab the arrow
			// follows the right controller's transform.
			a.arrowAttachPoint = Part("ArrowAttach", a.rightHand).transform;
			// HydraArms gets the joint hands as leftHand and rightHand and the controller
			// transforms as their copies; the Hydra test checks the arms' right IK goal against
			// the right controller's position.
			HydraArms ik = arms.AddComponent<HydraArms>();
			ik.parentArcher = a; ik.leftHand = leftWrist.transform; ik.rightHand = hand.transform;
			ik.leftCopy = a.leftHandController.transform; ik.rightCopy = a.rightHand;
		}
		return root;
	}

	/// <summary>The start scene: Steam, ControlManager and the camera rig (with the Rift's camera pair and a fade quad), and the prefabs.</summary>
	void StartScene()
	{
		// Made inactive before anything is parented to it and kept across level loads, so the
		// prefabs stay usable after Application.LoadLevel in the menu and media-mode tests.
		assets = new GameObject("Assets").transform;
		assets.gameObject.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(assets);
		UnityEngine.Object.DontDestroyOnLoad(Build("Steam", g => g.AddComponent<Stats>()));
		Stats.Instance.Init();
		UnityEngine.Object.DontDestroyOnLoad(Build("ControlManager", g => g.AddComponent<ControlManager>()));
		rig = Build("CameraRig", g =>
		{
			CameraManager c = g.AddComponent<CameraManager>();
			c.mainCamera = Part("Main Camera", g.transform).AddComponent<Camera>();
			c.riftController = Part("OVRCameraController", g.transform).AddComponent<OVRCameraController>();
			c.leftRiftCamera = Part("CameraLeft", c.riftController.transform).AddComponent<Camera>();
			c.rightRiftCamera = Part("CameraRight", c.riftController.transform).AddComponent<Camera>();
			// The fade quad sits 0.2 in front of the rig with its own material;
			// CameraRigGoesToMarkersAndTheArcherAndFades follows the fade through that material's
			// alpha.
			MeshRenderer fade = Part("Fade", g.transform, 0, 0, 0.2f).AddComponent<MeshRenderer>();
			fade.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			c.fadeRenderers = new Renderer[] { fade };
		}).GetComponent<CameraManager>();

		GameObject arrow = Part("Arrow", assets);
		arrow.AddComponent<Rigidbody>();
		// The shaft box runs from the arrow's origin to 0.6 ahead of it. ArrowImpact places the
		// target's face at z 9.95 and looks for a stuck arrow's origin between 9.3 and 9.7, so
		// part of that length reaches the face.
		BoxCollider shaft = arrow.AddComponent<BoxCollider>();
		shaft.center = new Vector3(0, 0, 0.3f); shaft.size = new Vector3(0.02f, 0.02f, 0.6f);
		arrowPrefab = arrow.AddComponent<Arrow>();
		arrowPrefab.rendererObject = Part("Mesh", arrow.transform);
		arrowPrefab.rendererObject.AddComponent<MeshRenderer>();
		Part("Trail", arrow.transform).AddComponent<TrailRenderer>();
		arrowPrefab.flyAudio = arrow.AddComponent<AudioSource>();
		GameObject head = Part("Head", assets);
		// The head's only renderer is the one hideWhenSelf lists; the camera-rig test uses it to
		// tell whether the player's own head is shown.
		ArcherHead h = head.AddComponent<ArcherHead>();
		h.hideWhenSelf = new Renderer[] { head.AddComponent<MeshRenderer>() };
		h.colliders = new Collider[] { head.AddComponent<SphereCollider>() };
		((SphereCollider)h.colliders[0]).radius = 0.12f;
		GameObject text = Part("HitText", assets);
		text.AddComponent<TextMesh>(); text.AddComponent<TextMeshText>();
		// Order matters: Level reads index 0 as the normal archer, 1 as the Hydra archer, 2 as the
		// head, 3 as the explosion and 4 as the hit text.
		prefabs = new[] { ArcherPrefab(false), ArcherPrefab(true), head, Part("Explosion", assets), text };
	}

	/// <summary>A level: ObjectManager, the nock-help label, the archer's spawn point and SceneSetup (which spawns the archer on its first frame).</summary>
	SceneSetup Level(bool startsImmediately = true, Action<SceneSetup> setup = null)
	{
		Build("ObjectManager", g =>
		{
			ObjectManager m = g.AddComponent<ObjectManager>();
			m.archerNormal = prefabs[0]; m.archerHydra = prefabs[1]; m.heads = new[] { prefabs[2] };
			m.explosion = new[] { prefabs[3] }; m.targetHitText = prefabs[4];
		});
		// AimDrawAndShoot reads this label back through HUDManager.NockHelpLabel to see whether
		// the nock help shows.
		Build("NockHelp", g => { g.AddComponent<UILabel>(); g.AddComponent<SetNockHelpLabel>(); });
		Build("ArcherSpawn");
		return Build("SceneSetup", g =>
		{
			SceneSetup s = g.AddComponent<SceneSetup>();
			s.uiCamera = Part("UI Camera", g.transform).AddComponent<Camera>();
			s.startsImmediately = startsImmediately;
			// Runs after startsImmediately is set, so a test can still override it and can add
			// markers under the SceneSetup object, as the camera-rig test does.
			setup?.Invoke(s);
		}).GetComponent<SceneSetup>();
	}

	/// <summary>
	/// For tests that need nothing changed before the archer appears; the single frame is the one
	/// in which SceneSetup spawns it.
	/// </summary>
	Archer Play()
	{
		StartScene();
		Level();
		Frames(1);
		return GameManager.PlayerArcher;
	}

	/// <summary>The options panel as its prefab holds it: every toggle, slider, input and panel filled in.</summary>
	static Options OptionsPanel()
	{
		// Each public field of type GameObject gets a new child named after the field, and each
		// field whose type is a Component gets a child carrying that component; fields of other
		// types keep their defaults, so new fields on Options are filled without changing this
		// helper.
		return Build("Options", g =>
		{
			Options o = g.AddComponent<Options>();
			foreach (FieldInfo f in typeof(Options).GetFields())
				if (f.FieldType == typeof(GameObject)) f.SetValue(o, Part(f.Name, g.transform));
				else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(o, Part(f.Name, g.transform).AddComponent(f.FieldType));
		}).GetComponent<Options>();
	}

	/// <summary>
	/// The tests read Ints, Floats and Achievements from it; the cast throws InvalidCastException
	/// if Stats.SteamsStats holds any other type.
	/// </summary>
	static ManagedSteam.SteamStats Steam { get { return (ManagedSteam.SteamStats)Stats.SteamsStats; } }

	/// <summary>
	/// A 0.001 tolerance; the message shows both vectors when it fails.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

	/// <summary>
	/// Holds the key for one frame and leaves it up for one, so each tap costs two frames and the
	/// next tap starts with the key released.
	/// </summary>
	static void Tap(KeyCode key) { Input.SetKey(key, true); Frames(1); Input.SetKey(key, false); Frames(1); }

	/// <summary>Holds Fire1 until the arm has fetched an arrow from the quiver and brought it back to the string.</summary>
	static void Fetch() { Input.SetAxis("Fire1", 1); Frames(15); }

	/// <summary>
	/// The expected speeds are 50 for the full mouse draw and 25 for the right stick at 0.5, so the
	/// test expects launch speed to scale with how far the string is drawn.
	/// </summary>
	[Theory]
	[InlineData(false, 50f)] // mouse: a full draw, then Shift and the mouse turn the bow arm
	[InlineData(true, 25f)]  // gamepad: the right stick draws halfway while the left stick turns the bow arm
	public void AimDrawAndShoot(bool pad, float speed)
	{
		Archer a = Play();
		Fetch();
		Assert.True(a.hasArrow);
		// Fire2 stays held through the draw; letting go of it below is what shoots.
		Input.SetAxis("Fire2", 1);
		// Five frames of the stick at 0.5 must reach the half draw that gives 25, and the left
		// stick at 1 turns the bow arm to the +x side.
		if (pad) { Input.SetAxis("Joy-Vertical2", 0.5f); Input.SetAxis("Joy-Horizontal1", 1); Frames(5); }
		else { Input.SetAxis("Mouse Y", -5); Frames(10); Input.SetAxis("Mouse Y", 0); Input.SetKey(KeyCode.LeftShift, true); Input.SetAxis("Mouse X", 5); Frames(10); }
		// The arrow is read before the release, because the archer may take or drop its reference
		// once it shoots.
		Assert.True(a.currentWeapon.nocked);
		Arrow arrow = a.currentArrow;
		// Letting go of every key and axis releases the string; one frame later the arrow already
		// has its launch velocity.
		Input.ReleaseAll();
		Frames(1);

		Vector3 v = arrow.rigidbody.velocity;
		Assert.InRange(v.magnitude, speed - 0.5f, speed + 0.5f);
		// The turn from Shift with Mouse X, or from the left stick, has to put the flight 18 to 22
		// degrees off straight ahead and, by the next check, to the +x side.
		Assert.InRange(Vector3.Angle(Vector3.forward, v), 18f, 22f);
		Assert.True(v.x > 0);
		Frames(5);
		Assert.True(arrow.transform.position.z > 2);
		// A single shot counts one arrow and unlocks the first-shot achievement.
		Assert.Equal(1, Steam.Ints["GP_NumArrows"]);
		Assert.Contains("ACH_ShootArrow", Steam.Achievements);

		// The next arrow swung away from the string (Q and the mouse move the shoulder) is not nocked: the nock help shows.
		Fetch();
		// Q with Mouse Y moves the shoulder instead of the bow, so the fetched arrow is carried
		// away from the string before Fire2 is pressed.
		Input.SetKey(KeyCode.Q, true); Input.SetAxis("Mouse Y", 10); Frames(10);
		Input.SetKey(KeyCode.Q, false); Input.SetAxis("Mouse Y", 0); Input.SetAxis("Fire2", 1); Frames(2);
		Assert.True(a.hasArrow);
		Assert.False(a.currentWeapon.nocked);
		Assert.True(HUDManager.NockHelpLabel.enabled);
	}

	[Theory]
	[InlineData("Target")] // sticks in the round target, which scores the hit
	[InlineData("Apple")]  // an exploding arrow breaks the apple, explodes there and drops
	[InlineData("Wall")]   // DontStickArrow: it does not stick
	public void ArrowImpact(string what)
	{
		StartScene();
		// Set on the prefab before Level, so the archer that Level's first frame spawns shoots
		// exploding arrows in the Apple case only.
		arrowPrefab.explode = what == "Apple";
		Level();
		GameObject thing = Build(what, g =>
		{
			// Ten units ahead at height 1.4, the height of the bow wrist.
			g.transform.position = new Vector3(0, 1.4f, 10);
			if (what == "Target")
			{
				// A kinematic box 2 by 2 and 0.1 deep; a hit within 0.3 of its centre is the
				// innermost of the three rings and gives the BULLSEYE text checked below.
				g.AddComponent<Rigidbody>().isKinematic = true;
				g.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
				g.AddComponent<RoundTarget>().radii = new[] { 0.3f, 0.6f, 0.9f };
			}
			else if (what == "Apple") { g.AddComponent<MeshRenderer>(); g.AddComponent<SphereCollider>(); g.AddComponent<AppleChildCollider>(); }
			else { g.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.1f); g.AddComponent<DontStickArrow>(); }
		});
		// The frame in which SceneSetup spawns the archer.
		Frames(1);
		Archer a = GameManager.PlayerArcher;
		Fetch();
		Input.SetAxis("Fire2", 1); Input.SetAxis("Mouse Y", -5); Frames(10);
		Arrow arrow = a.currentArrow;
		Input.ReleaseAll();
		// Twenty frames for the arrow to cover the ten units and hit.
		Frames(20);

		// The flight distance recorded for the shot has to be close to the 10 units between archer
		// and object.
		Assert.InRange(Steam.Floats["GP_Total_ArrowDistance"], 9f, 10.5f);
		// Only the target leaves the arrow kinematic and parented to it; only the wall leaves its
		// collider on, so after the target and the apple the collider is off.
		Assert.Equal(what == "Target", arrow.rigidbody.isKinematic);
		Assert.Equal(what == "Target" ? thing.transform : null, arrow.transform.parent);
		Assert.Equal(what == "Target" ? "BULLSEYE!" : null, UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.text).FirstOrDefault());
		Assert.Equal(what == "Wall", arrow.collider.enabled);
		GameObject explosion = GameObject.Find("Explosion(Clone)");
		Assert.Equal(what == "Apple", explosion != null);
		if (what == "Apple")
		{
			Assert.False(thing.renderer.enabled);
			// The apple has a default SphereCollider, radius 0.5, centred at z 10, so its near
			// surface is at z 9.5; the explosion has to appear there.
			Assert.InRange(explosion.transform.position.z, 9.4f, 9.6f);
		}
		if (what == "Target") Assert.InRange(arrow.transform.position.z, 9.3f, 9.7f);
		// The wall's face is at z 9.95 (10 minus half of 0.1); an arrow that does not stick must
		// still end in front of it.
		if (what == "Wall") Assert.True(arrow.transform.position.z < 9.95f);
	}

	[Fact]
	public void InputDevicesSwitchTheControlMode()
	{
		StartScene();
		Level();
		UILabel mouseHint = null, padHint = null;
		Build("Hints", g =>
		{
			ControlSpecificWidgets w = g.AddComponent<ControlSpecificWidgets>();
			w.gamePCWidgets = new UIWidget[] { mouseHint = Part("MouseHint", g.transform).AddComponent<UILabel>() };
			w.gameGamepadWidgets = new UIWidget[] { padHint = Part("PadHint", g.transform).AddComponent<UILabel>() };
		});
		Options options = OptionsPanel();
		// 0.1 on the stick leaves the mode at PC while 0.6 switches it, so the switching threshold
		// lies somewhere between the two.
		Input.SetAxis("Joy-Horizontal1", 0.1f); // a stick barely off centre: not a switch
		Frames(2);
		Assert.Equal(ControlManager.ControlMode.PC, ControlManager.controlMode);
		Assert.True(mouseHint.enabled && !padHint.enabled);

		Input.SetAxis("Joy-Horizontal1", 0.6f);
		Frames(1);
		Assert.Equal(ControlManager.ControlMode.GamePad, ControlManager.controlMode);
		Assert.True(padHint.enabled && !mouseHint.enabled);
		// Switching to the gamepad is counted once in the Device_Gamepad stat.
		Assert.Equal(1, Steam.Ints["Device_Gamepad"]);

		Input.SetAxis("Joy-Horizontal1", 0); Input.SetAxis("Mouse X", 4);
		Frames(2);
		Assert.Equal(ControlManager.ControlMode.PC, ControlManager.controlMode);
		Assert.True(mouseHint.enabled && !padHint.enabled);
		// A gamepad button alone, with every axis released, also switches back to GamePad.
		Input.ReleaseAll(); Input.SetKey(KeyCode.JoystickButton0, true);
		Frames(1);
		Assert.Equal(ControlManager.ControlMode.GamePad, ControlManager.controlMode);

		// Once the Hydra option is on, even mouse movement leaves the mode at Hydra, and both hint
		// sets stay hidden.
		options.razerHydraCheckbox.value = true; options.OnRazerHydraChange(); // the options' Hydra toggle, as NGUI calls it
		Input.ReleaseAll(); Input.SetAxis("Mouse X", 4);
		Frames(2);
		Assert.Equal(ControlManager.ControlMode.Hydra, ControlManager.controlMode);
		Assert.False(mouseHint.enabled || padHint.enabled);
		Assert.Equal(1, Steam.Ints["Device_Hydra"]);
		Assert.True(options.razerHydraAltCheckbox.gameObject.activeSelf);
	}

	[Fact]
	public void HydraCalibratesAndItsHandsDriveTheArms()
	{
		StartScene();
		Options options = OptionsPanel();
		// The option is set, and a frame run, before Level, so the level spawns the Hydra archer
		// prefab, as the assertion after the spawn frame checks.
		options.razerHydraCheckbox.value = true; options.OnRazerHydraChange();
		Frames(1);
		Level();
		GameObject prompt = null, left = null, right = null;
		Build("ControlsPanel", g =>
		{
			ControlsPanel p = g.AddComponent<ControlsPanel>();
			p.hydraCalibration = prompt = Part("Calibrate", g.transform);
			p.hydraCalibrationLeft = left = Part("CalibrateLeft", g.transform);
			p.hydraCalibrationRight = right = Part("CalibrateRight", g.transform);
		});
		Frames(1);
		Archer a = GameManager.PlayerArcher;
		Assert.True(a.rightHandController); // the Hydra archer was spawned
		// Each binding state shows only the prompt for the hand being bound.
		SixenseInput.State = SixenseInput.ControllerManagerState.BIND_CONTROLLER_ONE;
		Frames(1);
		Assert.True(left.activeSelf && !right.activeSelf);
		SixenseInput.State = SixenseInput.ControllerManagerState.BIND_CONTROLLER_TWO;
		Frames(1);
		Assert.True(right.activeSelf && !left.activeSelf);
		// START on only the left controller does not end calibration: the prompt, the right-hand
		// prompt and ControlsPanel.ConfiguringHydra all stay up.
		SixenseInput.Left.Buttons = SixenseButtons.START; // one hand switched on: calibration goes on
		Frames(1);
		SixenseInput.Left.Buttons = 0;
		Frames(1);
		Assert.True(prompt.activeSelf && right.activeSelf && ControlsPanel.ConfiguringHydra);
		SixenseInput.Right.Buttons = SixenseButtons.START; // both on, while the right-hand prompt shows
		Frames(1);
		SixenseInput.Right.Buttons = 0;
		// With both controllers on and the binding state back to NONE, every prompt hides and
		// ConfiguringHydra clears.
		SixenseInput.State = SixenseInput.ControllerManagerState.NONE;
		Frames(1);
		Assert.False(prompt.activeSelf || right.activeSelf || left.activeSelf || ControlsPanel.ConfiguringHydra);

		SixenseInput.Left.Position = new Vector3(0, 100, 0);
		Frames(1);
		Near(new Vector3(0, 1.5f, 0.6f), a.armsAnimator.GetIKPosition(AvatarIKGoal.LeftHand));
		// The trigger alone, with the hand at rest far below the quiver at 1.85, must not take an
		// arrow.
		SixenseInput.Right.Buttons = SixenseButtons.TRIGGER; // away from the quiver: no arrow
		Frames(2);
		Assert.False(a.hasArrow);
		// At the scale the left-hand check shows (100 on y gives 0.1), this moves the right
		// controller from its rest point (0, 1.4, 0.45) to (0, 1.85, 0), the quiver's centre.
		SixenseInput.Right.Position = new Vector3(0, 450, -450);
		Frames(2);
		Assert.True(a.hasArrow);
		Near(a.rightHand.position, a.armsAnimator.GetIKPosition(AvatarIKGoal.RightHand));
		SixenseInput.Right.Position = Vector3.zero;
		Frames(1);
		SixenseInput.Left.Buttons = SixenseButtons.TRIGGER;
		// Back at rest and pulled 100 toward the archer, the right hand draws the nocked arrow
		// while the left trigger is held.
		SixenseInput.Right.Position = new Vector3(0, 0, -100);
		Frames(2);
		Assert.True(a.currentWeapon.nocked);
		Arrow arrow = a.currentArrow;
		// Letting go of the right trigger shoots; the expected speed matches the half-draw speed
		// of the gamepad case in AimDrawAndShoot.
		SixenseInput.Right.Buttons = 0;
		Frames(1);
		Assert.InRange(arrow.rigidbody.velocity.magnitude, 24.5f, 25.5f);
	}

	[Fact]
	public void RiftCameraAndSettingsFollowTheOptions()
	{
		// Set before StartScene, so the options panel sees one sensor and shows riftContents
		// rather than noRiftLabel.
		OVRDevice.SensorCount = 1;
		StartScene();
		Options o = OptionsPanel();
		Frames(1);
		Assert.True(o.riftContents.activeSelf && !o.noRiftLabel.activeSelf);
		// Turning the option on switches to the Oculus camera mode: the Rift controller is active,
		// the main camera is off and CurrentCamera is the left Rift camera.
		o.useRiftCheckbox.value = true; o.OnUseRiftChange();
		Frames(1);
		Assert.Equal(CameraManager.CameraMode.Oculus, CameraManager.CurrentCameraMode);
		Assert.True(rig.riftController.gameObject.activeSelf && !rig.mainCamera.gameObject.activeSelf);
		Assert.Same(rig.leftRiftCamera, CameraManager.CurrentCamera);
		o.superSamplingCheckbox1_5.value = true; o.OnSuperSampling1_5Change();
		Assert.Equal(1.5f, rig.riftController.ScaleRenderTarget);
		// The two supersampling boxes exclude each other: checking the 2x one sets a scale of 2
		// and clears the 1.5 box.
		o.superSamplingCheckbox.value = true; o.OnSuperSamplingChange();
		Assert.Equal(2f, rig.riftController.ScaleRenderTarget);
		Assert.False(o.superSamplingCheckbox1_5.value);
		o.chromaticAberrationCheckbox.value = true; o.OnChromaticAberrationChange();
		Assert.True(rig.riftController.ChromaticAberration);
		// With a sensor present, recentring logs the reset of sensor 0, which the next assertion
		// finds in Debug.Lines.
		o.ResetRiftDirection();
		Assert.Contains("OVRDevice: orientation of sensor 0 reset", Debug.Lines);
		o.useRiftCheckbox.value = false; o.OnUseRiftChange();
		Frames(1);
		Assert.True(rig.mainCamera.gameObject.activeSelf && !rig.riftController.gameObject.activeSelf);

		// The next start, with no headset: the saved settings are back on the Rift cameras; recentring does nothing.
		Restart();
		StartScene();
		o = OptionsPanel();
		Frames(1);
		// The 2x scale and the chromatic aberration chosen before Restart come back on the new
		// rig.
		Assert.Equal(2f, rig.riftController.ScaleRenderTarget);
		Assert.True(rig.riftController.ChromaticAberration);
		Assert.True(o.noRiftLabel.activeSelf && !o.riftContents.activeSelf);
		o.ResetRiftDirection();
		Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("OVRDevice"));
	}

	[Fact]
	public void CameraRigGoesToMarkersAndTheArcherAndFades()
	{
		StartScene();
		// The menu level is only registered here; pressing Return after the win loads it, and the
		// fade is checked then.
		EngineLoop.RegisterLevel("Menu", () => Build("Menu", g =>
		{
			g.AddComponent<NetConnection>();
			Menu m = g.AddComponent<Menu>();
			m.versionLabel = g.AddComponent<UILabel>(); m.serverBrowserFilterLabel = g.AddComponent<UILabel>();
		}));
		Transform intro = null, win = null;
		// startsImmediately is false so the level opens on the intro camera marker.
		Level(false, s =>
		{
			s.cameraStart = intro = Part("IntroCam", s.transform, 5, 3, -5).transform; // no pause marker in this level
			s.winCameraPosition = win = Part("WinCam", s.transform, -4, 2, 8).transform;
		});
		Frames(1);
		Archer a = GameManager.PlayerArcher;
		Renderer face = a.head.hideWhenSelf[0];
		// Before the intro is skipped the rig is at the intro marker and, from that outside view,
		// the player's own head is shown.
		Near(intro.position, rig.transform.position);
		Assert.True(face.enabled); // an external camera sees the player's own head

		Tap(KeyCode.Return); // skip the intro
		Tap(KeyCode.Escape); // pause: with no pause marker the rig stays
		Near(intro.position, rig.transform.position);
		Tap(KeyCode.Escape);
		// Within 55 frames after unpausing the rig must have moved to the archer's eyes, and the
		// head is hidden from that view.
		Frames(55);
		Near(a.eyeCameraTransform.position, rig.transform.position);
		Assert.False(face.enabled);

		MessageManager.SendMessage("WonLevel");
		Frames(10);
		// Ten frames after WonLevel the rig has left but not reached the win marker; 45 more
		// frames bring it there, and the head is shown again.
		Assert.NotEqual(win.position, rig.transform.position); // on its way
		Frames(45);
		Near(win.position, rig.transform.position);
		Assert.True(face.enabled);

		Tap(KeyCode.Return); // back to the menu: it opens black and fades in
		Renderer fade = rig.fadeRenderers[0];
		Assert.True(fade.enabled);
		// The menu opens with the fade quad almost opaque (alpha 0.9 to 1), about half faded 25
		// frames later, and the quad off after 30 more.
		Assert.InRange(fade.sharedMaterial.color.a, 0.9f, 1f);
		Frames(25);
		Assert.InRange(fade.sharedMaterial.color.a, 0.3f, 0.7f);
		Frames(30);
		Assert.False(fade.enabled);
	}

	[Fact]
	public void MediaModeInDevBuilds()
	{
		StartScene();
		// Loading the level through the registered builder, with two frames run, gives
		// SceneSetup.CurrentSceneSetup the level's UI camera that media mode hides.
		EngineLoop.RegisterLevel("Targets", () => Level());
		Application.LoadLevel("Targets");
		Frames(2);
		// Without GameManager.DevBuild key 1 does nothing; a second MediaMode object is built
		// after the flag is set.
		Build("MediaMode", g => g.AddComponent<MediaMode>()); // not a dev build: key 1 does nothing
		Tap(KeyCode.Alpha1);
		Assert.False(MediaMode.Activated);

		GameManager.DevBuild = true;
		Build("MediaMode", g => g.AddComponent<MediaMode>());
		Tap(KeyCode.Alpha1);
		Assert.False(SceneSetup.CurrentSceneSetup.uiCamera.enabled);
		Assert.Contains("Press 1 to deactivate Media Mode", GUI.Shown);
		Tap(KeyCode.Alpha2);
		// Key 2 pauses with a time scale of 0 and a second press unpauses; key 3 gives 0.5, key 4
		// gives 0.1, and a second press of 4 gives 1 again.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("PAUSED ::: Press 2 to unpause", GUI.Shown);
		Tap(KeyCode.Alpha2);
		Tap(KeyCode.Alpha3);
		Assert.Equal(0.5f, Time.timeScale);
		Tap(KeyCode.Alpha4);
		Assert.Equal(0.1f, Time.timeScale);
		Tap(KeyCode.Alpha4);
		Assert.Equal(1f, Time.timeScale);

		Tap(KeyCode.Alpha5); // free camera: the left stick flies it
		// Key 5 detaches the rig; ten frames of the left stick at 1 move it 0.55 to 0.65 forward,
		// about 0.06 a frame.
		Assert.Null(rig.transform.parent);
		Vector3 start = rig.transform.position;
		Input.SetAxis("Joy-Vertical1", 1);
		Frames(10);
		Input.ReleaseAll();
		Assert.InRange(rig.transform.position.z - start.z, 0.55f, 0.65f);
		Tap(KeyCode.Alpha5);
		// A second press of key 5 puts the rig back under the player archer's eye transform.
		Assert.Same(GameManager.PlayerArcher.eyeCameraTransform, rig.transform.parent);

		Tap(KeyCode.Alpha6);
		Tap(KeyCode.Alpha9);
		// Key 6 captures at 1x and key 9 at 4x, and the on-screen overlay must not be drawn while
		// they capture.
		Assert.Empty(GUI.Shown); // the overlay stays out of the screenshot
		Assert.Contains(Debug.Lines, l => l.StartsWith("CaptureScreenshot: SS_1x_") && l.EndsWith(".png x1"));
		Assert.Contains(Debug.Lines, l => l.StartsWith("CaptureScreenshot: SS_4x_") && l.EndsWith(".png x4"));

		Frames(1);
		// Level_Targets1 already reads 1 here; the reset button sets the line to 0 on screen and
		// removes the key from the stats.
		Assert.Contains("Level_Targets1 = 1", GUI.Shown);
		GUI.Click("Reset Stats for user");
		Frames(2);
		Assert.Contains("Level_Targets1 = 0", GUI.Shown);
		Assert.False(Steam.Ints.ContainsKey("Level_Targets1"));
	}
}
