/*
 * Runs a networked team soccer match over TNet. The host makes every decision: it accepts
 * team-join requests, assigns team slots, keeps the score, ends the match and reloads the level.
 * Clients send requests to the host and apply what it broadcasts through the RFC methods keyed by
 * the byte constants below. A join runs JoinRed/JoinGreen, then the host's PlayerJoinedSide, then
 * PlayerCreate on every peer and AllowPlayerJoinedSide on the joiner; on the host's own first
 * join, that step also starts the match for the others. Remote players appear as ZoccerPlayer
 * proxies in zoccerPlayers. The local player's pose is streamed to them continuously. Static state
 * such as Instance, PlayerTeam, isDead and the cylinder flags is shared with other scripts and is
 * reset in Awake and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TNet;

public class ZoccerScene : MonoBehaviour
{
	/// <summary>
	/// RFC identifiers: each Send call pairs with the method carrying the same number in its RFC
	/// attribute, so the values must stay distinct and identical on every peer.
	/// </summary>
	const byte TNet_SyncPlayer			= 1;
	const byte TNet_KickBall				= 2;
	const byte TNet_DamagePlayer			= 3;
	const byte TNet_HitBall				= 4;
	const byte TNet_PickedUpAmmo			= 5;
	const byte TNet_SetScore				= 6;
	const byte TNet_GoalScored			= 7;
	const byte TNet_ShotFired			= 8;
	const byte TNet_DryShotFired			= 9;
	const byte TNet_BulletLine			= 10;
	const byte TNet_HoldingGun			= 11;
	const byte TNet_HoldingBat			= 12;
	const byte TNet_ShootGun				= 13;
	const byte TNet_SwingBat				= 14;
	const byte TNet_PlayerDied			= 15;
	const byte TNet_PlayerRespawned		= 16;
	const byte TNet_PlayerJoinedSide		= 17;
	const byte TNet_AllowPlayerJoinedSide		= 18;
	const byte TNet_StartMatch			= 19;
	const byte TNet_PlayerCreate			= 20;
	const byte TNet_PlayerChangedTeam		= 21;
	const byte TNet_SetPlayerNum			= 22;
	const byte TNet_EndMatch				= 23;
	const byte TNet_KilledSomeone		= 24;
	const byte TNet_DamagePlayerHost		= 25;
	const byte TNet_BallHitSound			= 26;
	
	/// <summary>
	/// Sent with damage, then used to pick the kill statistic and the death message.
	/// </summary>
	public const byte DamageType_Zombie = 0;
	public const byte DamageType_Gun = 1;
	public const byte DamageType_Bat = 2;
	
	/// <summary>
	/// Seconds after a successful team join during which JoinRed/JoinGreen requests are ignored.
	/// </summary>
	const float TimeBetweenTeamChanges = 30;
	
	public GameObject clientCam;
	public Camera serverCam;
	
	public Transform playerTransform;
	CharacterController playerController;
	
	public vp_PlayerDamageHandler playerDamageHandler;
    public vp_FPPlayerEventHandler player;
	public vp_FPCamera fpCamera;
	public vp_FPWeaponHandler fpWeaponHandler;
	public vp_SimpleInventory inventory;
	
	public Rigidbody ballRigidbody;
	public Rigidbody ghostBallRigidbody;
	Transform soccerBall;
	
	public vp_AmmoPickupZoccer ammoPickup;
	
	public AudioClip[] kickClips;
	
	TNObject tnObject;
	
	public static ZoccerScene Instance;
	
	/// <summary>
	/// Holds proxies for remote players only; PlayerCreate never adds an entry for the local
	/// player's ID, and spectators have none.
	/// </summary>
	public Dictionary<TNet.Player, ZoccerPlayer> zoccerPlayers = new Dictionary<TNet.Player, ZoccerPlayer>(10);
	/// <summary>
	/// Rebuilt from zoccerPlayers on the host whenever a proxy is created, and on any peer whenever
	/// one is removed.
	/// </summary>
	public Transform[] zoccerPlayerTransforms = new Transform[0];
    
    public UILabel scoreLabel;
    /// <summary>
    /// side1 is red and side2 is green: EndMatchProcess treats side1 &gt; side2 as a red win, and
    /// the score label colours side1 red.
    /// </summary>
    int side1Score;
    int side2Score;

    public ParticleSystem redTeamParticles;
    public ParticleSystem greenTeamParticles;

    public GameObject redTeamLabel;
    public GameObject greenTeamLabel;

    public AudioSource airHorn;
    public AudioSource cheerSound;

    public UISlider staminaSlider;

    /// <summary>
    /// Mirrors player.Dead.Active; Update compares the two to detect death and respawn transitions.
    /// </summary>
    public static bool isDead = false;
    public Renderer redTeamCylinderRenderer;
    public Renderer greenTeamCylinderRenderer;

    /// <summary>
    /// True while the matching post-goal cylinder is shown, as set by RedCylinder/GreenCylinder.
    /// </summary>
    public static bool RedTeamCylinder = false;
    public static bool GreenTeamCylinder = false;

    public GameObject bulletLineRed;
    public GameObject bulletLineGreen;

    public AudioClip revolverFireSound;
    public AudioClip revolverDryFireSound;

    public UILabel healthLabel;
    public UILabel ammoLabel;

    public GameObject redStartLabel;
    public GameObject greenStartLabel;

    public GameObject redAlwaysLabel;
    public GameObject greenAlwaysLabel;

    [NonSerialized]
    public float stamina = 10;
    /// <summary>
    /// Maps the clamped stamina range 0..10 onto the slider's 0..1.
    /// </summary>
    float staminaMod = 1/10f;
    public UIWidget[] helpLabelKick;
    public GameObject helpLabelSprint;
    public GameObject helpLabelKickLarge;
    public GameObject helpLabelSprintLarge;
    public GameObject helpLabelWASDLarge;

    public bool hasKicked = false;

	public float sprintTime = 0;
	public float moveAmount = 0;

    public SpawnArea spawnArea;

    public bool Started = false;
    public bool StartedJoinedMatch = false;

    public UIToggle toggleColourblind;
    public static bool Colourblind = false;

    /// <summary>
    /// 0 means red, 1 means green and 255 means spectator; the code tests PlayerTeam &lt; 2 to mean
    /// "on a team".
    /// </summary>
    public static byte PlayerTeam = 255;	// Default this to the spectator team
    public static byte PlayerIndex = 255;

    public GameObject waitingForHost;
    public GameObject panelMatchSettings;
    public GameObject panelGameplay;
    public GameObject panelMatchSettingsHost;

    public UIPanel logoPanel;

    public GameObject zoccerPlayerPrefab;
    public Transform[] greenSpawns;
    public Transform[] redSpawns;

    /// <summary>
    /// The host keeps these in join order; a player's index is its team slot, which picks its spawn
    /// point and name label. Each list holds at most five players.
    /// </summary>
    System.Collections.Generic.List<TNet.Player> greenPlayers = new System.Collections.Generic.List<TNet.Player>();
    System.Collections.Generic.List<TNet.Player> redPlayers = new System.Collections.Generic.List<TNet.Player>();

    public UILabel[] redNameLabels = new UILabel[0];
    public UILabel[] greenNameLabels = new UILabel[0];
    
    /// <summary>
    /// The local player's slot in its team, as last assigned by the host.
    /// </summary>
    int numInTeam;

    public GameObject redTeamJoinSprite;
    public GameObject greenTeamJoinSprite;

    public GameObject redTeamJoinedSprite;
    public GameObject greenTeamJoinedSprite;

    float timeChangeTime = -100;
    /// <summary>
    /// Compared with Time.realtimeSinceStartup; the initial -100 lets the first team change through
    /// at once.
    /// </summary>
    float allowedTeamChangeTime = -100;

    public UILabel cantChangeTeamsLabel;

    /// <summary>
    /// 0 plays to a score limit, 1 plays to a time limit.
    /// </summary>
    int matchType = 0;
    int scoreLimit = 5;

    public UILabel timeLimitLabel;
    public UILabel scoreLimitLabel;

    /// <summary>
    /// Both values are in seconds.
    /// </summary>
    float timeLimit = 3600;
    float matchTimeRemaining = 3600;

    public GameObject greenTeamWins;
    public GameObject redTeamWins;
    public GameObject drawWins;

    public UIToggle timeLimitToggle;
    public UIToggle scoreLimitToggle;
    public UIInput timeLimitInput;
    public UIInput scoreLimitInput;

	/// <summary>
	/// Player ID credited with the next goal; only the host's value is sent in GoalScored. It stays
	/// -1 until someone touches the ball.
	/// </summary>
	public int lastPlayerToHitBall = -1;

    void Awake()
    {
		// Oculus camera mode is forced back to Standard in this scene.
		if(CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus)
			CameraManager.CurrentCameraMode = CameraManager.CameraMode.Standard;
		
		// Make sure everything is set to default at start
		PlayerTeam = 255;
		PlayerIndex = 255;
		isDead = false;
		RedTeamCylinder = false;
		GreenTeamCylinder = false;

        // Read before SetScore so the first score label already uses the right colours.
        Colourblind = SettingsManager.GetValueBool("Colourblind");
        toggleColourblind.value = Colourblind;
        
        // Zeroes both scores and draws the label.
        SetScore(0, 0);
    }

    void OnEnable()
    {
        // Static helpers such as CreateBulletLine go through Instance, so it must be set before
        // any of them run.
        Instance = this;
        tnObject = GetComponent<TNObject>();
        
        Started = false;
        
        // Cached for the host's ball reset in GoalScored.
        soccerBall = ballRigidbody.transform;
        playerController = playerTransform.GetComponent<CharacterController>();

        // These registrations must match the unregistrations in OnDisable, or handlers would keep
        // pointing at a disabled scene.
        MessageManager.RegisterReceiver("PlayerJoined", NewPlayerJoined);
        MessageManager.RegisterReceiver("Paused", OnPause);
        MessageManager.RegisterReceiver("Unpaused", OnUnPause);
		
		logoPanel.gameObject.SetActive(true);
		logoPanel.alpha = 1;

        redTeamJoinSprite.SetActive(true);
        greenTeamJoinSprite.SetActive(true);
        redTeamJoinedSprite.SetActive(false);
        greenTeamJoinedSprite.SetActive(false);

        if(TNManager.isHosting)
        {
            panelMatchSettingsHost.SetActive(true);
            waitingForHost.SetActive(false);
            
            // Only clients keep the ghost ball. After this Destroy, the later
            // `if(ghostBallRigidbody)` checks on the host compare equal to null and skip it.
            Destroy(ghostBallRigidbody.gameObject);
        }
        else
        {
            panelMatchSettingsHost.SetActive(false);
            waitingForHost.SetActive(true);
        }
        panelMatchSettings.SetActive(false);
	    fpCamera.childCam = CameraManager.MainCamera();
    }

    void OnDisable()
    {
        Instance = null;
        Started = false;
        
		// Make sure everything is set to default at start
		PlayerTeam = 255;
		PlayerIndex = 255;
		isDead = false;
		RedTeamCylinder = false;
		GreenTeamCylinder = false;

        MessageManager.UnregisterReceiver("PlayerJoined", NewPlayerJoined);
        MessageManager.UnregisterReceiver("Paused", OnPause);
        MessageManager.UnregisterReceiver("Unpaused", OnUnPause);
    }
	
    void Start()
    {
		StartCoroutine(LogoFade());
		
        HUDManager.FadeScenePanel = 0.99f;
        HUDManager.ShowScenePanel = true;

        // Both loops run only while TNManager.isConnected and are not restarted here once a
        // disconnect ends them.
        StartCoroutine(SyncPlayerUpdate());
        StartCoroutine(SyncPlayerAbsUpdate());
    }

	/// <summary>
	/// Waits one second, then lowers the logo alpha from 1 to 0 over about one second of frames.
	/// The clamp makes the last value exactly 0.
	/// </summary>
	IEnumerator LogoFade()
	{
		yield return new WaitForSeconds(1f);
		
		float time = 1;
		while(time > 0)
		{
			time -= Time.deltaTime;
			if(time<0) time = 0;
			
			logoPanel.alpha = time;
			yield return null;
		}
	}
    
    void Update()
    {
        // Input is treated as menu input until the match has started and the local player is on a
        // team.
        GameManager.InMenu = ((!Started || PlayerTeam==255));

        CameraManager.CameraBase.localPosition = Vector3.zero;
        CameraManager.CameraBase.localRotation = Quaternion.identity;

        if(ControlManager.controlMode == ControlManager.ControlMode.Hydra)
            ControlManager.UseHydra = false;

        if(TNManager.isHosting)
        {
            // The host refreshes its server-list entry every TimeBetweenServerUpdates seconds.
            if(ServerListManager.LastServerUpdateTime + ServerListManager.TimeBetweenServerUpdates < Time.realtimeSinceStartup)
            {
                ServerListManager.UpdateServerOnDatabase();
            }
        }

        // The clock runs in both match types but is only shown and enforced when matchType is 1.
        if(Started)
            matchTimeRemaining -= Time.deltaTime;

        if(matchType == 1)
        {
            // For example, 125.5 s gives time ≈ 2.0917, so mins = 2 and secs = (int)(0.0917*60) =
            // 5, displayed as "02:05".
            float time = (matchTimeRemaining/60);
            int mins = (int)time;
            int secs = (int)((time-mins)*60);
            
            string minstr = mins.ToString();
            string secstr = secs.ToString();
            
            if(minstr.Length == 1)
                minstr = "0" + minstr;
            if(secstr.Length == 1)
                secstr = "0" + secstr;
            
            timeLimitLabel.text = minstr + ":" + secstr;
            
            // EndMatchProcess clears Started before its first yield, so after this clamp to 0 the
            // clock stops and the check does not fire again on later frames.
            if(matchTimeRemaining < 0)
            {
                matchTimeRemaining = 0;
                // Only the host can send the end match message
                if(TNManager.isHosting)
                    EndMatch();
            }
        }

        if(Time.realtimeSinceStartup < allowedTeamChangeTime)
        {
            // Shows the team-change cooldown and starts fading the label once a second or less
            // remains.
            float timeLeft = allowedTeamChangeTime - Time.realtimeSinceStartup;
            if(timeLeft < 0)
                timeLeft = 0;
            cantChangeTeamsLabel.text = "Can't change teams for " + (int)(timeLeft) + " seconds";
            if(timeLeft <= 1)
                TweenAlpha.Begin(cantChangeTeamsLabel.gameObject, 1f, 0f);
        }

        // On the transition out of death, stamina refills and other peers are told to respawn this
        // player's proxy. On the transition into death, they are told it died.
        if(isDead && !player.Dead.Active)
        {
            isDead = false;
            stamina = 10;
            PlayerRespawn();
        }
        else if(!isDead && player.Dead.Active)
        {
            isDead = true;
            PlayerDied();
        }

        // Clamp the stamina
        stamina = Mathf.Clamp(stamina, 0, 10);
        staminaSlider.value = stamina * staminaMod;

        // Kick help labels are dimmed while the player is not running and stamina is 2 or less.
        if(!player.Run.Active && stamina <= 2)
        {
            for(int i = 0; i < Instance.helpLabelKick.Length; i++)
                Instance.helpLabelKick[i].alpha = 0.2f;
        }
        else
        {
            for(int i = 0; i < Instance.helpLabelKick.Length; i++)
                Instance.helpLabelKick[i].alpha = 1;
        }
    }

    void OnPause()
    {
        panelMatchSettings.SetActive(true);
    }

    void OnUnPause()
    {
        // The settings panel stays visible for spectators and before the match starts, since that
        // is where they pick a team.
        if(PlayerTeam < 2 && Started)
            panelMatchSettings.SetActive(false);
    }

    void SetTeam(int team)
    {
        // Only the first assignment from spectator sends "ChangedTeam" here.
        if (PlayerTeam > 1)
        {
            PlayerTeam = (byte)team;
            MessageManager.SendMessage("ChangedTeam");
        }
        // Any value other than 0 is treated as green.
        if (team == 0)
        {
            PlayerTeam = 0;
            StartCoroutine(RedStart());
            redAlwaysLabel.SetActive(true);
            greenAlwaysLabel.SetActive(false);
        }
        else
        {
            PlayerTeam = 1;
            StartCoroutine(GreenStart());
            greenAlwaysLabel.SetActive(true);
            redAlwaysLabel.SetActive(false);
        }
    }

    /// <summary>
    /// Only reads and clamps the host's settings and prepares the labels. It neither sets Started
    /// nor notifies clients; that happens when the host's own team join is accepted in
    /// AllowPlayerJoinedSide.
    /// </summary>
    public void StartMatch()
    {
        if (!TNManager.isHosting) return;
        panelMatchSettings.SetActive(true);
        panelMatchSettingsHost.SetActive(false);

        drawWins.SetActive(false);
        greenTeamWins.SetActive(false);
        redTeamWins.SetActive(false);

        matchTimeRemaining = 3600;

        if(matchType < 0 || matchType > 1)
            matchType = 0;
        
        if (matchType == 0)
        {
            
            // An unparsable score limit falls back to 5, and any value is clamped to 1..30.
            if (!int.TryParse(scoreLimitInput.value, out scoreLimit))
                scoreLimit = 5;

            if (scoreLimit > 30)
                scoreLimit = 30;
            if (scoreLimit < 1)
                scoreLimit = 1;

            scoreLimitLabel.text = "First to " + scoreLimit + " wins";
        }
        else
        {

            // The input is in minutes. For example, "10" becomes 600 s, unparsable text becomes
            // 300 s, and "0.5" becomes 30 s, which the clamp raises to 60. The clamp keeps the
            // result within 60..3600.
            if(float.TryParse(timeLimitInput.value, out timeLimit))
                timeLimit = timeLimit * 60;
            else
                timeLimit = 5 * 60;

            if (timeLimit > 3600)
                timeLimit = 3600;
            if (timeLimit < 60)
                timeLimit = 60;
            
            // Only time mode overwrites the clock; score mode keeps the 3600 set above.
            matchTimeRemaining = timeLimit;

        }
		
		Stats.IncrementStat("MPMatch_Zoccer", 1);
		
        if (matchType == 0)
        {
            timeLimitLabel.gameObject.SetActive(false);
            scoreLimitLabel.gameObject.SetActive(true);
        }
        else
        {
            timeLimitLabel.gameObject.SetActive(true);
            scoreLimitLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sent by the host when its own first join starts the match, and to late joiners from
    /// OnNetworkPlayerJoin. In time mode, limit is the host's remaining time, so a late joiner's
    /// clock lines up with the host's.
    /// </summary>
    [RFC(TNet_StartMatch)]
    public void ClientStartMatch(int type, float limit)
    {
        matchType = type;

        timeLimit = 3600;

        if(type == 0)
            scoreLimit = (int)limit;
        else
            timeLimit = limit;

        matchTimeRemaining = timeLimit;
		
		Stats.IncrementStat("MPMatch_Zoccer", 1);
        
        Started = true;

        // A client still has to pick a team from this panel after the match starts.
        panelMatchSettings.SetActive(true);
        waitingForHost.SetActive(false);

        if (matchType == 0)
        {
            timeLimitLabel.gameObject.SetActive(false);
            scoreLimitLabel.gameObject.SetActive(true);

            scoreLimitLabel.text = "First to " + scoreLimit + " wins";
        }
        else
        {
            timeLimitLabel.gameObject.SetActive(true);
            scoreLimitLabel.gameObject.SetActive(false);
        }
    }

    public void EndMatch()
    {
        if (!TNManager.isHosting) return;

        StartCoroutine(EndMatchProcess());
    }

    [RFC(TNet_EndMatch)]
    public void ClientEndMatch(int winningSide)
    {
        // Win and loss stats count only when more than one player is on a team. winningSide is 0
        // for red, 1 for green and 2 for a draw.
        if(redPlayers.Count + greenPlayers.Count > 1)
        {
            if(PlayerTeam == winningSide)
                Stats.IncrementStat("MPWon_Zoccer", 1);
            else
                Stats.IncrementStat("MPLost_Zoccer", 1);
        }
        
        if (winningSide == 2)
        {
            drawWins.SetActive(true);
            greenTeamWins.SetActive(false);
            redTeamWins.SetActive(false);
        }
        else if (winningSide == 0)
        {
            drawWins.SetActive(false);
            greenTeamWins.SetActive(false);
            redTeamWins.SetActive(true);
        }
        else
        {
            drawWins.SetActive(false);
            greenTeamWins.SetActive(true);
            redTeamWins.SetActive(false);
        }

        airHorn.Play();
        StartCoroutine(CheerSound());

        MessageManager.SendMessage("GoalScored");

        Started = false;
        // Only hides the banners later; the level reload comes from the host.
        StartCoroutine(ClientEndMatchProcess());
    }

    IEnumerator EndMatchProcess()
    {
        if(!TNManager.isHosting)
            yield break;

        // Equal scores give a draw (2). Otherwise the higher score wins: side1 gives red (0),
        // side2 gives green (1).
        int winningSide = 0;

        if (side1Score == side2Score)
        {
            drawWins.SetActive(true);
            greenTeamWins.SetActive(false);
            redTeamWins.SetActive(false);
            winningSide = 2;
        }
        else if (side1Score > side2Score)
        {
            drawWins.SetActive(false);
            greenTeamWins.SetActive(false);
            redTeamWins.SetActive(true);
            winningSide = 0;
        }
        else
        {
            drawWins.SetActive(false);
            greenTeamWins.SetActive(true);
            redTeamWins.SetActive(false);
            winningSide = 1;
        }

        if(redPlayers.Count + greenPlayers.Count > 1)
        {
            if(PlayerTeam == winningSide)
                Stats.IncrementStat("MPWon_Zoccer", 1);
            else
                Stats.IncrementStat("MPLost_Zoccer", 1);
        }

        airHorn.Play();
        StartCoroutine(CheerSound());

        MessageManager.SendMessage("GoalScored");

        // Cleared before the first yield so Update stops the clock and does not call EndMatch
        // again.
        Started = false;

        // Sent to Others because the host has already shown the result itself above.
        tnObject.Send(TNet_EndMatch, Target.Others, winningSide);

        yield return new WaitForSeconds(5);

        drawWins.SetActive(false);
        greenTeamWins.SetActive(false);
        redTeamWins.SetActive(false);
        // After five seconds of result banners, the host reloads the Zoccer level, which starts a
        // fresh match.
        TNManager.LoadLevel("Zoccer");
    }

    IEnumerator ClientEndMatchProcess()
    {
        yield return new WaitForSeconds(5);

        drawWins.SetActive(false);
        greenTeamWins.SetActive(false);
        redTeamWins.SetActive(false);
    }

    /// <summary>
    /// Runs only when the local player first leaves spectator mode; it unpauses, starts gameplay
    /// and swaps the settings panels for the gameplay HUD.
    /// </summary>
    void JoinedMatch()
    {
        SceneSetup.CurrentSceneSetup.Unpause();
        SceneSetup.CurrentSceneSetup.GameplayStart();

        if(TNManager.isHosting)
        {
            ChatInput.ChatWindow.AddMessageToChat("Match Started", string.Empty, ChatLabel.Event);
        }
        CameraManager.CameraBase.transform.localPosition = Vector3.zero;
        CameraManager.CameraBase.transform.localRotation = Quaternion.identity;

        panelMatchSettings.SetActive(false);
        panelMatchSettingsHost.SetActive(false);
        panelGameplay.SetActive(true);
    }

    /// <summary>
    /// Only a request: the host decides in PlayerJoinedSide. Requests made during the cooldown are
    /// dropped locally.
    /// </summary>
    public void JoinGreen()
    {
        if(Time.realtimeSinceStartup < allowedTeamChangeTime)
            return;
        tnObject.Send(TNet_PlayerJoinedSide, Target.Host, (byte)1, TNManager.playerID);
    }

    public void JoinRed()
    {
        if(Time.realtimeSinceStartup < allowedTeamChangeTime)
            return;
        tnObject.Send(TNet_PlayerJoinedSide, Target.Host, (byte)0, TNManager.playerID);
    }

    /// <summary>
    /// Host only. A player switching teams is removed from its old list only when the target team
    /// has room. Asking for its current team, or for a full team, returns without any message.
    /// </summary>
    [RFC(TNet_PlayerJoinedSide)]
    void PlayerJoinedSide(byte side, int playerId)
    {
        if(!TNManager.isHosting)
            return;

        bool alreadyAssigned = false;
        TNet.Player player = TNManager.GetPlayer(playerId);

        if(greenPlayers.Contains(player))
        {
            if(side == 1)
                return; // Can't join the same team

            // For example, a green player asking for red while red has 4 players is removed from
            // green here, then added to red as slot 4 below.
            if(redPlayers.Count >= 5)
                return; // Target team is full
            
            greenPlayers.Remove(player);
            alreadyAssigned = true;
        }

        if(redPlayers.Contains(player))
        {
            if(side == 0)
                return; // Can't join the same team

            if(greenPlayers.Count >= 5)
                return; // Target team is full

            redPlayers.Remove(player);
            alreadyAssigned = true;
        }

        // New joiners also need room: five per team, matching the five name-label slots
        // SetNameLabels fills.
        if((side == 0 && redPlayers.Count < 5) || (side == 1 && greenPlayers.Count < 5))
        {
            int newPlayerNum = 0;
            if(side == 1)
            {
                greenPlayers.Add(player);
                // The new slot is the player's index at the end of the list.
                newPlayerNum = greenPlayers.Count - 1;
                ChatInput.ChatWindow.AddMessageToChat(player.name + " joined Green Team", string.Empty, ChatLabel.Event);
            }
            else
            {
                redPlayers.Add(player);
                newPlayerNum = redPlayers.Count - 1;
                ChatInput.ChatWindow.AddMessageToChat(player.name + " joined Red Team", string.Empty, ChatLabel.Event);
            }

            // PlayerCreate goes to everyone so every peer updates its team lists;
            // AllowPlayerJoinedSide goes only to the joiner, to place and configure it.
            tnObject.Send(TNet_PlayerCreate, Target.All, playerId, side);
            tnObject.Send(TNet_AllowPlayerJoinedSide, player, side, newPlayerNum);
		}
    }

    /// <summary>
    /// Runs on the joiner, possibly the host. playerNum indexes redSpawns/greenSpawns, so those
    /// arrays need an entry for each of the five slots.
    /// </summary>
    [RFC(TNet_AllowPlayerJoinedSide)]
    void AllowPlayerJoinedSide(byte side, int playerNum)
    {
        numInTeam = playerNum;
        if(side == 0)
        {
            playerDamageHandler.SetRepawnPosition(redSpawns[playerNum].position);
            playerTransform.position = redSpawns[playerNum].position;
        }
        else
        {
            playerDamageHandler.SetRepawnPosition(greenSpawns[playerNum].position);
            playerTransform.position = greenSpawns[playerNum].position;
        }

        // A first join enters the match. A team switch instead tells the other peers to recolour
        // this player's existing proxy.
        if(PlayerTeam > 1)
        {
            SetTeam(side);
            JoinedMatch();
        }
        else
        {
            SetTeam(side);
            tnObject.Send(TNet_PlayerChangedTeam, Target.Others, TNManager.playerID, side);
        }

        // The host's own first accepted join is what starts the match and sends the chosen
        // settings to everyone else. The limit is sent as the score limit in score mode, or as the
        // remaining time.
        if(TNManager.isHosting && !Started)
        {
            Started = true;

            tnObject.Send(TNet_StartMatch, Target.Others, matchType, matchType==0 ? scoreLimit : matchTimeRemaining);
        }

        MessageManager.SendMessage("ChangedTeam");

        // Starts the 30 s team-change cooldown and makes its label visible; Update counts it down.
        allowedTeamChangeTime = Time.realtimeSinceStartup + TimeBetweenTeamChanges;
        TweenAlpha.Begin(cantChangeTeamsLabel.gameObject, 1f, 1f);

        SetNameLabels();
    }

    /// <summary>
    /// The host renumbers slots in SetNameLabels after joins and leaves. Only the respawn point
    /// moves; the player's current position is left alone.
    /// </summary>
    [RFC(TNet_SetPlayerNum)]
    void SetPlayerNum(int playerNum)
    {
        numInTeam = playerNum;
        if(PlayerTeam == 0)
        {
            playerDamageHandler.SetRepawnPosition(redSpawns[playerNum].position);
        }
        else
        {
            playerDamageHandler.SetRepawnPosition(greenSpawns[playerNum].position);
        }
    }

    [RFC(TNet_PlayerCreate)]
    void PlayerCreate(int playerId, int side)
    {
        TNet.Player player = TNManager.GetPlayer(playerId);

        // The local player gets no proxy. For a remote player, any existing proxy is removed
        // first, so a team switch recreates it in the new colour.
        if(playerId != TNManager.playerID)
        {
            if(player == null)
                Debug.LogError("Couldn't retrieve player " + playerId);
            else
                PlayerLeft(player);

            GameObject newPlayerGO = (GameObject)Instantiate(zoccerPlayerPrefab);
            ZoccerPlayer newPlayer = newPlayerGO.GetComponent<ZoccerPlayer>();
            if(newPlayer == null)
                Debug.LogError("Couldn't retrieve ZoccerPlayer");

            zoccerPlayers[player] = newPlayer;
            newPlayer.SetTeam(side);
        }

        // Updating the lists is idempotent, because the host already changed its own lists in
        // PlayerJoinedSide before broadcasting.
        if(side == 1)
        {
            if(redPlayers.Contains(player))
                redPlayers.Remove(player);
            if(!greenPlayers.Contains(player))
                greenPlayers.Add(player);
        }
        else
        {
            if(greenPlayers.Contains(player))
                greenPlayers.Remove(player);
            if(!redPlayers.Contains(player))
                redPlayers.Add(player);
        }

        if(TNManager.isHosting)
        {
            // Only the host rebuilds the transform list here; other peers rebuild it only in
            // PlayerLeft.
            SetupPlayerTransformList();
        }
        
        SetNameLabels();
    }

    [RFC(TNet_PlayerChangedTeam)]
    void PlayerChangedTeam(int playerId, int side)
    {
        zoccerPlayers[TNManager.GetPlayer(playerId)].SetTeam(side);
        SetNameLabels();
    }

    /// <summary>
    /// Triggered by the "PlayerJoined" message. After 0.1 s it re-announces the current weapon so
    /// the newcomer's proxy shows it; weapon ID 1 means bat here.
    /// </summary>
    void NewPlayerJoined()
    {
        StartCoroutine(SyncEverything());
    }
    
    IEnumerator SyncEverything()
    {
        yield return new WaitForSeconds(0.1f);
        
        if(player.CurrentWeaponID.Get() == 1)
            Instance.SetWeaponToBat();
        else
            Instance.SetWeaponToGun();
    }

    /// <summary>
    /// Sends position, yaw only, velocity and player ID to the others 50 times a second through
    /// SendQuickly.
    /// </summary>
    IEnumerator SyncPlayerUpdate()
    {
        while(TNManager.isConnected)
        {
            tnObject.SendQuickly(TNet_SyncPlayer, Target.Others, playerTransform.position, playerTransform.rotation.eulerAngles.y, playerController.velocity, TNManager.playerID);
            yield return new WaitForSeconds(0.02f);
        }
    }

    IEnumerator SyncPlayerAbsUpdate()		// Once a second, save the data and send it to any newly joined players
    {
        while(TNManager.isConnected)
        {
            tnObject.Send(TNet_SyncPlayer, Target.OthersSaved, playerTransform.position, playerTransform.rotation.eulerAngles.y, playerController.velocity, TNManager.playerID);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// The host replays the roster to the newcomer: one PlayerCreate per proxy, one for the host
    /// itself if it is on a team, and the match start if a match is running.
    /// </summary>
    void OnNetworkPlayerJoin(TNet.Player p)
    {
        if(TNManager.isHosting)
        {
            if(p != TNManager.player)		// Just in case
			{
				// Send the current list
				foreach(KeyValuePair<TNet.Player, ZoccerPlayer> pair in zoccerPlayers)
				{
					tnObject.Send(TNet_PlayerCreate, p, pair.Key.id, pair.Value.team);
				}

				// Also send ourselves (the host)
				if(PlayerTeam < 2)
					tnObject.Send(TNet_PlayerCreate, p, TNManager.playerID, PlayerTeam);

				if(Started)
				{
					tnObject.Send(TNet_StartMatch, p, matchType, matchType==0 ? scoreLimit : matchTimeRemaining);
				}
			}
        }
    }

    void OnNetworkPlayerLeave(TNet.Player p)
    {
        PlayerLeft(p);

        if(TNManager.isHosting)
        {
            ChatInput.ChatWindow.AddMessageToChat(p.name + " left the game", string.Empty, ChatLabel.Event);
        }
    }

    /// <summary>
    /// Does nothing for players without a proxy. Otherwise it destroys the proxy, removes the
    /// player from both team lists, then refreshes the labels and the transform list.
    /// </summary>
    void PlayerLeft(TNet.Player p)
    {
        ZoccerPlayer plr = null;
        zoccerPlayers.TryGetValue(p, out plr);

        if(plr != null)
        {
            Destroy(plr.gameObject);
            zoccerPlayers.Remove(p);

            if (greenPlayers.Contains(p))
                greenPlayers.Remove(p);
            if (redPlayers.Contains(p))
                redPlayers.Remove(p);
            SetNameLabels();

            SetupPlayerTransformList();
        }
    }

    /// <summary>
    /// The order follows dictionary enumeration; the array is replaced wholesale and listeners are
    /// told through "PlayersChanged".
    /// </summary>
    void SetupPlayerTransformList()
    {
        // Setup the list of player transforms (except our local player)
        zoccerPlayerTransforms = new Transform[zoccerPlayers.Count];
        int i = 0;
        foreach(KeyValuePair<TNet.Player, ZoccerPlayer> pair in zoccerPlayers)
        {
            zoccerPlayerTransforms[i] = pair.Value.transform;
            i++;
        }

        MessageManager.SendMessage("PlayersChanged");
    }

    /// <summary>
    /// Updates from players without a proxy, such as spectators, are ignored.
    /// </summary>
    [RFC(TNet_SyncPlayer)]
    void SyncPlayer(Vector3 position, float yRot, Vector3 velocity, int playerId)
    {
        ZoccerPlayer plr = null;
        
        if(TNManager.GetPlayer(playerId) != null)
        {
            zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out plr);
            if(plr)
            {
                plr.UpdateSync(position, yRot, velocity);
            }
        }
    }

    /// <summary>
    /// The kicker applies the impulse to its own ball and ghost ball straight away. The first kick
    /// swaps the large help label for the small ones.
    /// </summary>
    public void KickBall(Vector3 force)
    {
        ballRigidbody.AddForce(force, ForceMode.Impulse);

        if(ghostBallRigidbody)
        {
            ghostBallRigidbody.AddForce(force, ForceMode.Impulse);
        }

        AudioSource.PlayClipAtPoint(kickClips[UnityEngine.Random.Range(0, kickClips.Length)], ballRigidbody.position);

        if(!hasKicked)
        {
            hasKicked = true;

            for(int i = 0; i < helpLabelKick.Length; i++)
                helpLabelKick[i].gameObject.SetActive(true);
            helpLabelKickLarge.SetActive(false);

            HUDManager.HUDStateChanged();
        }

		if(TNManager.isHosting)
        {
            // The host credits itself directly. Kicks by clients are credited when the host
            // receives SyncKickBall.
            lastPlayerToHitBall = TNManager.playerID;
        }

        tnObject.Send(TNet_KickBall, Target.Others, force, TNManager.playerID);
    }

    [RFC(TNet_KickBall)]
    public void SyncKickBall(Vector3 force, int playerId)
    {
        // Only the host applies the forwarded kick force to its ball. Every receiver records the
        // kicker and plays the kick sound and animation when that player has a proxy.
        if(TNManager.isHosting)
        {
            ballRigidbody.AddForce(force, ForceMode.Impulse);

            if(ghostBallRigidbody)
            {
                ghostBallRigidbody.AddForce(force, ForceMode.Impulse);
            }
        }
        lastPlayerToHitBall = playerId;
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            AudioSource.PlayClipAtPoint(kickClips[UnityEngine.Random.Range(0, kickClips.Length)], ballRigidbody.position);
            player.Kick();
        }
    }

    /// <summary>
    /// Uses the default force mode rather than an impulse. Unlike a kick, every receiver applies
    /// the force, and the ghost ball is skipped where it has been destroyed.
    /// </summary>
    public void HitBall(Vector3 force, Vector3 position)
    {
        ballRigidbody.AddForceAtPosition(force, position);

        if(ghostBallRigidbody)
        {
            ghostBallRigidbody.AddForceAtPosition(force, position);
        }
        if(TNManager.isHosting)
        {
            lastPlayerToHitBall = TNManager.playerID;
        }
        tnObject.Send(TNet_HitBall, Target.Others, force, position, TNManager.playerID);
    }

    [RFC(TNet_HitBall)]
    public void SyncHitBall(Vector3 force, Vector3 position, int playerId)
    {
        lastPlayerToHitBall = playerId;
        ballRigidbody.AddForceAtPosition(force, position);

        if(ghostBallRigidbody)
        {
            ghostBallRigidbody.AddForceAtPosition(force, position);
        }
    }

    /// <summary>
    /// Damage to the local player is applied directly. Damage to a remote player is routed through
    /// the host, which forwards it to that player. A target matching neither sends nothing.
    /// </summary>
    public void PlayerDamage(Transform target, float damage, byte damageType)
    {
        if (target == playerTransform)
        {
            SyncPlayerDamage(damage, damageType, TNManager.playerID);
        }
        else
        {
            foreach(KeyValuePair<TNet.Player, ZoccerPlayer> pair in zoccerPlayers)
            {
                if(pair.Value.transform == target)
                {
                    tnObject.Send(TNet_DamagePlayerHost, Target.Host, pair.Key.id, damage, damageType, TNManager.playerID);
                    break;
                }
            }
        }
    }

    [RFC(TNet_DamagePlayerHost)]
    public void SyncPlayerDamageHost(int hitPlayerId, float damage, byte damageType, int fromPlayerID)
    {
        if(!TNManager.isHosting) return;
        
        if(hitPlayerId == TNManager.playerID)
        {
            SyncPlayerDamage(damage, damageType, fromPlayerID);
        }
        else
        {
            TNet.Player hitPlayer = TNManager.GetPlayer(hitPlayerId);
            if(hitPlayer != null)
            {
                tnObject.Send(TNet_DamagePlayer, hitPlayer, damage, damageType, fromPlayerID);
            }
        }
    }

    /// <summary>
    /// Runs on the killer's client; a self-kill is ignored. Zombie kills count only toward the
    /// total.
    /// </summary>
    [RFC(TNet_KilledSomeone)]
    public void KilledSomeone(int killedPlayer, byte damageType)
    {
        if(killedPlayer == TNManager.playerID) return;

        if(damageType == DamageType_Bat)
            Stats.IncrementStat("GP_MP_Kills_Zoccer_Bat", 1);
        else if(damageType == DamageType_Gun)
            Stats.IncrementStat("GP_MP_Kills_Zoccer_Gun", 1);
        
        Stats.IncrementStat("GP_Zoccer_Kills_Total", 1);
    }

    [RFC(TNet_DamagePlayer)]
    public void SyncPlayerDamage(float damage, byte damageType, int playerID)
    {
        // A death is detected when health crosses from above 0 to 0 or below while the player is
        // not already marked dead, so further hits on a dead player do not send another kill.
        float hiPlrOldHealth = player.Health.Get();
        playerDamageHandler.Damage(damage);

        if(!isDead && hiPlrOldHealth > 0 && player.Health.Get() <= 0)
        {
            // We died
            TNet.Player damagingPlr = TNManager.GetPlayer(playerID);
            tnObject.Send(TNet_KilledSomeone, damagingPlr, TNManager.playerID, damageType);
            
            string deathMessage = TNManager.playerName + " died";
            
            if(damageType == DamageType_Zombie)
            {
                deathMessage = TNManager.playerName + " was torn apart by a zombie";
                
                Stats.IncrementStat("GP_Zoccer_ZombieDeaths", 1);
            }
            else if(damageType == DamageType_Bat && TNManager.GetPlayer(playerID) != null)
            {
                int rand = UnityEngine.Random.Range(0, 2);
                if(rand == 0)
                    deathMessage = TNManager.playerName  + " was battered by " + TNManager.GetPlayer(playerID).name;
                else
                    deathMessage = TNManager.playerName  + " was battered by " + TNManager.GetPlayer(playerID).name;
            }
            else if(damageType == DamageType_Gun && TNManager.GetPlayer(playerID) != null)
            {
                deathMessage = TNManager.playerName  + " was gunned down by " + TNManager.GetPlayer(playerID).name;
            }

            // The chat line is coloured by the victim's team.
            ChatInput.ChatWindow.AddMessageToChat(deathMessage, string.Empty, PlayerTeam == 1 ? ChatLabel.GreenTeam : ChatLabel.RedTeam);
        }
    }

    public void PickedUpAmmo(Vector3 newPosition)
    {
        // Saved, so players who join later also get the latest ammo position.
        tnObject.Send(TNet_PickedUpAmmo, Target.OthersSaved, newPosition);
    }

    [RFC(TNet_PickedUpAmmo)]
    public void SyncPickedUpAmmo(Vector3 newPosition)
    {
        ammoPickup.ForceRespawn(newPosition);
    }
    
    /// <summary>
    /// Host only. againstSide is the side whose goal was hit. For example, a goal in red's goal (0)
    /// adds to side2 and broadcasts PostGoal with team 1.
    /// </summary>
    public void GoalScored(int againstSide)
    {
        if(!TNManager.isHosting) return;
        
        if(againstSide == 0)
            side2Score++;
        else
            side1Score++;

        SetScore(side1Score, side2Score);

        // Puts the ball back at the centre spot and stops it before the new score goes out.
        soccerBall.position = new Vector3(0, 0.61f, 0);
        soccerBall.rigidbody.velocity = Vector3.zero;
        soccerBall.rigidbody.angularVelocity = Vector3.zero;
        // The score is saved for late joiners. The goal event goes to All, so the host also plays
        // its celebration through PostGoal.
        tnObject.Send(TNet_SetScore, Target.OthersSaved, side1Score, side2Score);
        tnObject.Send(TNet_GoalScored, Target.All, againstSide == 0 ? 1 : 0, lastPlayerToHitBall);
        
        // In score mode the match ends as soon as either side reaches the limit.
        if(matchType == 0)
        {
            if(side1Score >= scoreLimit)
                EndMatch();
            else if(side2Score >= scoreLimit)
                EndMatch();
        }
    }

    [RFC(TNet_SetScore)]
    public void SyncScore(int side1Score, int side2Score)
    {
        SetScore(side1Score, side2Score);
    }

    void SetScore(int side1Score, int side2Score)
    {
        this.side1Score = side1Score;
        this.side2Score = side2Score;

        scoreLabel.Update();

        // NGUI colour codes wrap each number. Colourblind mode shows green's score in blue
        // instead.
        if(!Colourblind)
            scoreLabel.text = "[FF0000]" + side1Score + "[-] - [00FF00]" + side2Score + "[-]";
        else
            scoreLabel.text = "[FF0000]" + side1Score + "[-] - [0066FF]" + side2Score + "[-]";
    }

    /// <summary>
    /// team is the scoring side. Both cylinders are switched off first, then the scoring team's
    /// banner plays and the conceding team's cylinder lights.
    /// </summary>
    [RFC(TNet_GoalScored)]
    public void PostGoal(int team, int scoringPlayerId)
    {
        airHorn.Play();
        StartCoroutine(CheerSound());

        MessageManager.SendMessage("GoalScored");
        
        if (team == 0)
        {
            StartCoroutine(RedTeamGoal());
            redTeamCylinderRenderer.enabled = false;
            RedTeamCylinder = false; // Shuts it down if there is one
            greenTeamCylinderRenderer.enabled = false;
            GreenTeamCylinder = false;
            StartCoroutine(GreenCylinder());
        }
        else
        {
            StartCoroutine(GreenTeamGoal());
            greenTeamCylinderRenderer.enabled = false;
            GreenTeamCylinder = false; // Shuts it down if there is one
            redTeamCylinderRenderer.enabled = false;
            RedTeamCylinder = false;
            StartCoroutine(RedCylinder());
        }

        bool myGoal = false;

        // Goal stats count only when more than one player is on a team and the scorer's team
        // matches the scoring side, which rules out own goals.
        if(scoringPlayerId == TNManager.playerID)
        {
            myGoal = true;
            if(redPlayers.Count + greenPlayers.Count > 1)
			{
				if(PlayerTeam == team)
				{
	                Stats.IncrementStat("GP_Zoccer_GoalsScored", 1);
				}
			}
        }

        // The host announces the goal. scoringTeam stays -1 when the scorer has left or has no
        // proxy, and then nothing is posted.
        if(TNManager.isHosting)
        {
            int scoringTeam = -1;
            string name = string.Empty;

            if(myGoal)
            {
                scoringTeam = PlayerTeam;
                name = TNManager.playerName;
            }
            else
            {
                // Get the name of the scoring player
                TNet.Player scoringPlr = TNManager.GetPlayer(scoringPlayerId);
                // Get the current team of the scoring player (because generally we don't care which team they're on, we just want to see if an own goal occured)
                if(scoringPlr != null)
                {
                    name = scoringPlr.name;
                    if(zoccerPlayers.ContainsKey(scoringPlr))
                        scoringTeam = zoccerPlayers[scoringPlr].team;
                }

            }

            // Send out a message
            if(scoringTeam >= 0)
            {
                if(scoringTeam != team)
                {
                    ChatInput.ChatWindow.AddMessageToChat(name + " scored a goal for the wrong team!", string.Empty, ChatLabel.Event);
                }
                else
                {
                    ChatInput.ChatWindow.AddMessageToChat(name + " scored a goal!", string.Empty, ChatLabel.Event);
                }
            }
        }
    }

    /// <summary>
    /// The cheer starts 0.7 s after the air horn.
    /// </summary>
    IEnumerator CheerSound()
    {
		yield return new WaitForSeconds(0.7f);
		cheerSound.Play();
    }

    /// <summary>
    /// The banner shows for 5 s and the particles run for 10 s.
    /// </summary>
    IEnumerator GreenTeamGoal()
    {
        greenTeamParticles.Play();
        greenTeamLabel.SetActive(true);
        yield return new WaitForSeconds(5);
        greenTeamLabel.SetActive(false);
        yield return new WaitForSeconds(5);
        greenTeamParticles.Stop();
    }

    IEnumerator RedTeamGoal()
    {
        redTeamParticles.Play();
        redTeamLabel.SetActive(true);
        yield return new WaitForSeconds(5);
        redTeamLabel.SetActive(false);
        yield return new WaitForSeconds(5);
        redTeamParticles.Stop();
    }

    /// <summary>
    /// Sent to All, so the shooter draws its own line too. Team 0 gets the red line; any other
    /// value gets green.
    /// </summary>
    public static void CreateBulletLine(byte team, Vector3 startPos, Vector3 endPos)
    {
        Instance.tnObject.Send(TNet_BulletLine, Target.All, team, startPos, endPos);
    }

    [RFC(TNet_BulletLine)]
    void SyncBulletLine(byte team, Vector3 startPos, Vector3 endPos)
    {
        if(team == 0)
        {
            GameObject lineObject = (GameObject)Instantiate(Instance.bulletLineRed);
            lineObject.GetComponent<BulletLine>().Setup(startPos, endPos);
        }
        else
        {
            GameObject lineObject = (GameObject)Instantiate(Instance.bulletLineGreen);
            lineObject.GetComponent<BulletLine>().Setup(startPos, endPos);
        }
    }

    /// <summary>
    /// The shot sound goes only to the others; the shooter also triggers the gun animation on their
    /// proxies.
    /// </summary>
    public void ShotFired(Vector3 position)
    {
        tnObject.Send(TNet_ShotFired, Target.Others, position);

        ShootGunAnim();
    }

    [RFC(TNet_ShotFired)]
    void SyncShotFired(Vector3 position)
    {
        AudioSource.PlayClipAtPoint(revolverFireSound, position);
    }

    public void DryShotFired(Vector3 position)
    {
        tnObject.Send(TNet_DryShotFired, Target.Others, position);
    }

    [RFC(TNet_DryShotFired)]
    void SyncDryShotFired(Vector3 position)
    {
        AudioSource.PlayClipAtPoint(revolverDryFireSound, position);
    }

    public Vector3 GetRandomPoint(bool setYSpecific, float setY)
    {
        return spawnArea.GetRandomPoint(setYSpecific, setY);
    }

    /// <summary>
    /// Tells the other peers only; the local view model is handled elsewhere.
    /// </summary>
    public void SetWeaponToBat()
    {
        tnObject.Send(TNet_HoldingBat, Target.Others, TNManager.playerID);
    }

    [RFC(TNet_HoldingBat)]
    void SyncHoldingBat(int playerId)
    {
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            player.ShowBat();
        }
    }

    public void SetWeaponToGun()
    {
        tnObject.Send(TNet_HoldingGun, Target.Others, TNManager.playerID);
    }

    [RFC(TNet_HoldingGun)]
    void SyncHoldingGun(int playerId)
    {
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            player.ShowGun();
        }
    }

    public void ShootGunAnim()
    {
        tnObject.Send(TNet_ShootGun, Target.Others, TNManager.playerID);
    }

    [RFC(TNet_ShootGun)]
    void SyncShootGunAnim(int playerId)
    {
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            player.ShootGun();
        }
    }

    public void SwingBatAnim()
    {
        tnObject.Send(TNet_SwingBat, Target.Others, TNManager.playerID);
    }

    [RFC(TNet_SwingBat)]
    void SyncSwingBatAnim(int playerId)
    {
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            player.SwingBat();
        }
    }

    /// <summary>
    /// Keeps the cylinder and its static flag on for 7.5 s.
    /// </summary>
    IEnumerator RedCylinder()
    {
        RedTeamCylinder = true;
        redTeamCylinderRenderer.enabled = true;
        yield return new WaitForSeconds(7.5f);
        redTeamCylinderRenderer.enabled = false;
        RedTeamCylinder = false;
    }

    IEnumerator GreenCylinder()
    {
        GreenTeamCylinder = true;
        greenTeamCylinderRenderer.enabled = true;
        yield return new WaitForSeconds(7.5f);
        greenTeamCylinderRenderer.enabled = false;
        GreenTeamCylinder = false;
    }

    /// <summary>
    /// Shows this team's start banner for 7 s and hides the other team's banner.
    /// </summary>
    IEnumerator RedStart()
    {
        redStartLabel.SetActive(true);
        greenStartLabel.SetActive(false);
        yield return new WaitForSeconds(7);
        redStartLabel.SetActive(false);
    }

    IEnumerator GreenStart()
    {
        greenStartLabel.SetActive(true);
        redStartLabel.SetActive(false);
        yield return new WaitForSeconds(7);
        greenStartLabel.SetActive(false);
    }

    public void PlayerDied()
    {
        tnObject.Send(TNet_PlayerDied, Target.Others, TNManager.playerID);
    }

    [RFC(TNet_PlayerDied)]
    void SyncPlayerDied(int playerId)
    {
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            player.Die();
        }
    }

    public void PlayerRespawn()
    {
        tnObject.Send(TNet_PlayerRespawned, Target.Others, TNManager.playerID);
    }

    [RFC(TNet_PlayerRespawned)]
    void SyncPlayerRespawn(int playerId)
    {
        ZoccerPlayer player = null;
        zoccerPlayers.TryGetValue(TNManager.GetPlayer(playerId), out player);
        if(player)
        {
            player.Respawn();
        }
    }

    /// <summary>
    /// Saves the choice, notifies listeners and redraws the score in the new colours.
    /// </summary>
    public void SetColourblind()
    {
        Colourblind = toggleColourblind.value;
        SettingsManager.SetValue("Colourblind", Colourblind);
        MessageManager.SendMessage("ColourblindChange");
        SetScore(side1Score, side2Score);
    }

    void SetNameLabels()
    {
        // The host sends every player its index so slots stay compact after someone leaves; each
        // receiver updates its respawn point in SetPlayerNum.
        if(TNManager.isHosting)
        {
            for(int i = 0; i < redPlayers.Count; i++)
            {
                tnObject.Send(TNet_SetPlayerNum, redPlayers[i], i);
            }

            for(int i = 0; i < greenPlayers.Count; i++)
            {
                tnObject.Send(TNet_SetPlayerNum, greenPlayers[i], i);
            }
        }

        // A team's join button is swapped for the "joined" sprite when the team is full or the
        // local player is on it.
        if(redPlayers.Count == 5 || PlayerTeam == 0)
        {
            redTeamJoinSprite.SetActive(false);
            redTeamJoinedSprite.SetActive(true);
        }
        else
        {
            redTeamJoinSprite.SetActive(true);
            redTeamJoinedSprite.SetActive(false);
        }

        if(greenPlayers.Count == 5 || PlayerTeam == 1)
        {
            greenTeamJoinSprite.SetActive(false);
            greenTeamJoinedSprite.SetActive(true);
        }
        else
        {
            greenTeamJoinSprite.SetActive(true);
            greenTeamJoinedSprite.SetActive(false);
        }

        // Assumes redNameLabels and greenNameLabels each hold at least five labels; unused slots
        // are blanked.
        for(int i = 0; i < 5; i++)
        {
            if(i < redPlayers.Count)
            {
                redNameLabels[i].text = redPlayers[i].name;
            }
            else
            {
                redNameLabels[i].text = string.Empty;
            }
        }

        for(int i = 0; i < 5; i++)
        {
            if(i < greenPlayers.Count)
            {
                greenNameLabels[i].text = greenPlayers[i].name;
            }
            else
            {
                greenNameLabels[i].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// The two toggles set the same field, score mode as 0 and time mode as 1. StartMatch validates
    /// the result again.
    /// </summary>
    public void ToggleChangedPoints()
    {
        matchType = scoreLimitToggle.value ? 0 : 1;
    }
    
    public void ToggleChangedTime()
    {
        matchType = timeLimitToggle.value ? 1 : 0;
    }

    public void InputChangedPoints()
    {
        int scoreLimitValue = 5;
        
        // A parsed score limit is clamped to 1..30.
        if(int.TryParse(scoreLimitInput.value, out scoreLimitValue))
        {
            if(scoreLimitValue < 1)
                scoreLimitValue = 1;
            else if(scoreLimitValue > 30)
                scoreLimitValue = 30;
        }
        
        scoreLimit = scoreLimitValue;
    }

    public void InputChangedTime()
    {
        int timeLimitMinutes = 8;
        
        // The time limit is given in whole minutes, clamped to 1..60 when parsed, and stored in
        // seconds; for example, "10" becomes 600.
        if(int.TryParse(timeLimitInput.value, out timeLimitMinutes))
        {
            if(timeLimitMinutes < 1)
                timeLimitMinutes = 1;
            else if(timeLimitMinutes > 60)
                timeLimitMinutes = 60;
        }
        
        timeLimit = timeLimitMinutes*60;
    }

    public void BallHitSound(Vector3 position)
    {
        // Sent to All through SendQuickly, so the sender hears the effect as well.
        tnObject.SendQuickly(TNet_BallHitSound, Target.All, position);
    }

    [RFC(TNet_BallHitSound)]
    public void BallHitSoundSync(Vector3 position)
    {
        EffectManager.CreateEffect("Audio-BallHit", position, Quaternion.identity);
    }
}
