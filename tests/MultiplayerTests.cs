/*
 * Drives multiplayer game modes in tests by building, in code, the objects each scene holds,
 * hosting a level and stepping frames while asserting on labels, chat lines, spawned objects and
 * Steam stats. StartScene must run first in each test: it resets the shared prefab root and
 * creates the persistent managers. The prefab builders then make inactive templates, and a level
 * builder wires them into scene scripts; Host registers that builder and starts the server. Remote
 * players come from TNManager's AddRemotePlayer, CreateFromRemote and Rfc deliveries, and
 * TNManager.SentToRemote records outgoing RFCs for the assertions.
 */
using System;
using System.Linq;
using System.Reflection;
using TNet;
using UnityEngine;
using Xunit;

/// <summary>Jobs 32-37: multiplayer modes, remote players, stats. The start scene's managers are built, the host's
/// level is built as its scene holds it, and the server is started through NetworkManager.HostServer.</summary>
public class MultiplayerTests : GameTest
{
	// GameTest's reset puts back the first instances of TNManager's player list, player and client, which keep what
	// earlier tests added; the stand-in's own reset after it gives this test fresh ones.

	// ---- building what the scenes hold ----
	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so the coordinates are relative to the parent;
		// with a null parent they are world coordinates.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	/// <summary>
	/// The setter runs on the new component before it is returned, so callers can configure it
	/// inline and still keep the typed reference.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component { T c = go.AddComponent<T>(); set?.Invoke(c); return c; }
	/// <summary>Gives a scene script's empty UI, sound, effect and marker slots blank objects of their own.</summary>
	static void Fill(Component c)
	{
		// Only public instance fields are visited, so private serialized slots stay as they are.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// For array fields e is the element type; for other fields e is the field type itself,
			// so one set of type checks serves both.
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
			object v = f.GetValue(c);
			// Skipped: NonSerialized fields, arrays that already have elements, fields already
			// holding a live Unity object (the implicit bool also treats destroyed objects as
			// empty) and Transform arrays, which scene builders fill themselves.
			if (f.IsDefined(typeof(NonSerializedAttribute)) || v is Array a && a.Length > 0 || v is UnityEngine.Object o && o || t.IsArray && e == typeof(Transform)) continue;
			// Only GameObject and Transform slots and slots whose type derives from one of the
			// listed UI, audio, particle or renderer types get filled; any other field is left
			// alone.
			if (e != typeof(GameObject) && e != typeof(Transform) && !new[] { typeof(UIRect), typeof(UISlider), typeof(UIToggle), typeof(UIInput), typeof(AudioSource), typeof(ParticleSystem), typeof(Renderer) }.Any(b => b.IsAssignableFrom(e))) continue;
			// GameObjects are named by field plus index; a single Transform comes from an object
			// named by the field alone. For Renderer slots the code adds a MeshRenderer instead of
			// the Renderer type itself.
			Func<int, object> make = i => e == typeof(GameObject) ? Go(f.Name + i) : e == typeof(Transform) ? (object)Go(f.Name).transform : Go(f.Name + i).AddComponent(e == typeof(Renderer) ? typeof(MeshRenderer) : e);
			// A single field gets one object built with index 0. An array gets five, so a
			// UILabel[] field named labels gets objects labels0 to labels4, each holding its own
			// UILabel.
			if (!t.IsArray) f.SetValue(c, make(0));
			else { Array arr = Array.CreateInstance(e, 5); for (int i = 0; i < 5; i++) arr.SetValue(make(i), i); f.SetValue(c, arr); }
		}
	}

	/// <summary>
	/// Root for every template: being inactive keeps its children from waking until they are
	/// cloned, and DontDestroyOnLoad keeps them through level loads.
	/// </summary>
	static Transform prefabs;
	/// <summary>A prefab: an asset that wakes only in its clones.</summary>
	static GameObject Prefab(string name, Action<GameObject> setup)
	{
		// The null test catches an unset field; the Unity bool test catches a root destroyed
		// since, and either case rebuilds it.
		if (prefabs == null || !prefabs) { prefabs = Go("Prefabs").transform; prefabs.gameObject.SetActive(false); UnityEngine.Object.DontDestroyOnLoad(prefabs.gameObject); }
		GameObject go = Go(name, prefabs);
		setup(go);
		return go;
	}

	/// <summary>The start scene: GameManager with its Steam object, the camera rig, NetworkManager.</summary>
	static void StartScene(bool steam = true)
	{
		// Clearing the field makes the next Prefab call build a new root for this test instead of
		// reusing a root kept from an earlier one.
		prefabs = null;
		Build("GameManager", g =>
		{
			Add<DontDestroyObject>(g);
			// The Steam object holding Stats is created inactive; GameManager receives it together
			// with the steam flag the test chose.
			GameObject st = Go("Steam", g.transform);
			st.SetActive(false);
			Add<Stats>(st);
			Add<GameManager>(g, m => { m.steamObject = st; m.steam = steam; });
		});
		Build("CameraRig", g =>
		{
			GameObject cam = Go("Main Camera", g.transform);
			// The tag lets Camera.main find this camera, which the siege test uses to place health
			// bars on screen.
			cam.tag = "MainCamera";
			Add<CameraManager>(g, m => m.mainCamera = Add<Camera>(cam));
		});
		Build("NetworkManager", g => { Add<DontDestroyObject>(g); Add<NetworkManager>(g); });
		// AddComponent returns the DontDestroyObject, whose gameObject is g itself. The single
		// Explosion template is what the horde test later finds as "Explosion(Clone)".
		Build("ObjectManager", g => Add<ObjectManager>(Add<DontDestroyObject>(g).gameObject, o => { o.heads = new GameObject[0]; o.explosion = new[] { Prefab("Explosion", e => { }) }; }));
		// Steps the start scene for 60 frames before the test hosts anything.
		Frames(60);
	}

	/// <summary>Hosts the level through the menu's call and steps until the channel is joined.</summary>
	static void Host(string level, int mode, Action build)
	{
		// The builder is registered under the level name before hosting, so loading that level
		// runs it; the builder may run again on later loads, which the loads counters check.
		EngineLoop.RegisterLevel(level, build);
		NetworkManager.HostServer("Test server", mode, level, "", 10);
		// At most ten single frames, stopping as soon as the channel is joined; the assert fails
		// the test if ten were not enough.
		for (int i = 0; i < 10 && !TNManager.isInChannel; i++) Frames(1);
		Assert.True(TNManager.isInChannel);
	}

	/// <summary>What every multiplayer level holds: its SceneSetup and the chat window.</summary>
	static void LevelBasics()
	{
		// The UI camera sits on its own object rather than under SceneSetup.
		Build("SceneSetup", g => Add<SceneSetup>(g, s => { s.multiplayer = true; s.uiCamera = Add<Camera>(Go("UICamera")); }));
		Build("Chat", g =>
		{
			Add<TNObject>(g);
			// The chat line template is inactive and kept outside the table, so only the cloned
			// lines appear among the table's labels.
			GameObject line = Go("ChatLine");
			line.SetActive(false);
			Add<UILabel>(line);
			Add<ChatInput>(g, c => { c.linePrefab = Add<ChatLabel>(line); c.table = Add<UITable>(Go("Table", g.transform)); });
		});
	}
	/// <summary>
	/// Returns the label texts in child order, which the chat assertions compare directly or after
	/// skipping earlier lines.
	/// </summary>
	static string[] Chat() { return ChatInput.ChatWindow.table.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }
	/// <summary>
	/// Needs ArcherPrefab to have run first, since it reads the static template that ArcherPrefab
	/// assigns; the level then places the new archer.
	/// </summary>
	static Archer HisArcher(Player p) { return TNManager.CreateFromRemote(p, ProbablyArcheryDefinitions.ArcherPrefab, Vector3.zero, Quaternion.identity).GetComponent<Archer>(); }
	/// <summary>An RFC from a remote player's machine arriving here.</summary>
	static void Rfc(Player from, TNObject to, byte id, params object[] args) { TNManager.DeliverFromRemote(from, to, id, args); }
	/// <summary>
	/// TryGetValue leaves v at 0 when the key is absent, so a stat never raised reads 0, as the
	/// MPLost_Deathmatch check expects. It needs Stats.SteamsStats set; the Steam test reads it
	/// directly because there it may be null.
	/// </summary>
	static int Stat(string key) { int v; ((ManagedSteam.SteamStats)Stats.SteamsStats).Ints.TryGetValue(key, out v); return v; }

	/// <summary>The multiplayer archer with its arms, bow and arrows.</summary>
	static GameObject ArcherPrefab()
	{
		// The arrow template comes first because the archer's Archer component takes it as
		// arrowPrefab.
		GameObject arrow = Prefab("Arrow", a =>
		{
			a.layer = LayerMask.NameToLayer("Arrow");
			Add<Rigidbody>(a);
			Add<BoxCollider>(a, b => b.size = Vector3.one * 0.1f);
			Add<TrailRenderer>(a);
			Add<Arrow>(a, r => { r.rendererObject = Go("Mesh", a.transform); r.flyAudio = Add<AudioSource>(a); });
		});
		// The assignment stores the template in ProbablyArcheryDefinitions.ArcherPrefab and
		// returns the same object.
		return ProbablyArcheryDefinitions.ArcherPrefab = Prefab("Archer", g =>
		{
			Add<TNObject>(g);
			Transform arm = Go("RightArm", g.transform, 0.2f, 1.5f).transform;
			GameObject bowGo = Go("Bow", g.transform, 0, 1.5f, 0.5f);
			// The bow's guide, string centre and rope point are children of the bow object, so
			// they move with it.
			Bow bow = Add<Bow>(bowGo, b =>
			{
				b.arrowGuide = Go("Guide", bowGo.transform).transform;
				b.stringCenter = Go("String", bowGo.transform, 0, 0, -0.1f).transform;
				b.stringRopeAttachment = Go("Rope", bowGo.transform).transform;
				b.drawSound = Add<AudioSource>(bowGo);
				b.shootSound = Add<AudioSource>(bowGo);
				b.bowDrawAnimator = Add<Animator>(bowGo);
			});
			Add<Archer>(g, a =>
			{
				a.currentWeapon = bow;
				a.rightArmBase = arm;
				a.arrowPrefab = arrow;
				a.arrowAttachPoint = Go("ArrowAttach", g.transform, 0, 1.5f, 0.4f).transform;
				a.maleArmsRenderer = Add<MeshRenderer>(Go("ArmsMale", g.transform));
				a.femaleArmsRenderer = Add<MeshRenderer>(Go("ArmsFemale", g.transform));
				a.livingColliders = new Collider[] { Add<BoxCollider>(g) };
			});
		});
	}

	// ---- 32: team deathmatch ----
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job32_DeathmatchTeamsCountdownSpawnAndWipeOut(bool hostPicksGreen)
	{
		// Each case builds its scene anew; the Theory flag picks whether the host switches to
		// green before Bob arrives.
		StartScene();
		ArcherPrefab();
		MultiplayerDeathmatchSetup dm = null;
		Transform[] red = null, green = null;
		// Counts runs of the level builder: the first host load makes 1, and the reload after the
		// round ends makes 2.
		int loads = 0;
		Host("MPDeathmatch", 0, () =>
		{
			loads++;
			LevelBasics();
			red = new[] { Go("RedSpawn", null, 0, 0, -30).transform };
			green = new[] { Go("GreenSpawn", null, 0, 0, 30).transform };
			// The green spawn at z 30 is turned 180 degrees to face the red spawn at z -30.
			green[0].rotation = Quaternion.Euler(0, 180, 0);
			Build("Deathmatch", g =>
			{
				Add<TNObject>(g);
				dm = Add<MultiplayerDeathmatchSetup>(g, d =>
				{
					d.side1SpawnPoints = green; // the scene's side 1 is the green team's end
					d.side2SpawnPoints = red;
					Fill(d);
				});
			});
		});
		Frames(2);
		// The host starts on red, so the switch adds a second "joined" line to the chat.
		if (hostPicksGreen) dm.JoinGreen();
		Assert.Equal("Waiting for players...", dm.matchJoinInfoLabel.text);

		Player bob = TNManager.AddRemotePlayer("Bob");
		int bobTeam = hostPicksGreen ? 0 : 1;
		// Last takes the latest RFC 10 sent to Bob; its first argument is the team chosen for him,
		// 0 when the host is green and 1 otherwise.
		Assert.Equal((byte)bobTeam, TNManager.SentToRemote.Last(r => r.rfcID == 10 && r.to == bob).args[0]); // the host picks Bob's team
		Rfc(bob, dm.tnObject, 7, (byte)bobTeam, bob.id); // Bob's client answers with his team
		Rfc(bob, dm.tnObject, 7, (byte)(1 - bobTeam), bob.id); // leaving his team empty: refused
		// The chat shows the green team as "Blue Team"; there is no line for Bob's refused switch.
		Assert.Equal(hostPicksGreen ? "SteamPlayer joined Red Team|SteamPlayer joined Blue Team|Bob joined Red Team" : "SteamPlayer joined Red Team|Bob joined Blue Team", string.Join("|", Chat()));
		Assert.Contains("Bob", (hostPicksGreen ? dm.redNameLabels : dm.greenNameLabels)[0].text);

		Frames(30);
		Assert.Equal("Round will begin in 4 seconds", dm.matchJoinInfoLabel.text);
		// Another 230 frames carry the countdown past its end.
		Frames(230);
		Assert.Contains("Match Started", Chat());
		Archer mine = GameManager.PlayerArcher;
		Archer his = HisArcher(bob);
		// Each archer becomes a child of its team's spawn point, so the parent tells which team it
		// spawned for.
		Assert.Equal(hostPicksGreen ? green[0] : red[0], mine.transform.parent);
		Assert.Equal(hostPicksGreen ? red[0] : green[0], his.transform.parent);
		// The spawns are 60 units apart along z, so an archer facing the other gets a dot product
		// well above 10 and one facing away gets a negative one.
		Assert.True(Vector3.Dot(mine.transform.forward, his.transform.position - mine.transform.position) > 10f);
		Assert.True(Vector3.Dot(his.transform.forward, mine.transform.position - his.transform.position) > 10f);
		// With one archer per side, the random picks can only return those two archers.
		Assert.Equal(hostPicksGreen ? new[] { his, mine } : new[] { mine, his }, new[] { dm.GetRandomArcherSide1(), dm.GetRandomArcherSide2() }); // red's archers, then green's
		Assert.Equal(1, Stat("MPMatch_Deathmatch"));

		Rfc(bob, his.tnObject, 8); // Bob's archer falls: his team is wiped out
		Assert.True((hostPicksGreen ? dm.greenWinLabel : dm.redWinLabel).activeSelf);
		Assert.False((hostPicksGreen ? dm.redWinLabel : dm.greenWinLabel).activeSelf);
		// The host's side won, so only the win stat rises.
		Assert.Equal(1, Stat("MPWon_Deathmatch"));
		Assert.Equal(0, Stat("MPLost_Deathmatch"));
		// 260 frames end the round and reload the level, so loads reaches 2 while Bob keeps his
		// place in the name labels.
		Frames(260);
		Assert.Equal(2, loads);
		Assert.False(dm.redWinLabel.activeSelf || dm.greenWinLabel.activeSelf);
		Assert.Contains("Bob", (hostPicksGreen ? dm.redNameLabels : dm.greenNameLabels)[0].text);
		Frames(260); // the next round starts
		TNManager.RemoveRemotePlayer(bob);
		Assert.DoesNotContain("Bob", (hostPicksGreen ? dm.redNameLabels : dm.greenNameLabels)[0].text);
		Assert.Contains("Bob left the game", Chat());
		// The first round's win plus the round ended by Bob leaving make 2; a second count for the
		// same leave would make 3.
		Assert.Equal(2, Stat("MPWon_Deathmatch")); // his team is left empty: the round ends, once
	}

	[Fact]
	public void Job32_DeathmatchClientListsArchersByTheTeamsItsHostSends()
	{
		StartScene();
		ArcherPrefab();
		MultiplayerDeathmatchSetup dm = null;
		// Fill is passed as the setter, so only its slots are filled and the spawn point arrays
		// stay as the component left them.
		Host("MPDeathmatch", 0, () => { LevelBasics(); Build("Deathmatch", g => { Add<TNObject>(g); dm = Add<MultiplayerDeathmatchSetup>(g, Fill); }); });
		Player bob = TNManager.AddRemotePlayer("Bob"), carl = TNManager.AddRemotePlayer("Carl");
		TNManager.SetHost(bob); // Bob's server runs the next match
		TNManager.LoadLevel("MPDeathmatch");
		Frames(2);
		Archer carls = HisArcher(carl); // before his team is known
		// RFC 12 carries a player id and a team: Carl gets 1 (green) and Bob 0 (red).
		Rfc(bob, dm.tnObject, 12, carl.id, 1);
		Rfc(bob, dm.tnObject, 12, bob.id, 0);
		Archer bobs = HisArcher(bob); // after
		Assert.Equal(new[] { bobs, carls }, new[] { dm.GetRandomArcherSide1(), dm.GetRandomArcherSide2() }); // red's archers, then green's
		// Only Carl's archer, created before any team was known, logs the warning; Bob's, created
		// after, does not.
		Assert.Single(Debug.Lines, l => l.Contains("AddArcher called before player assigned team"));
	}

	// ---- 33: co-op horde ----
	static GameObject EnemyPrefab()
	{
		return Prefab("AppleHead", g =>
		{
			Add<TNObject>(g);
			Add<BoxCollider>(g, b => { b.center = Vector3.up; b.size = Vector3.one * 2; });
			Add<HordeEnemy>(g);
		});
	}
	/// <summary>
	/// Team health defaults to 10; the horde test passes 1 to make a single reaching enemy end the
	/// team.
	/// </summary>
	static MultiplayerHordeSetup HordeLevel(float teamHealth = 10)
	{
		LevelBasics();
		MultiplayerHordeSetup horde = null;
		SpawnPoint Spawn(SpawnPoint.SpawnPointType type, float x, float z)
		{
			SpawnPoint p = Add<SpawnPoint>(Go(type + "Spawn", null, x, 0, z), s => s.type = type);
			// Points with positive z are turned 180 degrees so enemies at z 20 face the players on
			// the z 0 line.
			p.transform.rotation = Quaternion.Euler(0, z > 0 ? 180 : 0, 0);
			return p;
		}
		Build("Horde", g =>
		{
			Add<TNObject>(g);
			HordeWave wave = Add<HordeWave>(Go("Wave1", g.transform));
			// Two events, at times 0 and 0.5, each spawn an AppleHead, one at x -2 and one at x 2.
			wave.waveEvents.Add(new HordeWaveEvent(0f, Spawn(SpawnPoint.SpawnPointType.AppleHead, -2, 20)));
			wave.waveEvents.Add(new HordeWaveEvent(0.5f, Spawn(SpawnPoint.SpawnPointType.AppleHead, 2, 20)));
			horde = Add<MultiplayerHordeSetup>(g, h =>
			{
				h.playerSpawnPoints = new[] { Spawn(SpawnPoint.SpawnPointType.Player, -2, 0), Spawn(SpawnPoint.SpawnPointType.Player, 2, 0) };
				h.waves = new[] { wave };
				h.maxTeamHealth = teamHealth;
				// Index 0 stays null and index 1 holds the AppleHead template; the remote enemy
				// test spawns from index 1 as well.
				h.enemyPrefabs = new[] { null, EnemyPrefab() };
				Fill(h);
			});
		});
		return horde;
	}

	[Theory]
	[InlineData(10f, true)]
	[InlineData(1f, false)]
	public void Job33_HordeEnemiesTargetArchersDamageTheTeamAndKillsAreCredited(float teamHealth, bool won)
	{
		StartScene();
		ArcherPrefab();
		MultiplayerHordeSetup horde = null;
		// Mode 1 is passed for the horde level here, as in the remote players test.
		Host("MPHorde", 1, () => horde = HordeLevel(teamHealth));
		Player bob = TNManager.AddRemotePlayer("Bob");
		Frames(2);
		Assert.Equal(1, Stat("MPMatch_Horde"));
		Archer his = HisArcher(bob);
		// The host takes the first player spawn at x -2, so Bob's archer lands on the second, at x
		// 2.
		Assert.Equal(new Vector3(2, 0, 0), his.transform.position);
		Assert.Equal(new Vector3(-2, 0, 0), GameManager.PlayerArcher.transform.position);

		Frames(290); // the first wave comes
		Assert.Equal("Wave 1", horde.waveLabel.text);
		HordeEnemy[] enemies = UnityEngine.Object.FindObjectsOfType<HordeEnemy>();
		Assert.Equal(2, enemies.Length);
		foreach (HordeEnemy e in enemies) // each walks at an archer
			Assert.True(new[] { -2, 2 }.Min(x => Vector3.Angle(e.transform.forward, new Vector3(x, 0, 0) - e.transform.position)) < 1f);

		// RFC 3 grabs the arrow and RFC 4 releases it from chest height in front of Bob, aimed one
		// unit above enemy 1's base, at speed 50, with fromBow saying whether the bow shot it.
		Action<bool> shoot = fromBow =>
		{
			Rfc(bob, his.tnObject, 3); // Bob grabs an arrow and lets it go
			Vector3 from = his.transform.position + new Vector3(0, 1.2f, 1);
			Rfc(bob, his.tnObject, 4, from, (enemies[1].transform.position + Vector3.up - from).normalized, 50f, fromBow);
			Frames(40);
		};
		shoot(false); // dropped, not shot: it does no harm
		Assert.True(enemies[1].enabled);
		shoot(true);
		Assert.False(enemies[1].enabled);
		Assert.Equal(1, MultiplayerHordeSetup.Kills[bob.id]);
		// The host reports the kill to remotes as RFC 5 with Bob's id and his count, 1.
		Assert.Contains(TNManager.SentToRemote, r => r.rfcID == 5 && (int)r.args[0] == bob.id && (int)r.args[1] == 1);

		Frames(320); // the other reaches the archers
		Assert.False(enemies[0].enabled);
		// One hit takes one point: with 10 health the bar reads 9/10 = 0.9, and with 1 it reads 0,
		// so the win and loss stats below split on teamHealth.
		Assert.Equal((teamHealth - 1) / teamHealth, horde.teamHealthBar.value);
		GameObject blast = GameObject.Find("Explosion(Clone)");
		// The blast sits on the archers' z 0 line, within half a unit.
		Assert.InRange(blast.transform.position.z, 0f, 0.5f);
		Assert.True(SceneSetup.LevelFinished);
		Assert.Equal(won ? 1 : 0, Stat("MPWon_Horde"));
		Assert.Equal(won ? 0 : 1, Stat("MPLost_Horde"));
	}

	// ---- 34: zombie soccer ----
	static GameObject ZoccerPlayerPrefab()
	{
		return Prefab("ZoccerPlayer", g =>
		{
			// Each clip name is added as its own one-second clip, so the player's animation
			// lookups by name find a clip.
			Add<Animation>(g, a => { foreach (string n in "idle runsound sprintsound Kick Hit BatHold GunPose Shoot".Split(' ')) a.AddClip(new AnimationClip(n, 1), n); });
			Add<Ragdoll>(g);
			GameObject head = Go("Head", g.transform, 0, 1.6f);
			Add<BoxCollider>(head);
			Add<HitDamage>(head);
			ZoccerPlayer p = Add<ZoccerPlayer>(g);
			// Fill must run before the ZoccerApple setter, which reads p.batRenderer and would get
			// null without it.
			Fill(p);
			p.zoccerApple = Add<ZoccerApple>(g, a =>
			{
				a.zoccerPlayer = p;
				a.renderer = Add<MeshRenderer>(head);
				a.batRenderer = p.batRenderer;
				a.batRenderer.sharedMaterials = new Material[2];
				a.materials = a.batMaterials = new Material[3];
				a.appleChildCollider = Add<AppleChildCollider>(head);
				a.matchingAppleChunks = new GameObject[3];
			});
		});
	}
	static ZoccerScene ZoccerLevel()
	{
		LevelBasics();
		ZoccerScene zoccer = null;
		// A box 1 unit tall centred at y -0.5 puts the ground's top at y 0.
		Add<BoxCollider>(Go("Ground", null, 0, -0.5f), b => b.size = new Vector3(100, 1, 100));
		GameObject ball = Go("Soccer Ball", null, 0, 0.61f);
		Add<SphereCollider>(ball);
		Rigidbody body = Add<Rigidbody>(ball, r => r.mass = 40);
		GameObject me = Build("Player", g =>
		{
			Add<CharacterController>(g);
			Add<vp_FPPlayerEventHandler>(g);
			Add<vp_PlayerDamageHandler>(g);
			Fill(Add<BallHit>(g, h => h.ballRigidbody = body));
		});
		// The goal trigger at z 20 is 6 units wide, and its goalSide of 1 is the side the kick
		// test scores on.
		Build("GreenGoal", g =>
		{
			g.transform.position = new Vector3(0, 1, 20);
			Add<BoxCollider>(g, b => { b.isTrigger = true; b.size = Vector3.one * 6; });
			Add<Goal>(g, o => { o.soccerBall = ball.transform; o.goalSide = 1; });
		});
		GameObject zombie = Prefab("Zombie", g =>
		{
			Add<TNObject>(g); Add<NavMeshAgent>(g); Add<LODGroup>(g); Add<Animator>(g);
			Add<Zombie>(g, z => z.zombieSounds = new[] { new AudioClip() });
		});
		Build("ZombieSpawn", g =>
		{
			// Zombies spawn inside a box from x -8 to -6 and z -4 to 0, the area the respawned
			// host ends up in.
			SpawnArea area = Add<SpawnArea>(g, a => { a.minPoint = new Vector3(-8, 0, -4); a.maxPoint = new Vector3(-6, 0, 0); });
			Add<SoccerSpawn>(g, z => { z.spawnObjects = new[] { zombie }; z.spawnAreas = new[] { area }; z.fieldArea = area; });
		});
		Build("Zoccer", g =>
		{
			Add<TNObject>(g);
			zoccer = Add<ZoccerScene>(g, z =>
			{
				z.playerTransform = me.transform;
				z.player = me.GetComponent<vp_FPPlayerEventHandler>();
				z.playerDamageHandler = me.GetComponent<vp_PlayerDamageHandler>();
				z.fpCamera = Add<vp_FPCamera>(Go("FPCamera"));
				z.ballRigidbody = body;
				z.ghostBallRigidbody = Add<Rigidbody>(Go("GhostBall"));
				z.kickClips = new[] { new AudioClip() };
				z.zoccerPlayerPrefab = ZoccerPlayerPrefab();
				z.redSpawns = new[] { Go("RedSpawn", null, 0, 0.61f, -2).transform };
				z.greenSpawns = new[] { Go("GreenSpawn", null, 0, 0.61f, 2).transform };
				Fill(z);
			});
		});
		return zoccer;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Job34_ZoccerTeamsKickGoalLimitZombiesWeaponsDeathsAndColourblind(bool scoreLimit)
	{
		StartScene();
		ZoccerScene z = null;
		int loads = 0;
		// Mode 2 is the zombie soccer level; loads counts builds as in the deathmatch test.
		Host("Zoccer", 2, () => { loads++; z = ZoccerLevel(); });
		TNObject tn = z.GetComponent<TNObject>();
		void StartMatch(string limit) // the host's match settings
		{
			(scoreLimit ? z.scoreLimitToggle : z.timeLimitToggle).value = true;
			if (scoreLimit) z.ToggleChangedPoints(); else z.ToggleChangedTime();
			(scoreLimit ? z.scoreLimitInput : z.timeLimitInput).value = limit;
			z.StartMatch();
		}
		// A zombie cloned before the match and marked dead should have its Animator and
		// NavMeshAgent turned off, as checked after the match starts.
		Zombie corpse = ((GameObject)UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<SoccerSpawn>().spawnObjects[0])).GetComponent<Zombie>();
		corpse.dead = true; // one lies dead from the start
		StartMatch("1");
		Assert.Equal(scoreLimit ? "First to 1 wins" : "", z.scoreLimitLabel.text);
		z.JoinRed();
		Player bob = TNManager.AddRemotePlayer("Bob");
		// RFC 17 sets team 1, green, for Bob's id.
		Rfc(bob, tn, 17, (byte)1, bob.id);
		z.JoinGreen(); // too soon to change teams
		Frames(5);
		Assert.Equal(new[] { "SteamPlayer joined Red Team", "Match Started", "Bob joined Green Team" }, Chat());
		// A team change right after joining is refused, and the label gives the wait left.
		Assert.Equal("Can't change teams for 29 seconds", z.cantChangeTeamsLabel.text);
		Assert.Equal(new[] { "SteamPlayer", "Bob" }, new[] { z.redNameLabels[0].text, z.greenNameLabels[0].text });
		Assert.False(corpse.GetComponent<Animator>().enabled || corpse.GetComponent<NavMeshAgent>().enabled);
		ZoccerPlayer his = z.zoccerPlayers[bob];
		Assert.Equal(1, his.team);

		// RFC 25 is Bob's bat hitting us for 20, followed by the attacker's id.
		Rfc(bob, tn, 25, TNManager.playerID, 20f, ZoccerScene.DamageType_Bat, bob.id); // Bob's bat
		z.player.CurrentWeaponID.Set(2);
		his.GetComponentInChildren<HitDamage>().SendMessage("Damage", 2f); // and ours
		// The RFC 3 sent to Bob carries 20, not the 2 passed to the head's Damage.
		Assert.Contains(TNManager.SentToRemote, r => r.to == bob && r.rfcID == 3 && (float)r.args[0] == 20f);
		Rfc(bob, tn, 24, bob.id, ZoccerScene.DamageType_Bat); // Bob's machine: he died of it
		Assert.Equal(1, Stat("GP_MP_Kills_Zoccer_Bat"));
		Frames(300); // respawned among the zombies
		// The first three chat lines are skipped, and Distinct folds repeated zombie deaths into
		// one line.
		Assert.Equal(new[] { "SteamPlayer was battered by Bob", "SteamPlayer was torn apart by a zombie" }, Chat().Skip(3).Distinct());
		Assert.True(Stat("GP_Zoccer_ZombieDeaths") > 0);
		Assert.Equal(0, Stat("GP_Zoccer_Kills_Total") - Stat("GP_MP_Kills_Zoccer_Bat"));

		// Space held for five frames kicks the ball placed just in front of the red spawn toward
		// the green goal.
		Input.SetKey(KeyCode.Space, true); // kick
		Frames(5);
		Input.SetKey(KeyCode.Space, false);
		Frames(100);
		Assert.Equal("[FF0000]1[-] - [00FF00]0[-]", z.scoreLabel.text);
		Assert.Contains("SteamPlayer scored a goal!", Chat());
		Assert.Equal(1, Stat("GP_Zoccer_GoalsScored"));
		// A limit of "1" under the time setting counts down, reading 00:51 at this point; under
		// the score limit this label stays empty.
		Assert.Equal(scoreLimit ? "" : "00:51", z.timeLimitLabel.text);
		// GoalScored(0) gives green its goal, making 1-1; 2600 frames run the clock out for a
		// draw.
		if (!scoreLimit) { z.GoalScored(0); Frames(2600); } // green equalises: a draw when the time is up
		Assert.True((scoreLimit ? z.redTeamWins : z.drawWins).activeSelf);
		Assert.Equal(scoreLimit ? 1 : 0, Stat("MPWon_Zoccer"));
		z.toggleColourblind.value = true;
		z.SetColourblind();
		// Colourblind mode changes only green's colour code, from 00FF00 to 0066FF.
		Assert.Equal("[FF0000]1[-] - [0066FF]" + (scoreLimit ? 0 : 1) + "[-]", z.scoreLabel.text);
		Assert.True(SettingsManager.GetValueBool("Colourblind"));
		Frames(250);
		Assert.Equal(2, loads);
		// An empty limit falls back to the default: first to 5, or 05:00.
		StartMatch(""); // the next match, its limit left empty: the default
		Frames(1);
		Assert.Equal(scoreLimit ? "First to 5 wins" : "05:00", (scoreLimit ? z.scoreLimitLabel : z.timeLimitLabel).text);
		TNManager.SetHost(bob); // Bob's server runs a timed match: our clock counts down too
		TNManager.LoadLevel("Zoccer");
		Frames(2);
		// RFC 19 from Bob's server sends a limit of 120 seconds, which this client counts down
		// locally.
		Rfc(bob, z.GetComponent<TNObject>(), 19, 1, 120f);
		Frames(50);
		Assert.Equal("01:59", z.timeLimitLabel.text);
	}

	// ---- 35: siege and the 1v1 battle ----
	static void Key(KeyCode key) { Input.SetKey(key, true); Frames(1); Input.SetKey(key, false); Frames(1); }

	[Theory]
	[InlineData(KeyCode.Alpha1, KeyCode.Alpha2)]
	[InlineData(KeyCode.Alpha2, KeyCode.Alpha1)]
	public void Job35_SiegeSidesWarriorsAlongPathsAndSideHealthBars(KeyCode pick, KeyCode changeOfMind)
	{
		StartScene();
		ArcherPrefab();
		MultiplayerSiegeSetup siege = null;
		HealthHUD[] bars = null;
		Host("Siege", 0, () =>
		{
			LevelBasics();
			GameObject warrior = Prefab("Warrior", g =>
			{
				Add<TNObject>(g);
				Add<Animation>(g, a => a.AddClip(new AnimationClip("run", 1), "run"));
				Add<ChargingGuy>(g);
			});
			// Each path runs from z 0 to z 10 at the given x.
			WaypointPath Path(float x) { return Add<WaypointPath>(Go("Path"), w => w.waypoints.AddRange(new[] { Go("A", null, x).transform, Go("B", null, x, 0, 10).transform })); }
			Build("Siege", g => siege = Add<MultiplayerSiegeSetup>(g, m =>
			{
				m.side1SpawnPoints = new[] { Go("Side1Spawn", null, 0, 0, -2).transform };
				m.side2SpawnPoints = new[] { Go("Side2Spawn", null, 0, 0, 12).transform };
				m.side1Warriors = m.side2Warriors = new[] { warrior };
				m.side1Path = new[] { Path(-6), Path(-4) };
				m.side2Path = new[] { Path(4), Path(6) };
			}));
			// The first bar is linked to side 1 and the second to side 2.
			bars = new[] { true, false }.Select(side1 => Build("HealthBar", g => Add<HealthHUD>(g, h => { h.connectToSide1 = side1; h.quad = Go("Quad").transform; }))).Select(g => g.GetComponent<HealthHUD>()).ToArray();
		});
		Key(pick);
		// The second key does nothing, since the side is set by the first.
		Key(changeOfMind); // the side is picked once
		Archer me = GameManager.PlayerArcher;
		Assert.Equal(pick == KeyCode.Alpha1 ? siege.side1SpawnPoints[0] : siege.side2SpawnPoints[0], me.transform.parent);
		Assert.Equal(pick == KeyCode.Alpha1 ? 1 : 2, me.multiplayerSide);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Archer>());

		float width = bars[0].quad.localScale.x;
		// Both bars sit at viewport height 0.9, to three decimal places.
		foreach (HealthHUD bar in bars) Assert.Equal(0.9f, Camera.main.WorldToViewportPoint(bar.quad.position).y, 3); // centred in its screen area
		Frames(200); // a warrior for each side sets off along a path
		ChargingGuy[] warriors = UnityEngine.Object.FindObjectsOfType<ChargingGuy>();
		// The warriors took the second path of each side, at x -4 and 6.
		Assert.Equal(new[] { -4f, 6f }, warriors.Select(w => w.transform.position.x).OrderBy(x => x));
		Assert.Equal(new[] { 4.2f, 5.8f }, warriors.Select(w => (float)Math.Round(w.transform.position.z, 1)).OrderBy(z => z));
		Frames(250); // both reach their path's end
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ChargingGuy>());
		// Both bars end at 98% of the starting width, to four decimal places.
		foreach (HealthHUD bar in bars) Assert.Equal(width * 0.98f, bar.quad.localScale.x, 4);
	}

	[Theory]
	[InlineData(true, 0f, 0f)]
	[InlineData(false, 6f, 180f)]
	public void Job35_BattleSetupPlacesHostAndClientFacingEachOther(bool hosting, float z, float yaw)
	{
		StartScene();
		ArcherPrefab();
		Host("Battle", 0, () => { LevelBasics(); Build("Battle", g => Add<MultiplayerBattleSetup>(g)); });
		Player bob = TNManager.AddRemotePlayer("Bob");
		if (!hosting) TNManager.SetHost(bob); // Bob's server starts the next battle
		TNManager.LoadLevel("Battle");
		Frames(2);
		Archer me = GameManager.PlayerArcher;
		// The host stands at the origin facing +z; a client is placed 6 units ahead, turned 180
		// degrees to face it.
		Assert.Equal(new Vector3(0, 0, z), me.transform.position);
		Assert.Equal(yaw, me.transform.eulerAngles.y, 3);
	}

	// ---- 36: remote players ----
	[Fact]
	public void Job36_RemoteArchersZoccerPlayersAndEnemiesFollowTheRemoteRFCs()
	{
		StartScene();
		ArcherPrefab();
		MultiplayerHordeSetup horde = null;
		Host("MPHorde", 1, () => horde = HordeLevel());
		Player bob = TNManager.AddRemotePlayer("Bob");
		TNManager.SetHost(bob); // Bob's server runs the next match
		TNManager.LoadLevel("MPHorde");
		Frames(2);
		Rfc(bob, horde.GetComponent<TNObject>(), 1); // his server starts the match: we join it
		// The earlier hosted match counted one, so joining Bob's match makes 2.
		Assert.Equal(2, Stat("MPMatch_Horde"));
		Assert.True(GameManager.PlayerArcher);
		Archer his = HisArcher(bob);
		// RFC 6 sets position and rotation, and RFC 8 kills the archer, which turns its arms off.
		Rfc(bob, his.tnObject, 6, new Vector3(2, 0, 0), Quaternion.Euler(0, 90, 0));
		Rfc(bob, his.tnObject, 8);
		Assert.Equal(new Vector3(2, 0, 0), his.transform.position);
		Assert.True(his.dead && !his.maleArmsRenderer.enabled);
		TNObject enemy = TNManager.CreateFromRemote(bob, horde.enemyPrefabs[1], new Vector3(0, 0, 20), Quaternion.identity).GetComponent<TNObject>();
		// RFC 1 starts the enemy moving from z 20 at speed 3 toward the archer at x 2, so after 50
		// frames it stands at z 17.
		Rfc(bob, enemy, 1, new Vector3(2, 0, 20), 3f, new Vector3(2, 0, 0));
		Frames(50);
		Assert.Equal(17f, enemy.transform.position.z, 3);
		Rfc(bob, enemy, 2, Vector3.zero, Vector3.zero);
		Rfc(bob, enemy, 3); // only the host removes an enemy
		Frames(2);
		Assert.False(enemy.GetComponent<HordeEnemy>().enabled);
		// RFC 2 and RFC 3 from Bob disable the enemy but leave it at z 17.
		Assert.Equal(17f, enemy.transform.position.z, 3);
		HordeEnemy near = TNManager.CreateFromRemote(bob, horde.enemyPrefabs[1], new Vector3(-2, 0, 1), Quaternion.identity).GetComponent<HordeEnemy>();
		near.customExplosion = Prefab("Splat", g => { });
		Rfc(bob, near.GetComponent<TNObject>(), 1, new Vector3(-2, 0, 1), 3f, new Vector3(-2, 0, 0));
		Frames(20); // it reaches its archer, with no word from the host: one blast, and it dies here too
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Splat(Clone)");
		Assert.False(near.enabled);

		TNManager.RemoveRemotePlayer(bob); // his server goes: the host left, so we leave the game
		Frames(3);
		// Losing the host drops the connection and returns to the Menu level within three frames.
		Assert.True(!TNManager.isConnected && Application.loadedLevelName == "Menu");
		ZoccerScene z = null;
		Host("Zoccer", 2, () => z = ZoccerLevel());
		bob = TNManager.AddRemotePlayer("Bob");
		// Bob gets no RFC 20 while we have no team.
		Assert.DoesNotContain(TNManager.SentToRemote, r => r.to == bob && r.rfcID == 20); // we have no team yet: no avatar of ours
		TNObject tn = z.GetComponent<TNObject>();
		Rfc(bob, tn, 17, (byte)1, bob.id);
		ZoccerPlayer avatar = z.zoccerPlayers[bob];
		Rfc(bob, tn, 1, new Vector3(3, 0, 3), 90f, Vector3.zero, bob.id);
		// The id 99 matches no player, so the update is ignored and the avatar keeps the position
		// from the first update.
		Rfc(bob, tn, 1, new Vector3(9, 0, 9), 0f, Vector3.zero, 99); // no such player
		// RFC 11 switches Bob's avatar to the gun and RFC 2 kicks the ball toward z 400.
		Rfc(bob, tn, 11, bob.id);
		Rfc(bob, tn, 2, new Vector3(0, 0, 400), bob.id);
		Frames(20);
		Assert.Equal(new Vector3(3, 0, 3), avatar.transform.position);
		Assert.Equal(90f, avatar.transform.eulerAngles.y, 3);
		Assert.True(avatar.holdingGun && avatar.gunRenderer.enabled && !avatar.batRenderer.enabled);
		Assert.True(avatar.animation["Kick"].weight > 0.9f);
		Assert.True(z.ballRigidbody.transform.position.z > 3f);
		Rfc(bob, tn, 15, bob.id);
		Assert.True(avatar.dead);
		TNManager.RemoveRemotePlayer(bob);
		// A leaving player is removed from zoccerPlayers.
		Assert.False(z.zoccerPlayers.ContainsKey(bob));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Job36_FloatingPlatformBobsAboveWhereItIsPlacedAndOnlyTheHostSendsIt(bool hosting)
	{
		StartScene();
		Host("Platforms", 0, LevelBasics);
		Player bob = TNManager.AddRemotePlayer("Bob");
		if (!hosting) TNManager.SetHost(bob);
		FloatingPlatform platform = Build("Platform", g => { g.transform.position = new Vector3(0, 10, 0); Add<TNObject>(g); Add<FloatingPlatform>(g); }).GetComponent<FloatingPlatform>();
		Frames(250);
		// Placed at y 10, the platform ends between 10.5 and 11 after 250 frames.
		Assert.InRange(platform.transform.position.y, 10.5f, 11f);
		// RFC 21 goes out only when this machine hosts.
		Assert.Equal(hosting, TNManager.SentToRemote.Any(r => r.rfcID == 21));
	}

	// ---- 37: stats and achievements ----
	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]
	[InlineData(true, false)] // a Steam build started without the Steam client
	public void Job37_StatsAndAchievementsGoUpThroughSteamAndAreSkippedWithoutIt(bool steamBuild, bool steamRunning)
	{
		// Set before StartScene so the GameManager sees it as it starts.
		ManagedSteam.Steam.IsRunning = steamRunning;
		StartScene(steamBuild); // the start counts Start_PC
		Application.LoadLevel("Menu"); // stats go up at a level load
		Frames(1);
		bool steam = steamBuild && steamRunning;
		ManagedSteam.SteamStats uploaded = (ManagedSteam.SteamStats)Stats.SteamsStats;
		// With Steam off the stats object may be null, which the null test turns into false.
		Assert.Equal(steam, uploaded != null && uploaded.StoredInts["Start_PC"] == 1);
		// Rotated 90 degrees about x, the table lies on its side for TableFlip to notice.
		Build("Table", g => { g.transform.rotation = Quaternion.Euler(90, 0, 0); Add<TableFlip>(g); }); // knocked over
		Frames(60);
		Assert.Equal(steam, uploaded != null && uploaded.StoredAchievements.Contains("ACH_FlipTable"));
		Assert.Equal(steam, Achievements.GetAchievement(Achievements.ACH_FlipTable));
		// The warning is logged only for a Steam build started without the Steam client.
		Assert.Equal(!steamRunning && steamBuild, Debug.Lines.Contains("Warning: Steam is not running"));
	}
}
