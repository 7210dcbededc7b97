/*
 * Plays the single-player levels from scenes built in code. The constructor creates the
 * start-scene objects that survive level loads. Level registers a level's builder, records its
 * name, loads it, and steps two frames. Tests then fire arrows with Shoot, step Frames, and check
 * the won and lost panels, floating texts, and the Steam stats and achievements. Prefabs sit under
 * an inactive Assets root kept across loads. Seq and Charger build sequences and charging enemies
 * as the levels hold them.
 */
using System;
using System.Linq;
using ManagedSteam;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The single-player levels, each built as its scene holds it and loaded after a start scene.</summary>
public class LevelTests : GameTest
{
	/// <summary>
	/// Inactive parent for prefabs: anything built under it is not active in the hierarchy, so only
	/// copies made by Instantiate take part.
	/// </summary>
	readonly GameObject assets;
	/// <summary>
	/// Steam stats that Stat and the achievement assertions read.
	/// </summary>
	readonly SteamStats steam;
	readonly GameObject arrowPrefab;
	/// <summary>
	/// Reassigned by each level's builder to that level's panels.
	/// </summary>
	GameObject won, lost;

	// The start scene: Steam, the camera rig, and the object manager with the archer, explosion and hit-text prefabs.
	public LevelTests()
	{
		assets = new GameObject("Assets");
		assets.SetActive(false);
		Object.DontDestroyOnLoad(assets);
		// The Steam object is built before Stats.Instance.Init is called. The cast throws if the
		// stats are not the Steam kind.
		Object.DontDestroyOnLoad(Build("Steam", g => g.AddComponent<Stats>()));
		Stats.Instance.Init();
		steam = (SteamStats)Stats.SteamsStats;
		// The camera is tagged MainCamera so that Camera.main finds it, as the Hangman health-bar
		// check needs.
		Build("CameraRig", g => { GameObject c = Child(g, "Camera"); c.tag = "MainCamera"; g.AddComponent<CameraManager>().mainCamera = c.AddComponent<Camera>(); });
		arrowPrefab = Prefab("Arrow", g =>
		{
			// The tip collider sits 0.3 m forward on the shaft and is 2 cm wide, so hits are
			// decided near the arrow's point.
			g.layer = LayerMask.NameToLayer("Arrow");
			g.AddComponent<Rigidbody>();
			Arrow arrow = g.AddComponent<Arrow>();
			arrow.rendererObject = Child(g, "Shaft");
			BoxCollider tip = arrow.rendererObject.AddComponent<BoxCollider>();
			tip.center = new Vector3(0, 0, 0.3f);
			tip.size = new Vector3(0.02f, 0.02f, 0.1f);
			arrow.rendererObject.AddComponent<TrailRenderer>();
			arrow.flyAudio = g.AddComponent<AudioSource>();
		});
		GameObject archer = Prefab("Archer", g =>
		{
			Archer a = g.AddComponent<Archer>();
			a.owned = true;
			a.arrowPrefab = arrowPrefab;
			a.maleArmsRenderer = g.AddComponent<MeshRenderer>();
		});
		// Kept across loads like Steam, so every level instantiates the same archer, explosion and
		// hit-text prefabs.
		Object.DontDestroyOnLoad(Build("ObjectManager", g =>
		{
			ObjectManager m = g.AddComponent<ObjectManager>();
			m.archerNormal = archer;
			m.explosion = new[] { Prefab("Explosion", e => { Explosion x = e.AddComponent<Explosion>(); x.thisParticleSystem = e.AddComponent<ParticleSystem>(); x.emissionTime = 1; x.destroyTime = 3; }) };
			m.targetHitText = Prefab("HitText", t => { t.AddComponent<TextMesh>(); t.AddComponent<TextMeshText>(); });
		}));
	}

	/// <summary>
	/// Not built through Build, so the child is active at once, inside whatever parent it joins.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A prefab: an asset that is not in the scene, copied by Instantiate.</summary>
	GameObject Prefab(string name, Action<GameObject> setup) { return Build(name, setup, assets.transform); }

	/// <summary>Loads a level holding a SceneSetup, the "ArcherSpawn" marker (spawn), won and lost panels, and what build adds.</summary>
	void Level(string name, Action<SceneSetup> setup, Action build, bool spawn = true)
	{
		// The builder runs when the level loads, so won and lost point at the new level's panels.
		// If spawn is false, the level builds its own archer.
		EngineLoop.RegisterLevel(name, () =>
		{
			won = Build("WonPanel");
			lost = Build("LostPanel");
			won.SetActive(false);
			lost.SetActive(false);
			if (spawn) Build("ArcherSpawn");
			Build("SceneSetup", g =>
			{
				SceneSetup scene = g.AddComponent<SceneSetup>();
				scene.uiCamera = Child(g, "UICamera").AddComponent<Camera>();
				scene.showWhenWon = new[] { won };
				scene.showWhenLost = new[] { lost };
				setup?.Invoke(scene);
			});
			build();
		});
		GameManager.loadedLevelName = name; // as the start scene's GameManager records each level it loads
		Application.LoadLevel(name);
		Frames(2);
	}

	/// <summary>The player's arrow as Archer.GrabArrow and ReleaseArrow hand it on: attached, drawn or not, fired; aimed over the drop.</summary>
	static Arrow Shoot(Vector3 at, bool drawn = true, float speed = 40f)
	{
		Archer archer = GameManager.PlayerArcher;
		Arrow arrow = ((GameObject)Object.Instantiate(archer.arrowPrefab)).GetComponent<Arrow>();
		arrow.AttachArrowToArcher(archer.arrowAttachPoint, archer);
		arrow.shotFromBow = drawn;
		Vector3 from = archer.transform.position + Vector3.up * 1.5f;
		// Aims upward to cancel the gravity drop. t is the straight-line flight time, and
		// subtracting half of gravity times t squared raises the aim point. For example, at 8 m
		// and 40 m/s, t is 0.2 s, and gravity of -9.81 raises the aim by about 0.196 m. With zero
		// gravity the aim is straight.
		float t = (at - from).magnitude / speed;
		arrow.Fire(from, (at - from - Physics.gravity * 0.5f * t * t).normalized, speed);
		Frames(1); // one arrow a frame, as a player shoots them
		return arrow;
	}

	/// <summary>A Sequence as a scene holds it: a component sets the target, a name calls its method (SeqAct_CallMethod), a number waits.</summary>
	static Sequence Seq(string name, bool enabled, params object[] steps)
	{
		// Components in steps set the target for the method names after them. A float adds a Wait
		// of that many seconds, and any other step adds a CallMethod on the target's game object,
		// naming its component type. Each node links from the last action, so steps run in the
		// order given. A name given before any component throws, because target is still null.
		Sequence seq = null;
		Build(name, g =>
		{
			seq = g.AddComponent<Sequence>();
			// Won and lost sequences are built disabled, and tests check whether the level enables
			// them.
			seq.enabled = enabled;
			seq.SetupStartAction();
			Component target = null;
			foreach (object step in steps)
			{
				if (step is Component c) { target = c; continue; }
				SequenceAction last = seq.sequenceActions.Last();
				seq.AddAction(step is float ? "SeqAct_Wait" : "SeqAct_CallMethod");
				SequenceAction node = seq.sequenceActions.Last();
				object[] args = step is float ? new[] { step } : new object[] { target.gameObject, target.GetType().Name, step, false };
				for (int i = 0; i < args.Length; i++) node.actionArgs[i].value = args[i];
				foreach (SequenceAttribute arg in node.actionArgs) arg.SetSavedValue();
				seq.AddLink(last, node, 0, 0);
			}
		});
		return seq;
	}

	/// <summary>A charging enemy as the levels hold it: ragdoll, animation, kinematic body; it runs along -z towards the player.</summary>
	static ChargingGuy Charger(Vector3 at, Transform parent = null, float speed = 3f)
	{
		// Turned 180 degrees, so the enemy's forward is -z. The 2 m box is centred 1 m up, so an
		// arrow aimed 1 m above its feet hits mid-body.
		return Build("Charger", g =>
		{
			g.transform.position = at;
			g.transform.rotation = Quaternion.Euler(0, 180, 0);
			BoxCollider body = g.AddComponent<BoxCollider>();
			body.center = Vector3.up;
			body.size = new Vector3(1, 2, 1);
			g.AddComponent<Rigidbody>().isKinematic = true;
			g.AddComponent<Animation>();
			g.AddComponent<Ragdoll>();
			ChargingGuy guy = g.AddComponent<ChargingGuy>();
			guy.speed = speed;
			guy.explodeWhenLessThanZ = 1;
		}, parent).GetComponent<ChargingGuy>();
	}

	/// <summary>
	/// A stat never written counts as 0.
	/// </summary>
	int Stat(string key) { return steam.Ints.TryGetValue(key, out int v) ? v : 0; }

	/// <summary>
	/// Every TextMesh, so the hit-text copies spawned for each scored ring are included.
	/// </summary>
	static string[] Texts() { return Object.FindObjectsOfType<TextMesh>().Select(t => t.text).ToArray(); }

	[Theory, InlineData("Targets", "Targets1"), InlineData("AdvancedTargets", "Targets2")]
	public void TargetsScoreTheirRingsAndTheLastOneWinsTheLevel(string level, string key)
	{
		// A plain material whose identity the test can check with Assert.Same after the hit.
		Material hit = new Material((Shader)null);
		RoundTarget[] targets = new RoundTarget[3];
		Level(level, s => s.startsImmediately = true, () =>
		{
			Build("Rules", g => g.AddComponent<SceneTargets>().numTargets = 3);
			for (int i = 0; i < 3; i++)
				targets[i] = Build("Target" + i, g =>
				{
					// Three targets 2 m apart at z 8. Their ring radii run from 0.1 to 0.5.
					g.transform.position = new Vector3(i * 2, 1.5f, 8);
					g.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
					g.AddComponent<Rigidbody>().useGravity = false;
					g.AddComponent<MeshRenderer>();
					g.AddComponent<TargetHit>().hitMaterial = hit;
					g.AddComponent<RoundTarget>().radii = new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };
				}).GetComponent<RoundTarget>();
		});

		Shoot(targets[0].transform.position);
		Frames(15);
		Assert.Equal(new[] { "BULLSEYE!" }, Texts());
		Assert.Same(hit, targets[0].renderer.sharedMaterial);
		Shoot(targets[0].transform.position + new Vector3(0.25f, 0, 0)); // the same target again counts nothing
		// An offset of 0.25 falls between radii 0.2 and 0.3, the ring with index 2. This fits
		// "Ring 2" and the TargetHit_2 count below.
		Shoot(targets[1].transform.position + new Vector3(0.25f, 0, 0));
		Frames(15);
		Assert.Equal(new[] { "BULLSEYE!", "Ring 2" }, Texts());
		Assert.False(won.activeSelf);
		// An offset of 0.45 falls in the outermost ring, index 4, which is also expected to earn
		// ACH_Impossible.
		Shoot(targets[2].transform.position + new Vector3(0, 0.45f, 0));
		Frames(15);

		Assert.Equal(new[] { "BULLSEYE!", "Ring 2", "Ring 4" }, Texts());
		// One count each for rings 0, 2 and 4. The repeated hit on the first target adds nothing.
		Assert.Equal(new[] { 1, 0, 1, 0, 1 }, Enumerable.Range(0, 5).Select(i => Stat("TargetHit_" + i)));
		Assert.Subset(steam.Achievements, new[] { "ACH_HitATarget", "ACH_Bullseye", "ACH_Impossible" }.ToHashSet());
		Assert.True(won.activeSelf && SceneSetup.LevelFinished);
		Assert.Equal(1, Stat("LevelWon_" + key));
	}

	[Fact]
	public void TargetsHitAfterAChargerExplodedDoNotWinTheLostLevel()
	{
		SceneTargets rules = null;
		Level("Targets", s => s.startsImmediately = true, () =>
		{
			rules = Build("Rules", g => g.AddComponent<SceneTargets>().numTargets = 1).GetComponent<SceneTargets>();
			// Disabled, so its enabled flag shows whether the lost level still tried to win.
			rules.wonGameSequence = Seq("Won", false);
			Build("Target", g => { g.transform.position = new Vector3(0, 1.5f, 8); g.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f); g.AddComponent<Rigidbody>().useGravity = false; g.AddComponent<RoundTarget>().radii = new[] { 0.5f }; });
			Charger(new Vector3(3, 0, 1.5f)); // runs past z 1 and explodes
		});
		// Thirty frames let the charger, starting at z 1.5, run past z 1 and explode before the
		// shot.
		Frames(30);
		Shoot(new Vector3(0, 1.5f, 8));
		Frames(15);

		Assert.Equal(new[] { "BULLSEYE!" }, Texts());
		Assert.True(lost.activeSelf);
		Assert.False(won.activeSelf || rules.wonGameSequence.enabled);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void BerserkerWavesChargeUntilAllAreKilledOrOneReachesThePlayer(bool defend)
	{
		GameObject[] waves = new GameObject[4];
		UILabel[] labels = new UILabel[4];
		Level("Berserker", s => s.startsImmediately = true, () =>
		{
			for (int w = 0; w < 4; w++)
			{
				waves[w] = Build("Wave" + w);
				// Wave w holds w % 2 + 1 chargers: one in waves 0 and 2, two in waves 1 and 3.
				// That totals the 6 kills expected when defending. The chargers spread along x at
				// z 12.
				for (int i = 0; i <= w % 2; i++)
					Charger(new Vector3(w / 2 * 6 + w % 2 * 2 + i * 2 - 5, 0, 12), waves[w].transform);
				waves[w].SetActive(false);
				// Alpha starts at 0 with the tween disabled, so an alpha of 1 later shows that the
				// rules played this wave's label.
				labels[w] = Build("WaveLabel" + w, g => { g.AddComponent<UILabel>().alpha = 0; g.AddComponent<TweenAlpha>().enabled = false; }).GetComponent<UILabel>();
			}
			Build("Rules", g =>
			{
				SceneChargingGuy rules = g.AddComponent<SceneChargingGuy>();
				rules.waves = waves;
				rules.wavesLabels = labels.Select(l => l.GetComponent<TweenAlpha>()).ToArray();
				rules.endGameSequence = Seq("Lost", false);
				rules.wonGameSequence = Seq("Won", false);
			});
		});

		for (int w = 0; w < (defend ? 4 : 1); w++)
		{
			// Each wave is expected to be active, with its label shown, within 55 frames of the
			// previous one being cleared.
			Frames(55);
			Assert.True(waves[w].activeSelf);
			Assert.Equal(1f, labels[w].alpha);
			ChargingGuy[] guys = waves[w].GetComponentsInChildren<ChargingGuy>();
			if (w == 0)
			{
				Shoot(guys[0].transform.position + Vector3.up, drawn: false); // an arrow dropped, not shot from the bow
				Frames(15);
				Assert.True(guys[0].enabled);
			}
			// Without defending, only the first wave is checked, and its charger is left to reach
			// the player.
			if (!defend) break;
			foreach (ChargingGuy guy in guys) Shoot(guy.transform.position + Vector3.up);
			Frames(20);
		}
		// When not defending, the extra frames give the charger time to run the 12 m and explode.
		Frames(defend ? 150 : 250);

		Assert.Equal(defend, won.activeSelf);
		Assert.Equal(!defend, lost.activeSelf);
		Assert.Equal(defend, steam.Achievements.Contains("ACH_WinBerserker"));
		Assert.Equal(defend ? 6 : 0, Stat("GP_SP_Kills_AH"));
		Assert.Equal(defend ? 1 : 0, Stat("LevelWon_Berserker"));
		Assert.Equal(defend ? 0 : 1, Stat("LevelLost_Berserker"));
		Assert.Equal(!defend, Object.FindObjectOfType<Explosion>() != null);
		Assert.Equal(defend, waves[1].activeSelf); // the exploded charger's death does not start the next wave
		Assert.Equal(0f, labels[3].alpha);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void WarbandWalksUpAfterTheSkippedIntroAndTwentyTwoKillsWin(bool shootTheLast)
	{
		ChargingGuy[] guys = new ChargingGuy[22];
		Level("Warband", null, () =>
		{
			for (int i = 0; i < 22; i++)
				guys[i] = Charger(new Vector3(i * 1.5f - 15.75f, 0, 40), null, 2).gameObject.AddComponent<HordePositioning>().GetComponent<ChargingGuy>();
			Build("Horde", g =>
			{
				HordeScene horde = g.AddComponent<HordeScene>();
				// The intro is a 30 s wait. The start sequence stays inactive until the level
				// activates it, and it then calls StartLevel.
				horde.introSequence = Seq("Intro", true, 30f);
				horde.startSequence = Seq("Start", true, horde, "StartLevel");
				horde.startSequence.gameObject.SetActive(false);
				horde.wonSequence = Seq("Won", false, horde, "WinLevel");
				horde.lostSequence = Seq("Lost", false, horde, "LoseLevel");
			});
		});
		Input.SetKey(KeyCode.Return, true); // skips the intro
		Frames(1);
		Input.SetKey(KeyCode.Return, false);
		Frames(3);

		Assert.True(SceneSetup.GameplayStarted);
		Assert.InRange(guys[0].transform.position.z, 13.8f, 14f); // where the intro walk would have brought them
		foreach (ChargingGuy guy in guys.Take(21)) Shoot(guy.transform.TransformPoint(0, 1, 1.3f)); // where it will meet the arrow
		Frames(30);
		Assert.False(won.activeSelf);
		if (shootTheLast) Shoot(guys[21].transform.TransformPoint(0, 1, 1.3f));
		// Leaving the last charger alive, the extra frames let it reach the player, which loses
		// the level and removes the player archer.
		Frames(shootTheLast ? 30 : 360);

		Assert.Equal(shootTheLast, won.activeSelf);
		Assert.Equal(!shootTheLast, lost.activeSelf);
		Assert.Equal(shootTheLast, GameManager.PlayerArcherObject != null);
		Assert.Equal(shootTheLast ? 1 : 0, Stat("LevelWon_Warband"));
		Assert.Equal(shootTheLast ? 0 : 1, Stat("LevelLost_Warband"));
	}

	[Theory, InlineData(true), InlineData(false)]
	public void HangmanBalloonGrowsAndTheHealthBarFallsUntilTheRopeIsShot(bool inTime)
	{
		HangmanScene hangman = null;
		Transform quad = null, rope = null;
		ChargingGuy[] guys = new ChargingGuy[2];
		Level("Hangman", null, () =>
		{
			Build("Hangman", g =>
			{
				hangman = g.AddComponent<HangmanScene>();
				hangman.balloon = Child(g, "Balloon", 0, 5, 10).transform;
				hangman.balloonParticlesGO = Child(g, "BalloonParticles");
				hangman.balloonParticlesGO.SetActive(false);
				hangman.balloonPop = g.AddComponent<AudioSource>();
				hangman.healthPanel = g.AddComponent<UISlider>();
				// Both sequences start inactive. Gameplay starting within 30 frames therefore
				// means the level itself activated one of them.
				hangman.introSequence = Seq("Intro", true, 0.5f, hangman, "StartGameplay");
				hangman.introSequence.gameObject.SetActive(false);
				hangman.startSequence = Seq("Start", true, hangman, "StartGameplay");
				hangman.startSequence.gameObject.SetActive(false);
			});
			quad = Build("HealthHUD", g => g.AddComponent<HangmanHUD>().quad = Child(g, "Quad").transform).GetComponent<HangmanHUD>().quad;
			Build("Rope", g =>
			{
				RopeMesh mesh = g.AddComponent<RopeMesh>();
				// Four points 0.5 m apart, from y 4.5 down to 3, below the balloon at z 10.
				mesh.ropePoints = Enumerable.Range(0, 4).Select(i => Child(g, "Point" + i, 0, 4.5f - i * 0.5f, 10).transform).ToArray();
				rope = mesh.ropePoints[inTime ? 2 : 0]; // shot too late, the rope is split at its first point
				rope.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.5f, 0.1f);
				RopeSplitPiece piece = rope.gameObject.AddComponent<RopeSplitPiece>();
				piece.ropeMesh = mesh;
				piece.hangmanScene = hangman;
			});
			// Speed 0, so these chargers stand still as easy marks. Killing both is what
			// ACH_Hangman2Guys checks.
			for (int i = 0; i < 2; i++) guys[i] = Charger(new Vector3(i * 6 - 3, 0, 10), null, 0);
		});
		float fullBar = quad.localScale.x;
		Assert.Equal(0.9f, Camera.main.WorldToViewportPoint(quad.position).y, 3); // centred in its screen area, 0.075 to 0.125 from the top
		Frames(30);
		Assert.True(SceneSetup.GameplayStarted);
		for (int i = 0; i < (inTime ? 2 : 1); i++) Shoot(guys[i].transform.position + Vector3.up);
		Frames(220);
		// After 220 frames the balloon is expected to have grown to just under 1 and the bar to
		// have fallen to between half and 60 percent.
		Assert.InRange(hangman.balloon.localScale.x, 0.9f, 1f);
		Assert.InRange(quad.localScale.x / fullBar, 0.5f, 0.6f);
		if (!inTime) Frames(300);
		Shoot(rope.position); // too late once the balloon has burst
		Frames(15);

		Assert.Equal(2, Object.FindObjectsOfType<RopeMesh>().Length);
		Assert.Equal(inTime, Object.FindObjectsOfType<RopeMesh>().All(r => r.renderer.enabled)); // a rope left with no points draws nothing
		Assert.Equal(inTime, won.activeSelf);
		Assert.Equal(!inTime, lost.activeSelf);
		Assert.Equal(inTime, steam.Achievements.Contains("ACH_Hangman2Guys"));
		// A rope shot in time leaves the balloon and bar at about half. A late shot finds the
		// balloon burst at 1.5 and the bar empty.
		Assert.Equal(inTime ? 0.5f : 1.5f, hangman.balloon.localScale.x, 1);
		Assert.Equal(inTime, hangman.balloon.gameObject.activeSelf);
		Assert.Equal(!inTime, hangman.balloonParticlesGO.activeSelf);
		Assert.Equal(inTime ? 0.5f : 0f, quad.localScale.x / fullBar, 1);
		Assert.Equal(inTime ? 1 : 0, Stat("LevelWon_Hangman"));
		Assert.Equal(inTime ? 0 : 1, Stat("LevelLost_Hangman"));
	}

	[Theory, InlineData("WTell", "WTell", -9.81f), InlineData("Eggsterminator", "BreakStuff", -9.81f), InlineData("Space", "Space", 0f)]
	public void EggsOnRandomPathsBreakIntoPooledChunksUnderTheLevelsGravity(string level, string key, float gravity)
	{
		GameObject[] eggs = new GameObject[3];
		// Gravity comes from SceneSetup, and the first assertion below checks that it was applied
		// to Physics.gravity.
		Level(level, s => { s.startsImmediately = true; s.gravity = new Vector3(0, gravity, 0); }, () =>
		{
			// Only two targets are needed, though three eggs exist, so the third break tests that
			// the level is not won twice.
			Build("Rules", g => g.AddComponent<SceneTargets>().numTargets = 2);
			Build("Pool", g => g.AddComponent<PoolManager>());
			GameObject chunks = Prefab("Chunks", g => { g.AddComponent<AppleChunksExplode>(); Child(g, "Piece").AddComponent<Rigidbody>(); });
			WaypointPath[] paths = new WaypointPath[2];
			for (int p = 0; p < 2; p++)
				paths[p] = Build("Path" + p, g =>
				{
					WaypointPath path = g.AddComponent<WaypointPath>();
					path.loop = true;
					// Each path is a looping rectangle, x 1 to 4 and y 1 to 3 at z 8. It is
					// mirrored to negative x for the first path by the sign (p * 2 - 1).
					foreach (Vector2 corner in new[] { new Vector2(1, 1), new Vector2(4, 1), new Vector2(4, 3), new Vector2(1, 3) })
						path.waypoints.Add(Child(g, "Waypoint", (p * 2 - 1) * corner.x, corner.y, 8).transform);
				}).GetComponent<WaypointPath>();
			for (int i = 0; i < 3; i++)
				eggs[i] = Build("Egg", g =>
				{
					g.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
					g.AddComponent<MeshRenderer>();
					g.AddComponent<PathFollower>().maxSpeed = 0.5f;
					g.AddComponent<BreakShitEgg>().paths = paths;
					AppleChildCollider breakable = g.AddComponent<AppleChildCollider>();
					breakable.appleChunks = chunks;
					breakable.sendMessageOnBreak = "TargetHit";
					// The arrows fly at 40 m/s, well above this break speed of 5.
					breakable.velocityRequirement = 5;
				});
		});
		Vector3[] start = eggs.Select(e => e.transform.position).ToArray();
		Frames(20);

		Assert.Equal(new Vector3(0, gravity, 0), Physics.gravity);
		Assert.All(eggs, e => Assert.Equal(8f, e.transform.position.z));
		Assert.DoesNotContain(eggs, e => start.Contains(e.transform.position));
		// The arrow is aimed at each egg's current position, with 12 frames after each shot so the
		// breaks happen one at a time.
		foreach (GameObject egg in eggs) { Shoot(egg.transform.position); Frames(12); }
		Frames(10);

		Assert.DoesNotContain(eggs, e => e.renderer.enabled);
		Assert.Equal(3, Object.FindObjectsOfType<AppleChunksExplode>().Length);
		Assert.Equal(gravity == 0, Object.FindObjectsOfType<AppleChunksExplode>().All(c => c.GetComponentInChildren<Rigidbody>().transform.position.y > 0.9f)); // the chunks fall or float
		Assert.True(won.activeSelf);
		Assert.Equal(1, Stat("Level_" + key));
		Assert.Equal(1, Stat("LevelWon_" + key)); // the third egg does not win again
		// The arrow-distance float is expected only in levels with gravity.
		Assert.Equal(gravity != 0, steam.Floats.ContainsKey("GP_Total_ArrowDistance"));
	}

	[Theory, InlineData(true), InlineData(false)]
	public void CrossbowShootoutRunsItsStepsAndEndsOnTheEnemysDeathOrTheSixthShot(bool killTheEnemy)
	{
		Archer rambo = null;
		ChargingGuy enemy = null;
		GameObject crossbow = null, dead = null;
		GameObject[] help = null, effects = null;
		BodyJoint[] joints = null;
		Level("Rambo", null, () =>
		{
			Build("Rambo", g =>
			{
				rambo = g.AddComponent<Archer>();
				rambo.owned = true;
				rambo.arrowPrefab = arrowPrefab;
				rambo.maleArmsRenderer = g.AddComponent<MeshRenderer>();
				rambo.armsAnimator = g.AddComponent<Animator>();
				// The hand is both the arrow attach point and the right-arm base, 0.1 m behind the
				// bow, so a nocked arrow lines up with the string.
				rambo.arrowAttachPoint = rambo.rightArmBase = Child(g, "Hand", 0, 1.5f, 0.3f).transform;
				Bow bow = Child(g, "Bow", 0, 1.5f, 0.4f).AddComponent<Bow>();
				bow.arrowGuide = bow.transform;
				bow.stringCenter = Child(bow.gameObject, "String", 0, 0, -0.1f).transform;
				bow.stringRopeAttachment = Child(bow.gameObject, "StringRope", 0, 0, -0.1f).transform;
				bow.bowDrawAnimator = bow.gameObject.AddComponent<Animator>();
				bow.drawSound = bow.shootSound = bow.gameObject.AddComponent<AudioSource>();
				rambo.currentWeapon = bow;
				joints = Enumerable.Range(0, 8).Select(i => Child(g, "Joint" + i).AddComponent<BodyJoint>()).ToArray();
				foreach (BodyJoint joint in joints) joint.parentArcher = rambo;
			});
			enemy = Charger(new Vector3(0, 0, 12), null, 0);
			crossbow = Child(enemy.gameObject, "BigCrossbow", 0.8f, 1, 0);
			crossbow.AddComponent<Rigidbody>().isKinematic = true;
			// A straight run from z 12 to z 60. The enemy follows it once EnemyRun starts.
			WaypointPath path = Build("Path", g => g.AddComponent<WaypointPath>().waypoints.AddRange(new[] { Child(g, "From", 0, 0, 12).transform, Child(g, "To", 0, 0, 60).transform })).GetComponent<WaypointPath>();
			PathFollower run = enemy.gameObject.AddComponent<PathFollower>();
			run.path = path;
			run.accelerationRate = 10;
			dead = Build("DeadArcher");
			help = new[] { Build("Help") };
			effects = Enumerable.Range(0, 6).Select(i => Build("Shot" + i)).ToArray();
			// Help, shot effects and the dead archer all start hidden, so any of them becoming
			// active is the scene's doing.
			foreach (GameObject o in effects.Concat(help).Append(dead)) o.SetActive(false);
			Build("Shootout", g =>
			{
				RamboScene scene = g.AddComponent<RamboScene>();
				scene.enemyFollower = run;
				scene.ramboFollower = g.AddComponent<PathFollower>();
				scene.ramboArcher = rambo;
				scene.bigCrossbow = crossbow;
				scene.smallCrossbow = Build("SmallCrossbow", c => { c.AddComponent<MeshRenderer>().enabled = false; GunFire gun = c.AddComponent<GunFire>(); gun.flareObject = Child(c, "Flare"); gun.shotAudio = Prefab("ShotAudio", null); });
				scene.lClav = joints[0]; scene.lUpperArm = joints[1]; scene.lForearm = joints[2]; scene.lHand = joints[3];
				scene.rClav = joints[4]; scene.rUpperArm = joints[5]; scene.rForearm = joints[6]; scene.rHand = joints[7];
				scene.deadArcher = dead;
				scene.lastEffects = effects;
				scene.startHelp = help;
				scene.endSequence = Seq("End", false);
				// Steps run in this order on the scene. After a 0.3 s wait, the target switches to
				// SceneSetup for GameplayStart and then back to the scene for LastShoot.
				Seq("Steps", true, scene, "ThrowGun", "GrabSmallGun", "EnemyRun", "RamboLastMove", "SetJointsForFire", "GrabArrow", "NockArrow", 0.3f,
					Object.FindObjectOfType<SceneSetup>(), "GameplayStart", scene, "LastShoot");
			});
		}, spawn: false);
		Frames(30);

		Assert.Null(crossbow.transform.parent);
		Assert.True(crossbow.transform.position.x > 1.5f); // thrown along the enemy's right
		Assert.True(Object.FindObjectOfType<GunFire>().renderer.enabled);
		Assert.InRange(enemy.transform.position.z, 13.5f, 15f); // running past its walk (1 m/s)
		Assert.True(Quaternion.Angle(Quaternion.identity, joints[7].transform.localRotation) > 20f);
		Assert.Equal(rambo.currentArrow.transform.position, ((Bow)rambo.currentWeapon).stringRopeAttachment.position); // nocked
		Assert.True(help[0].activeSelf);
		// Both inputs start the shootout: the Fire1 axis in one case, Space in the other. Either
		// one must hide the help within two frames.
		if (killTheEnemy) Input.SetAxis("Fire1", 1); else Input.SetKey(KeyCode.Space, true);
		Frames(2);
		Input.ReleaseAll();
		Assert.False(help[0].activeSelf);
		if (killTheEnemy) Shoot(enemy.transform.position + Vector3.up);
		// 900 frames give an enemy left alive time to fire all six shots.
		Frames(900);

		Assert.Equal(killTheEnemy, won.activeSelf);
		Assert.Equal(!killTheEnemy, lost.activeSelf);
		Assert.Equal(killTheEnemy ? 0 : 6, effects.Count(e => e.activeSelf)); // a won shootout fires no more shots
		Assert.Equal(!killTheEnemy, dead.activeSelf);
		Assert.Equal(killTheEnemy, rambo.gameObject.activeSelf);
	}

	[Fact]
	public void EffectsAndSpawnersActOnTheirOwn()
	{
		GameObject crate = null, balloon = null, wall = null, crossing = null, tinted = null;
		Level("Effects", s => s.startsImmediately = true, () =>
		{
			Build("Floor", g => { g.transform.position = new Vector3(0, -0.5f, 0); g.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100); });
			Build("Effects", g => g.AddComponent<EffectManager>().effectObject = new[] { Prefab("BloodEffect", null) });
			wall = Build("Zombie", g => { g.transform.position = new Vector3(0, 1, 6); g.AddComponent<BoxCollider>().size = new Vector3(4, 2, 1); g.AddComponent<HitDamage>(); });
			crate = Build("Crate", g =>
			{
				g.transform.position = new Vector3(-5, 0.5f, 3);
				g.AddComponent<BoxCollider>();
				g.AddComponent<Rigidbody>().velocity = Vector3.right * 3; // sliding along the floor
				// 441000 samples at 44100 Hz make a 10 s mono clip, so each thud source stays
				// playing while the count is taken.
				g.AddComponent<ImpactEffects>().impactSounds = new[] { AudioClip.Create("Thud", 441000, 1, 44100, false) };
			});
			Build("Balloon", g =>
			{
				balloon = Child(g, "Balloon");
				balloon.AddComponent<BalloonMovement>();
				BalloonExploder exploder = g.AddComponent<BalloonExploder>();
				exploder.balloon = balloon;
				exploder.explodeParticles = Prefab("Pop", p => p.AddComponent<ParticleSystem>());
				// The balloon pops through its own sequence calling Explode as the level starts.
				g.AddComponent<FloatingBallooon>();
				Seq("PopBalloon", true, exploder, "Explode");
			});
			Build("Spawner", g =>
			{
				SpawnArea area = Child(g, "Area", 10, 3, 10).AddComponent<SpawnArea>();
				area.maxPoint = new Vector3(4, 0, 4);
				RandomSpawn spawn = g.AddComponent<RandomSpawn>();
				spawn.spawnAreas = new[] { area };
				// The constant bounce curve and a 2 m drop are what the final height range of 0.4
				// to 1.6 is based on.
				spawn.spawnObjects = new[] { Prefab("Pickup", p => { PickupMove move = p.AddComponent<PickupMove>(); move.bounceCurve = AnimationCurve.Linear(0, 1, 1, 1); move.dropDistance = 2; move.dropSpeed = 2; }) };
				spawn.spawnFrequency = 1;
			});
			tinted = Build("Tinted", g => { g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")); g.AddComponent<MaterialColourGradient>().gradient = new Gradient(); });
			// Starts at x 0.2 and moves at 2 m/s, so it crosses its destroy point early in the 70
			// frames.
			crossing = Build("CrossingPickup", g => { g.transform.position = new Vector3(0.2f, 1, 0); PickupMove move = g.AddComponent<PickupMove>(); move.bounceCurve = AnimationCurve.Linear(0, 1, 1, 1); move.dropDistance = 0; move.moveSpeed = 2; move.destroyAtX = 0.5f; });
		});
		Collider ball = null;
		foreach (float speed in new[] { 5f, 15f }) // a soft bump, then a hard hit
			ball = Build("Soccer Ball", g => { g.transform.position = new Vector3(speed / 5 - 2, 1, 0); g.AddComponent<SphereCollider>().radius = 0.2f; g.AddComponent<Rigidbody>().velocity = Vector3.forward * speed; }).collider;
		Build("Net", g => { g.transform.position = new Vector3(1, 1, 3); g.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f); g.AddComponent<IgnoreCollision>().ignoreColliders = new[] { ball }; }); // the hard hit goes through it
		Arrow arrow = Shoot(wall.transform.position + Vector3.up * 0.5f);
		arrow.explode = true; // as the exploding arrow's prefab has it
		Frames(70);
		Assert.False(crossing); // moved left past -0.5 and destroyed
		tinted.SetActive(false); // back in its pool, then out again
		Frames(1);
		tinted.SetActive(true);
		// After the disable and re-enable, the renderer must still use the Diffuse shader.
		Assert.Same(Shader.Find("Diffuse"), tinted.renderer.sharedMaterial.shader);
		Transform pickup = Object.FindObjectOfType<PickupMove>().transform;
		float spawnedAt = pickup.position.x;

		// The arrow tip, one arrow length along its forward axis, is where the explosion is
		// expected.
		Vector3 hit = arrow.transform.position + arrow.transform.forward * arrow.arrowLength;
		Explosion explosion = Object.FindObjectOfType<Explosion>();
		Assert.True(Vector3.Distance(hit, explosion.transform.position) < 0.5f);
		Assert.False(explosion.thisParticleSystem.enableEmission);
		// Exactly one blood effect is expected, at x 1, the lane of the hard-hit ball.
		Assert.Equal(new[] { 1f }, Object.FindObjectsOfType<Transform>().Where(t => t.name == "BloodEffect(Clone)").Select(t => t.position.x));
		Assert.Equal(7, Object.FindObjectsOfType<AudioSource>().Count(a => a.clip != null && a.clip.name == "Thud")); // one each 0.2 s of sliding, within the budget of 10
		Assert.True(crate.transform.position.x > -2f);
		Frames(110);

		Assert.Null(Object.FindObjectOfType<Explosion>());
		Assert.False(balloon.activeSelf);
		Assert.True(Object.FindObjectOfType<ParticleSystem>().transform.position.y > 0f); // popped where the balloon had floated to
		Assert.InRange(balloon.transform.localPosition.y, -0.12f, 0.12f); // bobbing
		PickupMove[] pickups = Object.FindObjectsOfType<PickupMove>();
		// Three pickups spawned, all inside the area's z range of 10 to 14.
		Assert.Equal(3, pickups.Length);
		Assert.All(pickups, p => Assert.InRange(p.transform.position.z, 10f, 14f));
		Assert.InRange(pickup.position.y, 0.4f, 1.6f); // dropped 2 m, bouncing
		Assert.InRange(pickup.position.x, spawnedAt - 1.7f, spawnedAt - 1.5f); // then moving along x
	}
}
