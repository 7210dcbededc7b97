/*
 * Drives one horde enemy that walks along its forward axis toward a target archer's z position,
 * explodes on arrival and dies from arrow hits or explosions. The host decides hits, health and
 * deaths and replicates them through TNet remote calls keyed by the byte constants. It also sends
 * position, speed and target regularly so other peers can correct them and extrapolate by ping.
 * Pumpkins start high, fall, crash, then walk. Die stops the enemy and frees its ragdoll and loose
 * parts, and on the host it schedules the networked destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TNet;

public class HordeEnemy : MonoBehaviour {

	/// <summary>
	/// The type picks the kill-stat name in Collision and turns on the falling and shell-health
	/// behaviour for Pumpkin.
	/// </summary>
	public enum Type { AppleHead, AppleHeadShield, Egg, Pumpkin,
	BerserkerAppleHead,
	BerserkerAppleHeadShield,
	}
	public Type enemyType = Type.AppleHead;
	public bool snapYToZero = false;
	public float yTargetOffset = 0;
	public float speed = 3;
	private Ragdoll ragdoll;
	public float damageDealt = 1;
	public Transform[] detachOnDeath;
	public bool playFootStep = false;
	private bool previousPlayFootStep = false;
	public GameObject[] footstepSounds;
	public float syncFrequency = 0.2f;
	private float timeUntilSync = 0;
	public float explodeWhenLessThanZ = -100;
	public GameObject customExplosion;
	public float explosionDelay = 0.5f;
	public bool destroyAfterDeath = false;
	/// <summary>
	/// Die replaces this with a random value between it and lifetimeAfterDeathMax; with 30 and 45
	/// it becomes anything from 30 to 45 seconds.
	/// </summary>
	public float lifetimeAfterDeath = 30;
	public float lifetimeAfterDeathMax = 30;
	public GameObject[] createAfterDestroy;
	public ParticleSystem stopParticlesOnDeath;
	/// <summary>
	/// The body sinks after this many seconds, but only when that comes before the randomized
	/// destroy time.
	/// </summary>
	public float dropAfterTime = 30;
	private Archer targetArcher;
	private Vector3 targetPosition;
	public GameObject[] aliveSounds;
	public GameObject[] deathSounds;
	/// <summary>
	/// Only the pumpkin collision handlers lower this: 20 lasts four body hits at 5 each, or twenty
	/// shell hits at 1 each.
	/// </summary>
	private float health = 20;

	[System.NonSerialized]
	public Transform thisTransform;
	private Rigidbody thisRigidbody;
	private TNObject tnObject;
	private bool dead = false;
	public string animationToSync = string.Empty;
	public GameObject[] pumpkinCrash;

	// pumpkin specific
	private float timeFalling = 0;
	public Animation thisAnimation;
	public ChildColliderPumpkin[] pumpkinShells;
	private bool pumpkinHasCrashed = false;

	void Awake() {
		thisTransform = transform;
		tnObject = GetComponent<TNObject>();
		ragdoll = GetComponent<Ragdoll>();
		if( thisAnimation == null ) {
			thisAnimation = GetComponentInChildren<Animation>();
		}
		// In multiplayer horde only the host picks a random target archer; other peers receive the
		// target through Sync.
		if( MultiplayerSetup.InMultiplayer && MultiplayerSetup.CurrentMultiplayerSetup is MultiplayerHordeSetup ) {
			MultiplayerHordeSetup hordeSetup = (MultiplayerHordeSetup)MultiplayerSetup.CurrentMultiplayerSetup;
			destroyAfterDeath = true;
			if( TNManager.isHosting ) {
				explodeWhenLessThanZ = -400;
				targetArcher = hordeSetup.GetRandomArcher();
				targetPosition = targetArcher.thisTransform.position;
			}
		}
		else if( !MultiplayerSetup.InMultiplayer ) {
			// Single player targets the local archer and faces it at the enemy's own height, so
			// the walk stays level.
			destroyAfterDeath = true;
			if( GameManager.PlayerArcher ) {
				targetArcher = GameManager.PlayerArcher;
				targetPosition = targetArcher.thisTransform.position;
				targetPosition.y = thisTransform.position.y;
				thisTransform.LookAt( targetPosition );
			}
		}

		if( enemyType == Type.Pumpkin ) {
			// Lifting pumpkins 100 units makes them start airborne so Update drops them onto the
			// ground.
			thisTransform.position += Vector3.up * 100;
		}

	}

	void OnEnable() {
		thisRigidbody = rigidbody;
	}

	void OnDestroy() {
		// Peers that are not hosting spawn the leftovers here; on the host, CreateAfterDestroy
		// spawns them before the networked destroy.
		if( !TNManager.isHosting && destroyAfterDeath ) {
			for( int i = 0; i < createAfterDestroy.Length; i++ ) {
				GameObject.Instantiate( createAfterDestroy[i], thisTransform.position, Quaternion.identity );
			}
		}
	}

	// Use this for initialization
	IEnumerator Start() {
		// The host sends a saved sync at once, then the animation time 0.2 s later.
		if( TNManager.isHosting && tnObject ) {
			DoSync();
		}
		yield return new WaitForSeconds( 0.2f );
		if( TNManager.isHosting ) {
			SyncAnimation();
		}
	}

	public void DoSync() {
		if( TNManager.isHosting && MultiplayerSetup.InMultiplayer && tnObject ) {
			// Target.AllSaved also keeps the call on the server so players who join later receive
			// this state.
			tnObject.Send( TNetRFC_Sync, Target.AllSaved,
				thisTransform.position,
				speed,
				targetPosition
			);
		}
	}

	const float SecondsPerMillisecond = 0.001f;
	/// <summary>
	/// Each byte identifies a remote call and must match the RFC attribute on its handler.
	/// </summary>
	const byte TNetRFC_Sync = 1;
	const byte TNetRFC_Die = 2;
	const byte TNetRFC_Destroy = 3;
	const byte TNetRFC_PumpkinCrash = 4;
	const byte TNetRFC_PumpkinClientPiece = 5;
	const byte TNetRFC_PumpkinHurt = 6;
	const byte TNetRFC_SyncAnimation = 7;

	// Update is called once per frame
	void Update() {
		// Pausing freezes enemies only outside multiplayer; a zero speed skips all of Update,
		// including the arrival check and syncing.
		if( SceneSetup.Paused && !MultiplayerSetup.InMultiplayer ) {
			return;
		}
		if( speed == 0 ) {
			return;
		}
		if( playFootStep && !previousPlayFootStep ) {
			PlayFootstep( 0 );
		}
		previousPlayFootStep = playFootStep;
		bool movePosition = true;

		if( enemyType == Type.Pumpkin ) {
			// Each frame's drop is deltaTime times timeFalling times 9.81: at 60 fps after one
			// second of falling, a pumpkin drops about 0.16 units per frame.
			if( !pumpkinHasCrashed && thisTransform.position.y > 0.1f ) {
				thisAnimation.enabled = false;
				movePosition = false;
				timeFalling += Time.deltaTime;
				thisTransform.position -= Vector3.up * Time.deltaTime * timeFalling * 9.81f;
				// Within 0.05 of the ground it is snapped to zero, and the host broadcasts the
				// crash to every peer, itself included.
				if( thisTransform.position.y <= 0.05f ) {
					thisTransform.position = new Vector3( thisTransform.position.x, 0, thisTransform.position.z );
					if( TNManager.isHosting ) {
						tnObject.Send( TNetRFC_PumpkinCrash, Target.All );
						SyncAnimation();
					}
				}
			}
			else {
				// At or below 0.1 the pumpkin counts as crashed, even before the crash call
				// arrives.
				thisAnimation.enabled = true;
				pumpkinHasCrashed = true;
			}
			float rotation = thisTransform.eulerAngles.y;
			if( thisTransform.eulerAngles.x != 0 || thisTransform.eulerAngles.z != 0 ) {
				thisTransform.eulerAngles = new Vector3( 0, rotation, 0 );
			}
			if( TNManager.isHosting && pumpkinHasCrashed ) {
				if( thisTransform.position.y != 0 ) {
					thisTransform.position = new Vector3( thisTransform.position.x, 0, thisTransform.position.z );
				}
			}
		}

		if( movePosition ) {
			// Live eggs in multiplayer have their physics velocity cleared so only the scripted
			// walk moves them.
			if( MultiplayerSetup.InMultiplayer && enemyType == Type.Egg && thisRigidbody != null && !dead ) {
				thisRigidbody.velocity = Vector3.zero;
				thisRigidbody.angularVelocity = Vector3.zero;
			}
			thisTransform.position += (thisTransform.forward * speed * Time.deltaTime);
		}

		if( !dead ) {
			// Arriving within 0.3 units of the target's z triggers the explosion; with a target at
			// z 0, any z below 0.3 does.
			if( thisTransform.position.z < targetPosition.z + 0.3f ) {
				// Only the host deals damage, but every peer runs Die and the explosion locally,
				// and Die's dead check limits it to once.
				if( TNManager.isHosting ) {
					if( MultiplayerSetup.CurrentMultiplayerSetup ) {
						MultiplayerSetup.CurrentMultiplayerSetup.DealTeamDamage( damageDealt );
					}
					else {
						MessageManager.SendMessage( "HordeEnemyExplode" );
					}
				}
				Die( Vector3.zero, Vector3.zero );
				if( customExplosion ) {
					GameObject.Instantiate( customExplosion, thisTransform.position, Quaternion.identity );
				}
				else {
					ObjectManager.CreateExplosion( thisTransform.position, explosionDelay );
				}
			}
		}

		if( TNManager.isHosting && MultiplayerSetup.InMultiplayer ) {
			timeUntilSync -= Time.deltaTime;
			if( timeUntilSync <= 0 ) {
				// Carrying the overshoot keeps syncs close to one per syncFrequency seconds on
				// average.
				timeUntilSync = syncFrequency + timeUntilSync;
				if( tnObject ) {
					tnObject.SendQuickly( TNetRFC_Sync, Target.OthersSaved,
						thisTransform.position,
						speed,
						targetPosition
					);
				}
			}
		}
	}

	[TNet.RFC( TNetRFC_Sync )]
	void Sync( Vector3 position, float speed, Vector3 targetPosition ) {
		// A pumpkin still above 1 keeps its local height and advances its own fall by the ping
		// time instead; a 100 ms ping adds 0.1 s of falling.
		if( enemyType == Type.Pumpkin && position.y > 1 ) {
			position.y = thisTransform.position.y;
			timeFalling += TNManager.ping * SecondsPerMillisecond;
			position.y -= TNManager.ping * SecondsPerMillisecond * timeFalling * 9.81f;
		}
		thisTransform.position = position;
		this.speed = speed;
		this.targetPosition = targetPosition;
		if( snapYToZero ) {
			// Ground-snapped enemies are also pushed ahead by speed times ping seconds: speed 3
			// and a 100 ms ping move them 0.3 units forward.
			thisTransform.position = new Vector3( thisTransform.position.x, 0, thisTransform.position.z ) + (thisTransform.forward * speed * (TNManager.ping * SecondsPerMillisecond));
		}
		this.targetPosition.y = yTargetOffset;
		thisTransform.LookAt( this.targetPosition );
	}

	public void PlayFootstep( float value ) {
		if( enemyType == Type.Pumpkin ) {
			if( thisTransform.position.y > 0.5f ) {
				return;
			}
		}
		GameObject.Instantiate( footstepSounds[Random.Range( 0, footstepSounds.Length )], transform.position, Quaternion.identity );
	}

	void EggChildCollide( Collision collisionInfo ) {
		// Every child Rigidbody except this object's own is destroyed before the hit is handled
		// like a direct collision.
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		for( int i = 0; i < rigidbodies.Length; i++ ) {
			if( rigidbodies[i] != rigidbody ) {
				Destroy( rigidbodies[i] );
			}
		}
		Collision( collisionInfo );
	}

	void EggChildCollideWing( Collision collisionInfo ) {
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		for( int i = 0; i < rigidbodies.Length; i++ ) {
			if( rigidbodies[i] != rigidbody ) {
				Destroy( rigidbodies[i] );
			}
		}
		Collision( collisionInfo );
	}

	void PumpkinShellBreakOff( ChildColliderPumpkin piece ) {
		if( !TNManager.isHosting ) {
			return;
		}
		// The host sends the piece's index, not the object, so every peer's pumpkinShells must
		// list the pieces in the same order.
		for( int i = 0; i < pumpkinShells.Length; i++ ) {
			if( pumpkinShells[i] == piece ) {
				tnObject.Send( TNetRFC_PumpkinClientPiece, Target.Others, i );
			}
		}
	}

	[TNet.RFC( TNetRFC_PumpkinClientPiece )]
	void PumpkinClientBreakPiece( int piece ) {
		if( piece >= 0 && piece < pumpkinShells.Length ) {
			pumpkinShells[piece].BreakPieceOff();
		}
	}

	void PumpkinChildCollideShell( Collision collisionInfo ) {
		if( !TNManager.isHosting ) {
			return;
		}
		// Shell hits cost 1 health; a sound from aliveSounds plays while health remains.
		health--;
		if( health <= 0 ) {
			health = 0;
			Collision( collisionInfo );
		}
		else {
			if( aliveSounds.Length > 0 ) {
				GameObject.Instantiate( aliveSounds[Random.Range( 0, aliveSounds.Length )], thisTransform.position, Quaternion.identity );
			}
		}
	}

	void PumpkinChildCollide( Collision collisionInfo ) {
		if( !TNManager.isHosting ) {
			return;
		}
		// Body hits cost 5 and, while health remains, play a hurt sound here and on the other
		// peers.
		health -= 5;
		if( health <= 0 ) {
			health = 0;
			Collision( collisionInfo );
		}
		else {
			tnObject.Send( TNetRFC_PumpkinHurt, Target.Others );
			GameObject.Instantiate( deathSounds[Random.Range( 0, deathSounds.Length )], thisTransform.position, Quaternion.identity );
		}
	}

	void PumpkinChildCollideOther( Collision collisionInfo ) {
		if( !TNManager.isHosting ) {
			return;
		}
		health--;
		if( health <= 0 ) {
			health = 0;
			Collision( collisionInfo );
		}
	}

	[TNet.RFC( TNetRFC_PumpkinHurt )]
	void PumpkinHurtSoundClient() {
		GameObject.Instantiate( deathSounds[Random.Range( 0, deathSounds.Length )], thisTransform.position, Quaternion.identity );
	}

	void OnCollisionEnter( Collision collisionInfo ) {
		if( enemyType != Type.Pumpkin ) {
			Collision( collisionInfo );
		}
	}

	void Collision( Collision collisionInfo ) {
		// Collisions are resolved on the host only; clients learn of deaths through the Die call.
		if( TNManager.isHosting ) {
			if( collisionInfo.gameObject.layer == LayerMask.NameToLayer( "Arrow" ) ) {
				Arrow arrow = collisionInfo.gameObject.GetComponent<Arrow>();
				if( arrow ) {
					// Arrows not shot from a bow, and any arrow after death, are ignored.
					if( !arrow.shotFromBow || dead ) {
						return;
					}
					// Kills by the local player's arrows raise a stat whose name depends on mode
					// and enemy type.
					if( arrow.ParentArcher == GameManager.PlayerArcher ) {
						if( MultiplayerSetup.InMultiplayer ) {
							if( enemyType == Type.AppleHead ) {
								Stats.IncrementStat( "GP_MP_Kills_AH", 1 );
							}
							else if( enemyType == Type.AppleHeadShield ) {
								Stats.IncrementStat( "GP_MP_Kills_AHS", 1 );
							}
							else if( enemyType == Type.Egg ) {
								Stats.IncrementStat( "GP_MP_Kills_E", 1 );
							}
							else if( enemyType == Type.Pumpkin ) {
								Stats.IncrementStat( "GP_MP_Kills_P", 1 );
							}
							else if( enemyType == Type.BerserkerAppleHead ) {
								Stats.IncrementStat( "GP_MP_Kills_BAH", 1 );
							}
							else if( enemyType == Type.BerserkerAppleHeadShield ) {
								Stats.IncrementStat( "GP_MP_Kills_BAHS", 1 );
							}
						}
						else {
							if( enemyType == Type.AppleHead ) {
								Stats.IncrementStat( "GP_SP_Kills_AH", 1 );
							}
							else if( enemyType == Type.AppleHeadShield ) {
								Stats.IncrementStat( "GP_SP_Kills_AHS", 1 );
							}
							else if( enemyType == Type.Egg ) {
								Stats.IncrementStat( "GP_SP_Kills_E", 1 );
							}
							else if( enemyType == Type.Pumpkin ) {
								Stats.IncrementStat( "GP_SP_Kills_P", 1 );
							}
							else if( enemyType == Type.BerserkerAppleHead ) {
								Stats.IncrementStat( "GP_SP_Kills_BAH", 1 );
							}
							else if( enemyType == Type.BerserkerAppleHeadShield ) {
								Stats.IncrementStat( "GP_SP_Kills_BAHS", 1 );
							}

						}
					}
					// The last killer is recorded only for multiplayer arrows with an owning
					// player; otherwise it is cleared.
					if( MultiplayerSetup.InMultiplayer && arrow && arrow.ParentArcher && arrow.ParentArcher.owningPlayer != null ) {
						MultiplayerHordeSetup.LastPlayerToKillHordeEnemy = arrow.ParentArcher.owningPlayer;
					}
					else {
						MultiplayerHordeSetup.LastPlayerToKillHordeEnemy = null;
					}
				}
				Die( collisionInfo.gameObject.transform.position, collisionInfo.relativeVelocity );
				if( tnObject ) {
					tnObject.Send( TNetRFC_Die, Target.OthersSaved,
						collisionInfo.gameObject.transform.position,
						collisionInfo.relativeVelocity
					);
				}
			}
			else if( collisionInfo.gameObject.layer == LayerMask.NameToLayer( "KillZone" ) ) {
				// A KillZone removes the enemy through the networked destroy without calling Die.
				TNManager.Destroy( gameObject );
			}
		}
	}

	[TNet.RFC( TNetRFC_Die )]
	public void Die( Vector3 position, Vector3 velocity ) {
		if( dead ) {
			return;
		}
		dead = true;
		if( stopParticlesOnDeath ) {
			stopParticlesOnDeath.enableEmission = false;
		}
		lifetimeAfterDeath = Random.Range( lifetimeAfterDeath, lifetimeAfterDeathMax );
		if( TNManager.isHosting && destroyAfterDeath ) {
			StartCoroutine( CreateAfterDestroy() );
		}
		PathFollower follower = GetComponent<PathFollower>();
		if( follower ) {
			Destroy( follower );
		}
		if( dropAfterTime < lifetimeAfterDeath ) {
			StartCoroutine( DropAfterTime() );
		}
		// Each detached part loses its joint and parent and becomes a free physics body, getting a
		// Rigidbody of mass 5 if it had none.
		for( int i = 0; i < detachOnDeath.Length; i++ ) {
			FixedJoint joint = detachOnDeath[i].GetComponent<FixedJoint>();
			if( joint ) {
				Destroy( joint );
			}
			detachOnDeath[i].parent = null;
			if( detachOnDeath[i].rigidbody == null ) {
				detachOnDeath[i].gameObject.AddComponent<Rigidbody>().mass = 5;
			}
			else {
				detachOnDeath[i].rigidbody.isKinematic = false;
				detachOnDeath[i].rigidbody.useGravity = true;
			}
		}

		// For other types, the death and alive sounds are objects switched in place; pumpkins
		// spawn copies of them instead.
		if( enemyType != Type.Pumpkin ) {
			for( int i = 0; i < deathSounds.Length; i++ ) {
				deathSounds[i].SetActive( true );
			}
			for( int i = 0; i < aliveSounds.Length; i++ ) {
				Destroy( aliveSounds[i] );
			}
		}
		MessageManager.SendMessage( "HordeEnemyDied" );
		if( ragdoll ) {
			ragdoll.EnableRagdoll();
		}
		// Disabling this component stops Update, so a dead enemy neither walks nor syncs.
		enabled = false;
		if( animation ) {
			animation.Stop();
			animation.enabled = false;
		}
		else if( GetComponent<Animator>() ) {
			GetComponent<Animator>().StopPlayback();
			GetComponent<Animator>().enabled = false;
		}
		if( rigidbody ) {
			rigidbody.angularDrag = 0.05f;
			// The hit pushes the body with 200 times the relative velocity at the hit point; the
			// arrival path passes zeros, so there is no push.
			rigidbody.AddForceAtPosition( velocity * 200, position );
		}
		Transform foundTransform = transform.FindChild( "Audio-Rustling" );
		if( foundTransform ) {
			Destroy( foundTransform.gameObject );
		}
		foundTransform = transform.FindChild( "Audio-Scream" );
		if( foundTransform ) {
			Destroy( foundTransform.gameObject );
		}
	}

	IEnumerator CreateAfterDestroy() {
		// Started only on the host: after the lifetime it spawns the leftovers and destroys the
		// object on all peers.
		yield return new WaitForSeconds( lifetimeAfterDeath );
		for( int i = 0; i < createAfterDestroy.Length; i++ ) {
			GameObject.Instantiate( createAfterDestroy[i], thisTransform.position, Quaternion.identity );
		}
		TNManager.Destroy( gameObject );
	}

	IEnumerator DropAfterTime() {
		yield return new WaitForSeconds( dropAfterTime );
		// Sinks at 1 unit per second until the object is destroyed, since dead never turns false.
		while( dead ) {
			thisTransform.position -= Vector3.up * Time.deltaTime;
			yield return null;
		}
	}

	[TNet.RFC( TNetRFC_Destroy )]
	void DeleteObject() {
		if( TNManager.isHosting ) {
			TNManager.Destroy( gameObject );
		}
	}

	[TNet.RFC( TNetRFC_PumpkinCrash )]
	void PumpkinCrash() {
		// Sent to all peers, this starts the walk animation and crash effects everywhere, host
		// included.
		pumpkinHasCrashed = true;
		thisAnimation.enabled = true;
		thisAnimation.Play();
		if( pumpkinCrash == null ) {
			return;
		}
		for( int i = 0; i < pumpkinCrash.Length; i++ ) {
			GameObject.Instantiate( pumpkinCrash[i], thisTransform.position, Quaternion.identity );
		}
		if( TNManager.isHosting ) {
			SyncAnimation();
		}
	}

	void OnDetonatorForceHit( Vector3 explosionPosition ) {
		// Explosion forces kill only on a hosting peer outside multiplayer.
		if( TNManager.isHosting && !MultiplayerSetup.InMultiplayer ) {
			Die( Vector3.zero, Vector3.zero );
			if( tnObject ) {
				tnObject.Send( TNetRFC_Die, Target.OthersSaved,
					Vector3.zero,
					Vector3.zero
				);
			}
		}
	}

	void SyncAnimation() {
		// Nothing is sent when no clip name is set; otherwise the clip's current time goes to the
		// other peers.
		if( string.IsNullOrEmpty( animationToSync ) ) {
			return;
		}
		tnObject.Send( TNetRFC_SyncAnimation, Target.OthersSaved, thisAnimation[animationToSync].time );
		
	}

	[TNet.RFC( TNetRFC_SyncAnimation )]
	void DoSyncAnimation( float time ) {
		// The host owns the animation clock, so only clients apply the time, moved ahead by ping
		// seconds.
		if( TNManager.isHosting ) {
			return;
		}
		thisAnimation[animationToSync].time = time + ( TNManager.ping * SecondsPerMillisecond );
	}
}
