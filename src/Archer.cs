/*
 * Drives one archer character. Each frame it reads mouse, keyboard, gamepad or Sixense Hydra
 * input, moves the arm joints through the reach, return, nock and draw states, then spawns and
 * fires arrows. Each action is mirrored to other peers through TNet remote calls. The same methods
 * both send and apply: the owned instance broadcasts joint angles on a timer, draw amounts, and
 * grab and release events, while non-owned instances apply what arrives. Copy archers listed in
 * childArchers repeat the main archer's grabs and shots relative to their own transforms. The host
 * detects arrow hits and triggers deaths, and Resurrect reverses Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TNet;

public class Archer : MonoBehaviour {
	public static float LastArrowHitTime1 = - 10;
	public static float LastArrowHitTime2 = - 10;

	private const string AnimString_HandState = "HandState";

	/// <summary>
	/// Byte identifiers passed to tnObject.Send and matched by the [TNet.RFC] attributes below.
	/// Each value must stay unique within this object and be the same on every peer, or calls reach
	/// the wrong method.
	/// </summary>
	private const byte TNetRFC_SyncJoints = 1;
	private const byte TNetRFC_SyncDraw = 2;
	private const byte TNetRFC_GrabArrow = 3;
	private const byte TNetRFC_ReleaseArrow = 4;
	private const byte TNetRFC_ReleaseDraw = 5;
	private const byte TNetRFC_SyncArcher = 6;
	private const byte TNetRFC_SyncMultiplayerSetup = 7;
	private const byte TNet_Die = 8;
	private const byte TNet_Resurrect = 9;
	private const byte TNet_SyncCharacterSettings = 10;
	private const byte TNet_KilledSomeone = 11;

	/// <summary>
	/// Arm cycle for non-Hydra input. Holding fire without an arrow moves Normal to GettingArrow.
	/// When every joint reaches the arrow, or fire is released, the state becomes ReturningArm.
	/// When every joint is back it returns to Normal. ArrowNocked lasts while a draw is held and
	/// ends when the draw runs back out or the arrow is released.
	/// </summary>
	public enum ActivityState {
		Normal,
		GettingArrow,
		ReturningArm,
		ArrowNocked,
	}

	/// <summary>
	/// Combined flag set that Update rebuilds each non-Hydra gameplay frame. The left and right
	/// sets are zeroed at the start of that block and either gain per-arm bits from the bumper
	/// selections or copy this set.
	/// </summary>
	[ControlState]
	public ControlState controlStates;
	[ControlState]
	public ControlState controlStatesLeft;
	[ControlState]
	public ControlState controlStatesRight;
	[System.Flags]
	public enum ControlState {
		RightArm = (1 << 0),
		LeftArm = (1 << 1),
		Wrist = (1 << 2),
		ElbowBend = (1 << 3),
		ArmTwist = (1 << 4),
		ShoulderMove = (1 << 5),
	};

	public ActivityState activityState;

	/// <summary>
	/// In multiplayer, Awake sets this to whether the local player owns the TNet object; otherwise
	/// it keeps its serialized value. Every sync method branches on it to decide between sending
	/// state and applying received state.
	/// </summary>
	public bool owned;
	/// <summary>
	/// Copy archers skip input handling and appearance messages, get an empty joint list, and fire
	/// only through ChildGrab and ChildFire driven by the main archer.
	/// </summary>
	public bool copyArcher;
	public bool hasArrow;
	public bool canMove;

	public GameObject arrowPrefab;
	public GameObject explodingArrowPrefab;
	public GameObject trajectoryArrowPrefab;
	public Transform arrowAttachPoint;
	public Transform bowStringAttachment;
	public float releaseDrawSpeed = 10;
	public float armSyncFrequency = 0.1f;
	/// <summary>
	/// Countdown to the next joint broadcast. Awake raises it to 5 seconds for owned archers, and
	/// Update resets it to armSyncFrequency after each send, so 0.1 gives about ten joint messages
	/// per second.
	/// </summary>
	private float timeUntilArmSync = 0.2f;

	public Transform rightArmBase;
	public Animator armsAnimator;
	private Transform armsTransform;
	public Renderer armsRenderer;
	public Renderer[] closeRenderers;

	public Weapon currentWeapon;
	public Transform eyeCameraTransform;

	public Archer testSyncArcher;

	public float forceDrawRate = 0.3f;
	public bool forceArrowGrab;
	public bool forceDraw;

	public bool canDodge;
	float dodgeAmount;
	bool dodgingRight;
	bool dodgingLeft;
	float dodgeSpeed = 4;
	private Vector3 dodgeOffset = new Vector3(1, 0, 0);

	/// <summary>
	/// Arm part that each gamepad stick drives, cycled 0 to 1 to 2 and back to 0 by the bumpers: 0
	/// selects the wrist, 1 elbow bend and twist, 2 the shoulder.
	/// </summary>
	private int joystickMovingLeft;
	private int joystickMovingRight;

	public bool inMultiplayer;
	public int multiplayerSide = 1;
	public int spawnPoint = -1;

	public bool playSounds = true;

	public bool randomArmMaterial;
	public int armMaterialIndex = 1;

	public TNet.Player owningPlayer;

	[System.NonSerialized]
	public Arrow currentArrow;

	/// <summary>
	/// Every BodyJoint below this object, collected in OnEnable. The array is empty for copy
	/// archers, so their UpdateJoints and SyncJoints loops do nothing.
	/// </summary>
	BodyJoint[] childJoints;

	[System.NonSerialized]
	public Transform thisTransform;

	[System.NonSerialized]
	public TNObject tnObject;

	public Transform headParent;
	public ArcherHead head;
	private GameObject headOb;
	public int headIndex = -1;

	public int armType;
	public int armColour;

	public Renderer[] livingRenderers;
	public Collider[] livingColliders;
	public GameObject deadArcherPrefab;
	private GameObject deadArcherInstance;
	public bool dead;
	public Renderer maleArmsRenderer;
	public Renderer femaleArmsRenderer;
	public Renderer[] robotArmsRenderers;

	public int trailColour = 1;

	/// <summary>
	/// The local player's chosen appearance, loaded by InitPlayerArcherSettings. Owned archers copy
	/// these values, and Update compares them with the Previous values to detect changes.
	/// </summary>
	public static int HeadType;
	public static int ArmType;
	public static int ArmColour;
	public static int ArrowColour;

	public SphereCollider rightHandGrabZone;
	public Transform rightHand;
	public Transform rightHydraHand;
	private Vector3 hydraArmsOffset = new Vector3(0, 0.685f, -0.07f);
	private float previousDraw;
	private Vector3 startDrawPosition;

	public Transform rightHandResetPosition;
	public Transform leftHandResetPosition;

	public SixenseHandController rightHandController;
	public SixenseHandController leftHandController;

	public bool setCamera = true;
	public bool canControl = true;

	private float minDistance = 0.02f;
	private float maxDistance = 0.5f;

	public Transform forwardXform;

	//Children archers - used if previously some archers co-operated, but now this one player is spread
	//across this many archers. Children archers will mirror the movements of the main archer.
	[System.NonSerialized]
	public System.Collections.Generic.List<Archer> childArchers = new System.Collections.Generic.List<Archer>(50);

	/// <summary>
	/// Appearance last broadcast by the owned archer. Awake resets these to -1, so the first
	/// multiplayer Update normally sees a difference and sends the current settings to other peers.
	/// </summary>
	public static int PreviousHeadType = -1;
	public static int PreviousArmType = -1;
	public static int PreviousArmColour = -1;
	public static int PreviousArrowColour = -1;

	/// <summary>
	/// Awake of an owned archer copies these statics into its own fields, so they must be loaded
	/// before the archer spawns; until then they stay at 0.
	/// </summary>
	public static void InitPlayerArcherSettings()
	{
		HeadType = SettingsManager.GetValueInt("Head");
		ArmType = SettingsManager.GetValueInt("Arms");
		ArmColour = SettingsManager.GetValueInt("ArmColour");
		ArrowColour = SettingsManager.GetValueInt("ArrowTrail");
	}
	
	/// <summary>
	/// Resolves ownership first, because the appearance setup and the MultiplayerSetup registration
	/// both depend on it. The host places archers by side, while clients only add them to the
	/// setup.
	/// </summary>
	void Awake() {
		thisTransform = transform;
		tnObject = GetComponent<TNObject>();

		dead = false;
		PreviousHeadType = -1;
		PreviousArmType = -1;
		PreviousArmColour = -1;
		PreviousArrowColour = -1;

		if (MultiplayerSetup.InMultiplayer)
		{
			// The owner is read from TNManager.objectOwnerID, which identifies the player that
			// created the object now being instantiated.
			owningPlayer = TNManager.GetPlayer(TNManager.objectOwnerID);
			owned = TNManager.objectOwnerID == TNManager.playerID;
		}

		if (owned) {
			if (enabled && setCamera && SceneSetup.CurrentSceneSetup.startsImmediately)
			{
				CameraManager.SetCameraToArcher(this, true);
			}

			if (!copyArcher){
				GameManager.PlayerArcher = this;
				GameManager.PlayerArcherObject = gameObject;
			}

			inMultiplayer = MultiplayerSetup.InMultiplayer;

			// Delays the first joint broadcast by five seconds after spawn.
			timeUntilArmSync = 5;

			headIndex = HeadType;
			armType = ArmType;
			armColour = ArmColour;
			trailColour = ArrowColour;

			// Copy archers use head 0 and arm type 0. Their arm colour comes from the integer
			// Random.Range, which excludes the upper bound, so it is 0 to 4.
			if (copyArcher)
			{
				headIndex = 0;
				armType = 0;
				armColour = Random.Range(0, 5);
			}
			
			if (headParent)
			{
				CreateHead();

				// Every collider in a copy archer's head hierarchy is destroyed.
				if (copyArcher)
				{
					Collider[] colliders = headOb.GetComponentsInChildren<Collider>();
					for (int i = 0; i < colliders.Length; i++)
					{
						Destroy(colliders[i]);
					}
				}
			}
		}

		// owningPlayer is only resolved in multiplayer, and this branch requires multiplayer, so
		// owningPlayer.id is available here.
		if (TNManager.isHosting && MultiplayerSetup.InMultiplayer)
		{
			
			if (owned)
			{
				MultiplayerSetup.CurrentMultiplayerSetup.SetPlayer();
			}
			else
			{
				MultiplayerSetup.CurrentMultiplayerSetup.SetOtherPlayer(this, MultiplayerSetup.CurrentMultiplayerSetup.GetPlayerSide(owningPlayer.id));
			}
		}
		else if (MultiplayerSetup.InMultiplayer)
		{
			MultiplayerSetup.CurrentMultiplayerSetup.AddArcher(this);
		}
	}

	/// <summary>
	/// Runs on every enable, re-caching transforms and joints. The message subscriptions use the
	/// same owned and non-copy condition as OnDisable, so each subscription is removed by its
	/// matching unsubscription.
	/// </summary>
	void OnEnable()
	{
		thisTransform = transform;
		if (armsAnimator != null)
		{
			armsTransform = armsAnimator.transform;
		}
		tnObject = GetComponent<TNObject>();

		//Grab all the joints to deal with
		if (!copyArcher){
			childJoints = GetComponentsInChildren<BodyJoint>();
		} else {
			childJoints = new BodyJoint[0];
		}

		if (owned && !copyArcher)
		{
			MessageManager.RegisterReceiver("ArmTypeChanged", SetArms);
			MessageManager.RegisterReceiver("HeadTypeChanged", CreateHead);
			MessageManager.RegisterReceiver("ArrowColourChanged", SetTrailColour);
		}

		if (owned && setCamera && SceneSetup.CurrentSceneSetup.startsImmediately)
		{
			CameraManager.SetCameraToArcher(this, true);
		}
	}

	void OnDisable()
	{
		if (owned && !copyArcher)
		{
			MessageManager.UnregisterReceiver("ArmTypeChanged", SetArms);
			MessageManager.UnregisterReceiver("HeadTypeChanged", CreateHead);
			MessageManager.UnregisterReceiver("ArrowColourChanged", SetTrailColour);
		}
	}

	/// <summary>
	/// Runs after Awake. It wires the weapon and selects the arm meshes from armType, where any
	/// value other than 0 or 1 means robot. On the host it sends the archer's position and side
	/// twice, 0.5 seconds apart.
	/// </summary>
	IEnumerator Start() {

		if (currentWeapon)
		{
			SetupWeapon();
		}

		if (!owned || copyArcher){
			if (randomArmMaterial)
			{
				RandomArmMaterial();
				SetArmMaterials();
			}
		}


		if (armType == 0)
		{
			SetArmsMale();
		}
		else if (armType == 1)
		{
			SetArmsFemale();
		}
		else
		{
			SetArmsRobot();
		}

		if (copyArcher)
		{
			// Copy archers take the local player's trail colour, because their owned-branch
			// settings in Awake are overridden only for head and arms.
			trailColour = ArrowColour;
			StartCoroutine(CopyArcherInit());
		}

		if (TNManager.isHosting && MultiplayerSetup.InMultiplayer)
		{
			DoSyncArcher();
			DoSyncMultiplayerSetup();
			yield return new WaitForSeconds(0.5f);
			DoSyncArcher();
			DoSyncMultiplayerSetup();
		}
	}

	/// <summary>
	/// Joins GameManager.PlayerArcher's childArchers after 0.1 seconds. From then on, that archer's
	/// GrabArrow and ReleaseArrow are repeated on this one.
	/// </summary>
	IEnumerator CopyArcherInit()
	{
		yield return new WaitForSeconds(0.1f);

		GameManager.PlayerArcher.childArchers.Add(this);
	}

	/// <summary>
	/// Replaces any existing head. Owned non-copy archers take HeadType; others keep headIndex as
	/// set by Awake or SyncCharacterSettings. This method is also the HeadTypeChanged message
	/// handler.
	/// </summary>
	void CreateHead()
	{
		if (headOb)
		{
			Destroy(headOb);
		}

		if (owned && !copyArcher)
		{
			headIndex = HeadType;
		}

		headOb = ObjectManager.CreateHead(headParent, headIndex);
		head = headOb.GetComponent<ArcherHead>();

		if (owned && !copyArcher)
		{
			head.isPlayerHead = true;
			CameraManager.UpdateHeadStateForCamera();
		}
	}

	public void AllowControl()
	{
		canControl = true;
	}

	public void DisallowControl()
	{
		canControl = false;
	}

	void SetupWeapon()
	{
		currentWeapon.parentArcher = this;
		currentWeapon.rightArm = rightArmBase;
		currentWeapon.playSound = playSounds;

		currentWeapon.Setup();
	}

	/// <summary>
	/// Only owned, non-copy archers process input, and only while unpaused and before the level
	/// finishes. The frame then runs in this order: appearance-change broadcast, arrow grab or
	/// release, nock and draw, control-state flags, joint update, and timed joint sync.
	/// </summary>
	void Update () {
		//Detect changed character settings
		if (owned && !copyArcher && MultiplayerSetup.InMultiplayer)
		{
			// Any difference from the last broadcast appearance triggers one
			// DoSyncCharacterSettings call; the host also refreshes the scores.
			if (HeadType != PreviousHeadType || ArmColour != PreviousArmColour || ArmType != PreviousArmType || PreviousArrowColour != ArrowColour)
			{
				PreviousHeadType = HeadType;
				PreviousArrowColour = ArrowColour;
				PreviousArmType = ArmType;
				PreviousArmColour = ArmColour;

				DoSyncCharacterSettings();

				if (TNManager.isHosting)
				{
					MessageManager.SendMessage("UpdateScores");
				}
			}
		}

		if (owned && !copyArcher && !SceneSetup.Paused && !SceneSetup.LevelFinished)
		{
			if ((canControl && SceneSetup.GameplayStarted) || forceDraw || forceArrowGrab)
			{
				// A dead archer returns here, so it neither handles input nor sends joint updates
				// until resurrected.
				if (dead)
				{
					return;
				}

				bool hydraMode = (ControlManager.controlMode == ControlManager.ControlMode.Hydra);
				

				bool rightTrigger = false;
				bool leftTrigger = false;
				SixenseInput.Controller controllerR = null;
				SixenseInput.Controller controllerL = null;
				if (hydraMode)
				{
					hydraMode = true;
					controllerR = SixenseInput.GetController(SixenseHands.RIGHT);
					controllerL = SixenseInput.GetController(SixenseHands.LEFT);
				}
				if (hydraMode && controllerR != null && controllerR.GetButton(SixenseButtons.TRIGGER))
				{
					rightTrigger = true;
				}
				if (hydraMode && controllerL != null && controllerL.GetButton(SixenseButtons.TRIGGER))
				{
					leftTrigger = true;
				}

				// Fire1 counts as held above 0.2, and in Hydra mode the right trigger also counts.
				// forceArrowGrab bypasses both checks and the gameplay-started check.
				if ((SceneSetup.GameplayStarted && (rightTrigger || Input.GetAxis("Fire1") > 0.2f)) || forceArrowGrab)
				{
					if (!hasArrow)
					{
						//Check we're close to the arrow
						if (hydraMode)
						{
							if (Vector3.Distance(rightHand.position, rightHandGrabZone.transform.position) < rightHandGrabZone.radius)
							{
								if (!copyArcher)
								{
									GrabArrow();
								}
							}
							activityState = Archer.ActivityState.Normal;
						}
						else
						{
							// Joint poses are captured only when a reach starts from Normal. A
							// reach resumed during ReturningArm keeps the pose captured earlier.
							if (activityState == Archer.ActivityState.Normal)
							{
								for (int i = 0; i < childJoints.Length; i++)
								{
									childJoints[i].CaptureJointPositionsForReturning();
								}
							}
							activityState = Archer.ActivityState.GettingArrow;
						}
					}
					else
					{
						// The arrow is already held, so a leftover reach switches to returning the
						// arm.
						if (activityState == Archer.ActivityState.GettingArrow)
						{
							activityState = Archer.ActivityState.ReturningArm;
						}
					}
				}
				else
				{
					// Letting go of fire while holding an arrow releases it with force shotForce ×
					// actualDrawStrength. For example, 20 × 0.5 gives 10, and an undrawn arrow
					// gets 0.
					if (hasArrow)
					{
						ReleaseArrow(currentArrow.thisTransform.position, currentArrow.thisTransform.forward, currentWeapon.shotForce * currentWeapon.actualDrawStrength, false);
					}
					if (activityState == Archer.ActivityState.GettingArrow)
					{
						activityState = Archer.ActivityState.ReturningArm;
					}
				}

				// The nock help label is hidden each frame and shown again only when StartDraw
				// fails below.
				HUDManager.HideNockHelpLabel();

				// Drawing needs a held arrow, a state of Normal or ArrowNocked, and one of Fire2
				// above 0.2, Space or the left Hydra trigger; forceDraw bypasses the input check.
				if ((activityState == Archer.ActivityState.Normal || activityState == Archer.ActivityState.ArrowNocked) && hasArrow
					&& ((SceneSetup.GameplayStarted && (leftTrigger || Input.GetAxis("Fire2") > 0.2f || Input.GetKey(KeyCode.Space))) || forceDraw))
				{
					if (activityState != Archer.ActivityState.ArrowNocked)
					{
						if (currentWeapon.StartDraw())
						{
							activityState = Archer.ActivityState.ArrowNocked;

							armsAnimator.SetFloat(AnimString_HandState, 1);
						}
						else
						{
							HUDManager.ShowNockHelpLabel();
						}
					}
					// Mouse Y is negated, so moving the mouse down increases the draw. A mouse
					// change under 0.001 falls back to the second gamepad stick scaled by 10, and
					// forceDraw replaces both with forceDrawRate × deltaTime.
					float drawChange = (-ControlManager.GetMouseY()) * ControlManager.MouseSensitivityArcher;
					if (hydraMode)
					{
					}
					else if (Mathf.Abs(drawChange) < 0.001f)
					{
						drawChange = Input.GetAxis("Joy-Vertical2") * 10 * ControlManager.ControllerSensitivityArcher;
					}
					if (forceDraw)
					{
						drawChange = forceDrawRate * Time.deltaTime;
					}
					if (activityState == Archer.ActivityState.ArrowNocked)
					{
						// Holding LeftShift during gameplay leaves the draw unchanged, because
						// Shift also moves control to the left arm below.
						if (!SceneSetup.GameplayStarted || !Input.GetKey(KeyCode.LeftShift))
						{
							if (hydraMode)
							{
								currentWeapon.SetDrawFromProjectedPoint(rightHydraHand.position);
							}
							else
							{
								currentWeapon.ApplyDrawChange(drawChange);
							}
						}
					}

					// Only changes larger than 0.02 are broadcast. SyncDraw ignores its arguments
					// on the owner and reads the weapon's current strengths instead.
					if (Mathf.Abs(drawChange) > 0.02f)
					{
						SyncDraw(0,0);
					}
				}
				else
				{
					// Without draw input, a nocked bow unwinds by releaseDrawSpeed each frame.
					// When ApplyDrawChange returns true, the draw is released and the state goes
					// back to Normal.
					if (activityState == Archer.ActivityState.ArrowNocked)
					{
						if (currentWeapon.ApplyDrawChange(-1 * releaseDrawSpeed))
						{
							activityState = Archer.ActivityState.Normal;
							ReleaseDraw();

							armsAnimator.SetFloat(AnimString_HandState, 0.5f);
						}
						SyncDraw(0,0);
					}
				}

				//Control the joints - function of the specific character
				if (SceneSetup.GameplayStarted && !hydraMode)
				{

					//Handle third dimension of movement
					float joyX1 = 0;
					float joyX2 = 0;

					// Stick input is read only in GamePad mode, and each value adds the horizontal
					// and vertical axes of one stick.
					if (ControlManager.controlMode == ControlManager.ControlMode.GamePad){
						joyX1 = Input.GetAxis("Joy-Horizontal1") + Input.GetAxis("Joy-Vertical1");
						joyX2 = Input.GetAxis("Joy-Horizontal2") + Input.GetAxis("Joy-Vertical2");
					}

					bool anyMovement = false;
					controlStatesRight = controlStatesLeft = 0;
					// Any stick movement enables both arms together, with each arm's own flags
					// recording which arm is active.
					if (Mathf.Abs(joyX1) > 0 || Mathf.Abs(joyX2) > 0)
					{
						anyMovement = true;
						{
							controlStates |= ControlState.LeftArm;
							controlStates |= ControlState.RightArm;

							controlStatesLeft |= ControlState.LeftArm;
							controlStatesRight |= ControlState.RightArm;
						}

					}
					else
					{
						// With keyboard control the arms are exclusive: Shift selects the left
						// arm, otherwise the right.
						if (Input.GetKey(KeyCode.LeftShift))
						{
							controlStates |= ControlState.LeftArm;
							if ((controlStates & ControlState.RightArm) == ControlState.RightArm) controlStates ^= ControlState.RightArm;
						}
						else
						{
							controlStates |= ControlState.RightArm;
							if ((controlStates & ControlState.LeftArm) == ControlState.LeftArm) controlStates ^= ControlState.LeftArm;
						}
					}

					// Q selects the shoulder, and E selects elbow bend and twist only if Q is not
					// held. Neither key selects the wrist.
					bool joyZ1Q = Input.GetKey(KeyCode.Q);
					bool joyZ1E = !joyZ1Q && Input.GetKey(KeyCode.E);
					bool joyZ1Else = !joyZ1Q && !joyZ1E;

					// Each bumper press advances that side's part selection, for example 2 wraps
					// to 0, and shows only the matching HUD label.
					if (Input.GetButtonDown("LeftBumper"))
					{
						joystickMovingLeft++;
						if (joystickMovingLeft == 3) joystickMovingLeft = 0;
						HUDManager.LeftWristLabel.SetActive(false);
						HUDManager.LeftElbowLabel.SetActive(false);
						HUDManager.LeftShoulderLabel.SetActive(false);
						if (joystickMovingLeft == 0)
						{
							HUDManager.LeftWristLabel.SetActive(true);
						}
						if (joystickMovingLeft == 1)
						{
							HUDManager.LeftElbowLabel.SetActive(true);
						}
						if (joystickMovingLeft == 2)
						{
							HUDManager.LeftShoulderLabel.SetActive(true);
						}
					}

					if (Input.GetButtonDown("RightBumper"))
					{
						joystickMovingRight++;
						if (joystickMovingRight == 3) joystickMovingRight = 0;

						HUDManager.RightWristLabel.SetActive(false);
						HUDManager.RightElbowLabel.SetActive(false);
						HUDManager.RightShoulderLabel.SetActive(false);
						if (joystickMovingRight == 0)
						{
							HUDManager.RightWristLabel.SetActive(true);
						}
						if (joystickMovingRight == 1)
						{
							HUDManager.RightElbowLabel.SetActive(true);
						}
						if (joystickMovingRight == 2)
						{
							HUDManager.RightShoulderLabel.SetActive(true);
						}
					}

					if (anyMovement)
					{
						// While a stick moves, the bumper selections replace the Q and E keys. An
						// arrow in the ArrowNocked state also forces wrist control on.
						joyZ1Q = joystickMovingLeft == 2 || joystickMovingRight == 2;
						joyZ1E = joystickMovingLeft == 1 || joystickMovingRight == 1;
						joyZ1Else = joystickMovingLeft == 0 || joystickMovingRight == 0 || activityState == Archer.ActivityState.ArrowNocked;
					}

					//Any Q at all, all Shoulder movement
					if (joyZ1Q)
					{
						controlStates |= ControlState.ShoulderMove;

						//Left shoulder
						if (joystickMovingLeft == 2)
						{
							controlStatesLeft |= ControlState.ShoulderMove;
						}
						else if ((controlStatesLeft & ControlState.ShoulderMove) == ControlState.ShoulderMove)
						{
							controlStatesLeft ^= ControlState.ShoulderMove;
						}

						//Right shoulder
						if (joystickMovingRight == 2)
						{
							controlStatesRight |= ControlState.ShoulderMove;
						}
						else if ((controlStatesRight & ControlState.ShoulderMove) == ControlState.ShoulderMove)
						{
							controlStatesRight ^= ControlState.ShoulderMove;
						}
					}
					else if ((controlStates & ControlState.ShoulderMove) == ControlState.ShoulderMove)
					{
						controlStates ^= ControlState.ShoulderMove;
					}

					//Any E at all, all arm twisting
					if (joyZ1E)
					{
						controlStates |= ControlState.ElbowBend;
						controlStates |= ControlState.ArmTwist;

						//Left elbow
						if (joystickMovingLeft == 1)
						{
							controlStatesLeft |= ControlState.ElbowBend;
							controlStatesLeft |= ControlState.ArmTwist;
						}
						else
						{
							if ((controlStatesLeft & ControlState.ElbowBend) == ControlState.ElbowBend) controlStatesLeft ^= ControlState.ElbowBend;
							if ((controlStatesLeft & ControlState.ArmTwist) == ControlState.ArmTwist) controlStatesLeft ^= ControlState.ArmTwist;
						}

						//Right elbow
						if (joystickMovingRight == 1)
						{
							controlStatesRight |= ControlState.ElbowBend;
							controlStatesRight |= ControlState.ArmTwist;
						}
						else
						{
							if ((controlStatesRight & ControlState.ElbowBend) == ControlState.ElbowBend) controlStatesRight ^= ControlState.ElbowBend;
							if ((controlStatesRight & ControlState.ArmTwist) == ControlState.ArmTwist) controlStatesRight ^= ControlState.ArmTwist;
						}
					}
					else
					{
						if ((controlStates & ControlState.ElbowBend) == ControlState.ElbowBend) controlStates ^= ControlState.ElbowBend;
						if ((controlStates & ControlState.ArmTwist) == ControlState.ArmTwist) controlStates ^= ControlState.ArmTwist;
					}

					//Anything else at all, wrist movement
					if (joyZ1Else)
					{
						controlStates |= ControlState.Wrist;

						//Left wrist
						if (joystickMovingLeft == 0)
						{
							controlStatesLeft |= ControlState.Wrist;
						}
						else if ((controlStatesLeft & ControlState.Wrist) == ControlState.Wrist)
						{
							controlStatesLeft ^= ControlState.Wrist;
						}

						//Right wrist
						if (joystickMovingRight == 0 || activityState == Archer.ActivityState.ArrowNocked)
						{
							controlStatesRight |= ControlState.Wrist;
						}
						else if ((controlStatesRight & ControlState.Wrist) == ControlState.Wrist)
						{
							controlStatesRight ^= ControlState.Wrist;
						}
					}
					else if ((controlStates & ControlState.Wrist) == ControlState.Wrist)
					{
						controlStates ^= ControlState.Wrist;
					}

					// Without stick movement, both arms share the combined flags chosen by the
					// keyboard.
					if (!anyMovement)
					{
						controlStatesLeft = controlStates;
						controlStatesRight = controlStates;
					}
				}

				
				if (!hydraMode)
				{
					UpdateJoints();
				}

				if (owned && !copyArcher)
				{

					timeUntilArmSync -= Time.deltaTime;
					if (timeUntilArmSync < 0)
					{
						timeUntilArmSync = armSyncFrequency;
						SyncJoints(null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates joints in ascending updateIndex order. Each pass over the array handles the joints
	/// whose updateIndex equals the pass number, until every joint has been updated once. Indices
	/// {1,0,1} update the second joint in pass 0, then the first and third in pass 1. Every
	/// updateIndex must be zero or more, since the passes start at 0 and only count up.
	/// </summary>
	private void UpdateJoints()
	{
		if (childJoints == null)
		{
			return;
		}

		int index = 0;
		int done = childJoints.Length;
		// Stays true only if every joint reports reaching its target this frame. With no joints
		// the loop is skipped, so GettingArrow and ReturningArm advance at once.
		bool grabArrow = true;
		while (done > 0)
		{
			for (int i = 0; i < childJoints.Length; i++)
			{
				if (childJoints[i].updateIndex == index)
				{
					childJoints[i].JointUpdate();
					if (activityState == Archer.ActivityState.GettingArrow)
					{
						if (!childJoints[i].JointGetArrow())
						{
							if (grabArrow) grabArrow = false;
						}
					}
					else if (activityState == Archer.ActivityState.ReturningArm)
					{
						if (!childJoints[i].JointReturning())
						{
							if (grabArrow) grabArrow = false;
						}
					}
					done--;
				}
				if (done == 0)
				{
					break;
				}
			}
			index++;
		}

		// Reaching the arrow spawns it and starts the return; finishing the return goes back to
		// Normal.
		if (activityState == Archer.ActivityState.GettingArrow)
		{
			if (grabArrow)
			{
				activityState = Archer.ActivityState.ReturningArm;

				if (!copyArcher)
				{
					GrabArrow();
				}
			}
		}
		else if (activityState == Archer.ActivityState.ReturningArm)
		{
			if (grabArrow)
			{
				activityState = Archer.ActivityState.Normal;
			}
		}
	}

	public void SetJointRotations()
	{
		for (int i = 0; i < childJoints.Length; i++)
		{
			childJoints[i].SetRotations();
		}
	}

	/// <summary>
	/// Host only. OthersSaved keeps the call on the server, so players who join later also receive
	/// the latest position.
	/// </summary>
	public void DoSyncArcher()
	{
		if (TNManager.isHosting && MultiplayerSetup.InMultiplayer)
		{
			tnObject.Send(TNetRFC_SyncArcher, Target.OthersSaved, thisTransform.position, thisTransform.rotation);
		}
	}

	/// <summary>
	/// Sends the static local choices rather than this instance's fields, in the parameter order
	/// SyncCharacterSettings expects, along with the dead flag.
	/// </summary>
	public void DoSyncCharacterSettings()
	{
		tnObject.Send(TNet_SyncCharacterSettings, Target.OthersSaved, HeadType, ArmColour, ArrowColour, ArmType, dead);
	}

	[TNet.RFC(TNet_SyncCharacterSettings)]
	public void SyncCharacterSettings(int headType, int armColour, int arrowColour, int armType, bool isDead)
	{
		headIndex = headType;
		this.armColour = armColour;
		trailColour = arrowColour;
		this.armType = armType;

		CreateHead();
		SetTrailColour();
		SetArms();

		if (isDead && !dead)
		{
			Kill();
		}

		if (TNManager.isHosting)
		{
			MessageManager.SendMessage("UpdateScores");
		}
	}

	/// <summary>
	/// Only the owned non-copy archer acts here, copying ArrowColour to itself and to each copy
	/// archer that follows it.
	/// </summary>
	public void SetTrailColour()
	{
		if (owned && !copyArcher)
		{
			trailColour = ArrowColour;


			if (owned)
			{
				for (int i = 0; i < childArchers.Count; i++)
				{
					childArchers[i].trailColour = ArrowColour;
				}
			}
		}
	}

	/// <summary>
	/// The owned non-copy archer first refreshes its type and colour from the statics. Copy archers
	/// keep their arm mesh and only get the material. An armType above 2 leaves the renderers as
	/// they are.
	/// </summary>
	public void SetArms()
	{
		if (owned && !copyArcher)
		{
			armType = ArmType;
			armColour = ArmColour;
		}

		if (!copyArcher)
		{
			if (armType == 0)
			{
				SetArmsMale();
			}
			else if (armType == 1)
			{
				SetArmsFemale();
			}
			else if (armType == 2)
			{
				SetArmsRobot();
			}
		}
		SetArmMaterial(armColour);
	}

	/// <summary>
	/// Enables only the male renderer and points armsRenderer at it, so that later material calls
	/// target the visible mesh.
	/// </summary>
	public void SetArmsMale()
	{
		armType = 0;
		if (maleArmsRenderer)
		{
			maleArmsRenderer.enabled = true;
		}
		if (femaleArmsRenderer)
		{
			femaleArmsRenderer.enabled = false;
		}
		for (int i = 0; i < robotArmsRenderers.Length; i++)
		{
			robotArmsRenderers[i].enabled = false;
		}
		armsRenderer = maleArmsRenderer;
		SetArmMaterial(armColour);
	}

	public void SetArmsFemale()
	{
		armType = 1;
		if (femaleArmsRenderer)
		{
			femaleArmsRenderer.enabled = true;
		}
		if (maleArmsRenderer)
		{
			maleArmsRenderer.enabled = false;
		}
		for (int i = 0; i < robotArmsRenderers.Length; i++)
		{
			robotArmsRenderers[i].enabled = false;
		}
		armsRenderer = femaleArmsRenderer;
		SetArmMaterial(armColour);
	}

	/// <summary>
	/// Leaves armsRenderer and the materials unchanged, so they keep whatever the previous arm type
	/// set.
	/// </summary>
	public void SetArmsRobot()
	{
		armType = 2;
		femaleArmsRenderer.enabled = false;
		maleArmsRenderer.enabled = false;
		for (int i = 0; i < robotArmsRenderers.Length; i++)
		{
			robotArmsRenderers[i].enabled = true;
		}
	}

	/// <summary>
	/// Applied on receiving peers. The owner re-attaches its camera after the move.
	/// </summary>
	[TNet.RFC(TNetRFC_SyncArcher)]
	public void SyncTransform(Vector3 position, Quaternion rotation)
	{
		{
			thisTransform.position = position;
			thisTransform.rotation = rotation;
		
			//The camera isn't affected by this parent transform setting, so should be re-synced with the archer
			if (owned)
			{
				CameraManager.SetCameraToArcher(this, true);
			}
		}
	}

	public void DoSyncMultiplayerSetup()
	{
		if (TNManager.isHosting && MultiplayerSetup.InMultiplayer)
		{
			tnObject.Send(TNetRFC_SyncMultiplayerSetup, Target.OthersSaved, multiplayerSide, spawnPoint);
		}
	}

	[TNet.RFC(TNetRFC_SyncMultiplayerSetup)]
	public void SyncMultiplayerSetup(int playerSide, int spawnPoint)
	{
		multiplayerSide = playerSide;
		this.spawnPoint = spawnPoint;
	}

	/// <summary>
	/// Works in two directions. The owner flattens the synced joint angles in array order, taking X
	/// before Y for each joint, and sends them unsaved. Receivers read the same order back. Joints
	/// A (X and Y) and B (Y only) give [A.x, A.y, B.y], so every peer must have the same joint
	/// order and sync flags. Update passes null because the owner branch ignores the argument.
	/// </summary>
	[TNet.RFC(TNetRFC_SyncJoints)]
	public void SyncJoints(float[] jointAngles)
	{
		if (!owned)
		{
			//These are relative angles that need to be set
			int index = 0;
			for (int i = 0; i < childJoints.Length; i++)
			{
				if (childJoints[i].syncRotationAxisX)
				{
					childJoints[i].currentRotationX = jointAngles[index];
					index++;
				}
				if (childJoints[i].syncRotationAxisY)
				{
					childJoints[i].currentRotationY = jointAngles[index];
					index++;
				}
			}

			SetJointRotations();
		}
		else
		{
			if (TNManager.isConnected)
			{
				System.Collections.Generic.List<float> allRotations = new System.Collections.Generic.List<float>();
				for (int i = 0; i < childJoints.Length; i++)
				{
					if (childJoints[i].syncRotationAxisX)
					{
						allRotations.Add(childJoints[i].currentRotationX);
					}
					if (childJoints[i].syncRotationAxisY)
					{
						allRotations.Add(childJoints[i].currentRotationY);
					}
				}
				if (MultiplayerSetup.InMultiplayer && allRotations != null && allRotations.Count > 0)
				{
					tnObject.SendQuickly(TNetRFC_SyncJoints, Target.Others, allRotations.ToArray());
				}

				if (testSyncArcher)
				{
					testSyncArcher.SyncJoints(allRotations.ToArray());
				}
			}
		}
	}

	/// <summary>
	/// Receivers ignore draw updates until they hold an arrow, and start the weapon's draw on the
	/// first positive amount. The owner sends its weapon's values with OthersSaved.
	/// </summary>
	[TNet.RFC(TNetRFC_SyncDraw)]
	public void SyncDraw(float drawAmount, float actualDrawAmount)
	{
		if (!owned)
		{
			if (currentArrow == null)
			{
				return;
			}

			//Start the arrow drawing so that the attachment points for the bow animation get moved as well etc
			if (!currentWeapon.nocked && drawAmount > 0)
			{
				currentWeapon.StartDraw();
			}
			currentWeapon.SetDraw(drawAmount, actualDrawAmount);
		}
		else
		{
			//Tell others how much the draw strength has changed
			float drawStrength = currentWeapon.drawStrength;
			float actualDrawStrength = currentWeapon.actualDrawStrength;

			if (MultiplayerSetup.InMultiplayer)
			{
				tnObject.SendQuickly(TNetRFC_SyncDraw, Target.OthersSaved, drawStrength, actualDrawStrength);
			}
			
			if (testSyncArcher)
			{
				testSyncArcher.SyncDraw(drawStrength, actualDrawStrength);
			}
		}
	}

	/// <summary>
	/// The owner forwards the release before releasing its own weapon. When called as a remote
	/// call, owned is false, so it is not sent again.
	/// </summary>
	[TNet.RFC(TNetRFC_ReleaseDraw)]
	private void ReleaseDraw()
	{
		if (owned)
		{
			if (testSyncArcher)
			{
				testSyncArcher.ReleaseDraw();
			}

			if (MultiplayerSetup.InMultiplayer)
			{
				tnObject.Send(TNetRFC_ReleaseDraw, Target.Others);
			}
		}
		currentWeapon.ReleaseDraw();

	}

	/// <summary>
	/// Instantiates and attaches a new arrow, then has the copy archers grab as well. Only the
	/// owned non-copy archer broadcasts, so neither the copy archers nor the remote receivers
	/// resend the grab.
	/// </summary>
	[TNet.RFC(TNetRFC_GrabArrow)]
	private void GrabArrow()
	{
		//Grab the arrow
		currentArrow = ((GameObject)Instantiate(arrowPrefab)).GetComponent<Arrow>();
		currentArrow.multiplayerSide = multiplayerSide;
		currentArrow.AttachArrowToArcher(arrowAttachPoint, this);
		if (armsAnimator != null)
		{
			armsAnimator.SetFloat(AnimString_HandState, 0.5f);
		}
		hasArrow = true;


		//Attached child archers grab their arrows too
		if (!copyArcher)
		{
			for (int i = 0; i < childArchers.Count; i++)
			{
				childArchers[i].ChildGrab();
			}
		}

		if (owned && !copyArcher)
		{
			if (testSyncArcher)
			{
				testSyncArcher.GrabArrow();
			}

			if (MultiplayerSetup.InMultiplayer)
			{
				tnObject.Send(TNetRFC_GrabArrow, Target.Others);
			}
		}
	}

	

	/// <summary>
	/// Remote peers only replay the shot when they hold an arrow. The owner records stats, sends
	/// the shot, then fires locally. Position and direction are converted into this archer's local
	/// space for each copy archer, so an arrow 1 m in front of the main archer leaves 1 m in front
	/// of each copy in that copy's own facing.
	/// </summary>
	[TNet.RFC(TNetRFC_ReleaseArrow)]
	private void ReleaseArrow(Vector3 arrowPosition, Vector3 arrowDirection, float arrowForce, bool shotFromBow)
	{
		if (!owned)
		{
			if (currentArrow != null)
			{
				//Update the other people's relevant variables

				currentArrow.shotFromBow = shotFromBow;
				currentArrow.multiplayerSide = multiplayerSide;
				currentArrow.Fire(arrowPosition, arrowDirection, arrowForce);

				currentWeapon.Fire();
				currentWeapon.ReleaseDraw();
			}
		}
		else
		{
			//You've fired an arrow, after all
			if (!copyArcher)
			{
				Stats.IncrementStat("GP_NumArrows", 1);

				if (GameManager.Steam && !Achievements.GetAchievement("ACH_ShootArrow"))
				{
					Achievements.SetAchievement("ACH_ShootArrow");
				}

				// The arrow counts as shot from the bow only when the bow is nocked and drawn.
				if (currentWeapon.nocked && currentWeapon.drawStrength > 0)
				{
					currentArrow.shotFromBow = true;
				}
			}


			if (testSyncArcher)
			{
				testSyncArcher.ReleaseArrow(arrowPosition, arrowDirection, arrowForce, currentArrow.shotFromBow);
			}
			if (MultiplayerSetup.InMultiplayer)
			{
				tnObject.Send(TNetRFC_ReleaseArrow, Target.Others, arrowPosition, arrowDirection, arrowForce, currentArrow.shotFromBow);
			}

			currentArrow.multiplayerSide = multiplayerSide;
			if (!copyArcher)
			{
				currentArrow.Fire(arrowPosition, arrowDirection, arrowForce);

				for (int i = 0; i < childArchers.Count; i++)
				{
					childArchers[i].ChildFire(thisTransform.InverseTransformPoint(arrowPosition), thisTransform.InverseTransformDirection(arrowDirection), arrowForce);
				}
			}
			else
			{
				currentArrow.Fire(arrowPosition, arrowDirection, arrowForce);
				currentArrow.shotFromBow = true;
			}
			currentWeapon.Fire();
			currentWeapon.ReleaseDraw();
		}

		// Firing ends any nock and resets the hand animation to empty.
		if (activityState == Archer.ActivityState.ArrowNocked)
		{
			activityState = Archer.ActivityState.Normal;
		}

		if (armsAnimator != null)
		{
			armsAnimator.SetFloat(AnimString_HandState, 0);
		}
		hasArrow = false;

	}

	public void ChildGrab()
	{
		GrabArrow();
	}

	public void ChildFire(Vector3 pos, Vector3 dir, float force)
	{
		ReleaseArrow(thisTransform.TransformPoint(pos), thisTransform.TransformDirection(dir), force, true);
	}

	/// <summary>
	/// The material set depends on whether the female arm renderer is currently enabled. A null
	/// result leaves the materials unchanged.
	/// </summary>
	public void RandomArmMaterial()
	{
		Material[] mats = ProbablyArcheryDefinitions.GetRandomArmMaterial(femaleArmsRenderer != null && femaleArmsRenderer.enabled);
		if (mats != null)
		{
			armsRenderer.sharedMaterials = mats;
		}
	}

	/// <summary>
	/// The next material set is chosen from the renderer's first shared material.
	/// </summary>
	public void NextArmMaterial()
	{
		Material[] mats = ProbablyArcheryDefinitions.GetNextArmMaterial(armsRenderer.sharedMaterials[0], (femaleArmsRenderer != null && femaleArmsRenderer.enabled));
		armsRenderer.sharedMaterials = mats;
	}

	public void SetArmMaterial(int index)
	{
		Material[] mats = ProbablyArcheryDefinitions.GetArmMaterial(index, femaleArmsRenderer != null && femaleArmsRenderer.enabled);
		if (mats != null)
		{
			armsRenderer.sharedMaterials = mats;
		}
	}

	public void SetArmMaterials()
	{
		if (owned)
		{
			SetForCloseCamera();
		}
		else
		{
			SetForFarCamera();
		}
	}

	public void SetForFarCamera()
	{
	}

	public void SetForCloseCamera()
	{
	}

	/// <summary>
	/// Hit detection runs only on the host and ignores dead archers, non-arrows and arrows from
	/// this archer's own side. The host's own archer gets the kill credited locally, and any other
	/// shooter is credited through ClientKilledSomeone.
	/// </summary>
	void OnCollisionEnter(Collision collisionInfo)
	{
		if (!TNManager.isHosting)
		{
			return;
		}

		if (dead)
		{
			return;
		}

		Arrow arrow = collisionInfo.gameObject.GetComponent<Arrow>();
		if (arrow == null)
		{
			return;
		}
		if (arrow.multiplayerSide == multiplayerSide)
		{
			return;
		}


		if (arrow.ParentArcher == GameManager.PlayerArcher)
		{
			KilledSomeone(owningPlayer.id);
		}
		else if (arrow.ParentArcher)
		{
			arrow.ParentArcher.ClientKilledSomeone(owningPlayer.id);
		}

		Kill();
	}

	/// <summary>
	/// In multiplayer, Die is sent to all peers including this one; offline it runs directly.
	/// </summary>
	public void Kill()
	{
		if (MultiplayerSetup.InMultiplayer)
		{
			tnObject.Send(TNet_Die, Target.All);
		}
		else
		{
			Die();
		}
	}

	/// <summary>
	/// Called on the shooting archer. The host sends the kill to that archer's owning player so
	/// that player's own stats count it.
	/// </summary>
	public void ClientKilledSomeone(int killedPlayerID)
	{
		//This client killed someone; tell the host:
		if (!TNManager.isHosting)
		{
			return;
		}

		tnObject.Send(TNet_KilledSomeone, owningPlayer, killedPlayerID);
	}

	[TNet.RFC(TNet_KilledSomeone)]
	public void KilledSomeone(int killedPlayerID)
	{
		Stats.IncrementStat("GP_MP_Kills", 1);
	}

	/// <summary>
	/// The host reports the death to MultiplayerSetup and the owner counts it. The archer's
	/// renderers, colliders and current arm set are hidden, the dead prefab is spawned, and the
	/// head is killed.
	/// </summary>
	[TNet.RFC(TNet_Die)]
	void Die()
	{
		if (TNManager.isHosting && MultiplayerSetup.InMultiplayer)
		{
			MultiplayerSetup.CurrentMultiplayerSetup.PlayerDied(owningPlayer.id);
		}

		if (owned && MultiplayerSetup.InMultiplayer)
		{
			Stats.IncrementStat("GP_MP_Deaths", 1);
		}

		//Hide(ish) all the renderers and colliders
		for (int i = 0; i < livingRenderers.Length; i++)
		{
			livingRenderers[i].enabled = false;
		}

		for (int i = 0; i < livingColliders.Length; i++)
		{
			livingColliders[i].enabled = false;
		}

		//Figure out which set of arm renderers is in use, and hide it
		if (armType == 0)
		{
			maleArmsRenderer.enabled = false;
		}
		else if (armType == 1)
		{
			femaleArmsRenderer.enabled = false;
		}
		else
		{
			for (int i = 0; i < robotArmsRenderers.Length; i++)
			{
				robotArmsRenderers[i].enabled = false;
			}
		}

		//Instantiate the gibs props or whatever
		if (deadArcherPrefab)
		{
			deadArcherInstance = (GameObject)Instantiate(deadArcherPrefab, thisTransform.position, thisTransform.rotation);
			deadArcherInstance.SetActive(true);
		}

		if (head)
		{
			head.Die();
		}

		dead = true;
	}

	/// <summary>
	/// Reverses Die. It re-enables the same groups, chooses the arm set again from armType,
	/// destroys the spawned dead object and restores the head.
	/// </summary>
	[TNet.RFC(TNet_Resurrect)]
	public void Resurrect()
	{
		for (int i = 0; i < livingRenderers.Length; i++)
		{
			livingRenderers[i].enabled = true;
		}

		for (int i = 0; i < livingColliders.Length; i++)
		{
			livingColliders[i].enabled = true;
		}

		if (armType == 0)
		{
			maleArmsRenderer.enabled = true;
		}
		else if (armType == 1)
		{
			femaleArmsRenderer.enabled = true;
		}
		else
		{
			for (int i = 0; i < robotArmsRenderers.Length; i++)
			{
				robotArmsRenderers[i].enabled = true;
			}
		}

		if (deadArcherInstance)
		{
			Destroy(deadArcherInstance);
		}

		if (head)
		{
			head.Recreate();
		}

		dead = false;
	}
}
