/*
 * Runs a networked zombie whose behaviour only the host decides, sending RFCs so every peer moves,
 * animates and dies the same way. OnEnable caches components and fills targets, and Start waits
 * for the match to begin before the host starts RandomlyPlaySounds and UpdatePath. UpdatePath
 * picks a target inside soundRange and starts ChaseUpdate, which hits at under 1 m and hands off
 * to StopChasing. StopChasing then resumes the chase or goes back to wandering. Damage reaches the
 * host through HitDamage and HitDamageSync, and the Die RFC goes to AllSaved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Zombie : MonoBehaviour {
	/// <summary>
	/// Each RFC id is passed to tnObject.Send and matched by a TNet.RFC attribute below, so the ids
	/// must stay distinct.
	/// </summary>
	private const byte TNet_SetDesination = 1;
	private const byte TNet_Die = 2;
	private const byte TNet_Damage = 3;
	private const byte TNet_PlaySound = 4;
	private const byte TNet_InsideAttackRange = 5;
	private const byte TNet_OutsideAttackRange = 6;

	public float startHealth = 10.0f;
	public float speed = 2.0f;
	public float repathTime = 1.0f;
	/// <summary>
	/// A target closer than this is noticed and chased, and while chasing it is also the radius
	/// used for retargeting.
	/// </summary>
	public float soundRange = 10.0f;
	public float forgetRange = 30.0f;
	/// <summary>
	/// StopChasing waits a random 0 to forgetTimeMax seconds before deciding whether to resume the
	/// chase.
	/// </summary>
	public float forgetTimeMax = 5.0f;

	float wanderSomeoneElseMinTime = 5.0f;
	float wanderSomeoneElseMaxTime = 30.0f;
	/// <summary>
	/// Starts at 1000 s, so until the first chase ends the idle host waits that long before picking
	/// a new random destination.
	/// </summary>
	float wanderTime = 1000.0f;
	float timeIdle = 0.0f;

	public List<Transform> targets = new List<Transform>();
	public Transform target;

	public bool dead = false;

	public GameObject[] enableOnDeath;
	public GameObject[] disableOnDeath;

	/// <summary>
	/// Set by UpdatePath when it starts ChaseUpdate and cleared only in StopChasing, which keeps a
	/// second ChaseUpdate from starting.
	/// </summary>
	bool chasing = false;

	public AudioClip[] zombieSounds;
	float currentHealth = 10.0f;
	/// <summary>
	/// Counts down every frame in Update; ChaseUpdate hits only at or below zero and then sets it
	/// to 2, so there is at most one hit per 2 s.
	/// </summary>
	float timeSinceHit = 0.0f;

	/// <summary>
	/// Drives animator layer 1; the host sets it in ChaseUpdate and other peers get it through the
	/// two attack-range RFCs.
	/// </summary>
	bool inAttackRange = false;
	bool cheering = false;

	Transform thisTransform;
	NavMeshAgent navAgent;
	LODGroup lodGroup;
	TNObject tnObject;
	Animator animator;

	void OnEnable()
	{
		thisTransform = transform;
		navAgent = GetComponent<NavMeshAgent>();
		lodGroup = GetComponent<LODGroup>();
		tnObject = GetComponent<TNObject>();
		animator = GetComponent<Animator>();

		currentHealth = startHealth;

		targets.Add(ZoccerScene.Instance.playerTransform);
		targets.AddRange(ZoccerScene.Instance.zoccerPlayerTransforms);

		MessageManager.RegisterReceiver("GoalScored", Cheer);
		MessageManager.RegisterReceiver("PlayersChanged", PlayersChanged);
	}

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("GoalScored", Cheer);
		MessageManager.UnregisterReceiver("PlayersChanged", PlayersChanged);
	}

	IEnumerator Start()
	{
		while (!ZoccerScene.Instance.Started)
		{
			yield return null;
		}
		
		// If the zombie is marked dead before the match, it is killed over the network with killer
		// -1, so no player gets the kill stat. Late joiners also see it dead.
		if (dead)
		{
			if (navAgent.enabled)
				dead = false;	// Set dead before the match, not by a death call: let Die run
			currentHealth = 0.0f;
			tnObject.Send(TNet_Die, TNet.Target.AllSaved, -1);
		}
		else
		{
			// Only the host runs the AI coroutines, and clients just act on the RFCs they receive.
			if (TNManager.isHosting)
			{
				StartCoroutine(RandomlyPlaySounds());
				if (!SoccerSpawn.InitialZombieSpawn)
					tnObject.Send(TNet_SetDesination, TNet.Target.AllSaved, thisTransform.position, SoccerSpawn.GetRandomDestination());
				StartCoroutine(UpdatePath());
			}
		}
	}

	void Update()
	{
		if (!ZoccerScene.Instance.Started)
		{
			return;
		}
		
		timeSinceHit -= Time.deltaTime;

		// Normalised speed: for example, a velocity of 1 with speed 2 gives 0.5.
		animator.SetFloat("Speed", navAgent.velocity.magnitude / speed);

		if (TNManager.isHosting)
		{
			// The host counts idle time only while not chasing with a finished path, and past
			// wanderTime it wanders to a random destination.
			if (!chasing && navAgent.pathStatus == NavMeshPathStatus.PathComplete)
			{
				timeIdle += Time.deltaTime;
				if (timeIdle > wanderTime)
				{
					tnObject.Send(TNet_SetDesination, TNet.Target.AllSaved, thisTransform.position, SoccerSpawn.GetRandomDestination());
					timeIdle = 0.0f;
				}
			}
			else
			{
				timeIdle = 0.0f;
			}
		}

		float attackWeight = animator.GetLayerWeight(1);
		if (inAttackRange && attackWeight < 1.0f)
		{
			// A rate of 3.33 per second fades the attack layer fully in or out in about 0.3 s, and
			// Clamp01 keeps the weight in 0 to 1.
			animator.SetLayerWeight(1, Mathf.Clamp01(attackWeight + Time.deltaTime * 3.33f));
		}
		else if (!inAttackRange && attackWeight > 0.0f)
		{
			animator.SetLayerWeight(1, Mathf.Clamp01(attackWeight - Time.deltaTime * 3.33f));
		}

		float cheerWeight = animator.GetLayerWeight(2);
		if (cheering && cheerWeight < 1.0f)
		{
			// The cheer fades in faster, at about 0.23 s, than it fades out.
			animator.SetLayerWeight(2, Mathf.Clamp01(cheerWeight + Time.deltaTime * 4.33f));
		}
		else if (!cheering && cheerWeight > 0.0f)
		{
			animator.SetLayerWeight(2, Mathf.Clamp01(cheerWeight - Time.deltaTime * 3.33f));
		}
	}

	void Cheer()
	{
		StartCoroutine(Cheering());
	}

	void PlayersChanged()
	{
		// Rebuilt from the same sources as in OnEnable, with the clear first so entries are not
		// duplicated.
		targets.Clear();
		targets.Add(ZoccerScene.Instance.playerTransform);
		targets.AddRange(ZoccerScene.Instance.zoccerPlayerTransforms);
	}

	IEnumerator Cheering()
	{
		// The cheer starts 0.6 s after the message, restarts the "cheer" state on layer 2, and
		// lasts 2.5 s.
		yield return new WaitForSeconds(0.6f);
		
		cheering = true;
		animator.Play("cheer", 2, 0.0f);
		yield return new WaitForSeconds(2.5f);
		cheering = false;
	}

	[TNet.RFC(TNet_PlaySound)]
	void PlayRandomSound()
	{
		if (cheering)
			return;
		AudioSource.PlayClipAtPoint(zombieSounds[UnityEngine.Random.Range(0, zombieSounds.Length)], thisTransform.position, 0.5f);
	}

	[TNet.RFC(TNet_InsideAttackRange)]
	void InsideAttackRange()
	{
		inAttackRange = true;
	}

	[TNet.RFC(TNet_OutsideAttackRange)]
	void OutsideAttackRange()
	{
		inAttackRange = false;
	}

	// Keep updating the path while the zombie is alive
	IEnumerator UpdatePath()
	{
		while (!dead)
		{
			if (chasing)
			{
				// If the target is gone or beyond soundRange, the closest other target inside
				// soundRange is chosen; if there is none, the current target stays.
				if (target == null || Vector3.Distance(target.position, thisTransform.position) > soundRange)
				{
					Transform closestGuy = null;
					float closestDistance = soundRange;

					for (int i = 0; i < targets.Count; i++)
					{
						if (target == targets[i])
							continue;
						
						float dist = Vector3.Distance(targets[i].position, thisTransform.position);
						if (dist < closestDistance)
						{
							closestGuy = targets[i];
							closestDistance = dist;
						}
					}

					if (closestGuy != null)
						target = closestGuy;
				}
			}
			
			// While chasing, the first pass always matches and only resends the destination.
			// Otherwise the first target in range is chosen, not the nearest: with targets at 12
			// and 8 and soundRange 10, the second is chosen.
			for (int i = 0; i < targets.Count; i++)
			{
				if (chasing || Vector3.Distance(targets[i].position, thisTransform.position) < soundRange)
				{
					if (!chasing)
					{
						target = targets[i];
						tnObject.Send(TNet_PlaySound, TNet.Target.All);
					}

					if (target == null)
						break;
					
					// We don't need to path with the Y coordinate
					Vector3 targetPos = target.position;
					targetPos.y = thisTransform.position.y;
					
					// The destination goes with the host's position so each peer snaps there
					// first, and AllSaved lets late joiners get the latest one.
					tnObject.Send(TNet_SetDesination, TNet.Target.AllSaved, thisTransform.position, targetPos);
					
					if (!chasing)
					{
						chasing = true;
						StartCoroutine(ChaseUpdate());
					}

					break;
				}
			}
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.9f, 1.3f));
		}
	}

	IEnumerator StopChasing()
	{
		// chasing is still true here, so it either resumes ChaseUpdate or ends the chase and rolls
		// a new wanderTime.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, forgetTimeMax));
		if (target && Vector3.Distance(target.position, thisTransform.position) < forgetRange)
		{
			StartCoroutine(ChaseUpdate());
		}
		else
		{
			chasing = false;
			wanderTime = UnityEngine.Random.Range(wanderSomeoneElseMinTime, wanderSomeoneElseMaxTime);
		}
	}

	IEnumerator ChaseUpdate()
	{
		// A null target gives a distance of 100000, so the loop does not run and the coroutine
		// goes straight to StopChasing.
		float distance = target == null ? 100000.0f : Vector3.Distance(target.position, thisTransform.position);

		while (!dead && distance < forgetRange)
		{
			// Active attack range
			if (distance < 1.0f)
			{
				if (timeSinceHit <= 0.0f)
				{
					// The cooldown is set before the null check, so a missing target still costs a
					// 2 s wait.
					timeSinceHit = 2.0f;

					if (target == null)
						break;
					
					ZoccerScene.Instance.PlayerDamage(target, 3.0f, 0);
				}

				if (!inAttackRange)
				{
					// The RFC is sent only when the state changes, and the host keeps its own
					// flag.
					tnObject.Send(TNet_InsideAttackRange, TNet.Target.Others);
				}
				
				inAttackRange = true;
			}
			else
			{
				if (inAttackRange)
				{
					tnObject.Send(TNet_OutsideAttackRange, TNet.Target.Others);
				}
				
				inAttackRange = false;
			}

			yield return new WaitForSeconds(0.1f);
			
			if (target == null)
				break;
			
			distance = Vector3.Distance(target.position, thisTransform.position);
		}
		
		// On leaving the loop the attack pose is cleared on all peers so no zombie is stuck in it.
		if (inAttackRange)
		{
			tnObject.Send(TNet_OutsideAttackRange, TNet.Target.Others);
		}
		
		inAttackRange = false;

		if (!dead)
			StartCoroutine(StopChasing());
	}

	// Utility function to handle making zombie noises
	IEnumerator RandomlyPlaySounds()
	{
		// Counts down once per second. For example, a roll of 17.4 fires after 18 ticks, and later
		// gaps are 8 to 20 s while chasing, otherwise 15 to 40 s.
		float randomSoundTime = UnityEngine.Random.Range(15.0f, 40.0f);

		while (!dead)
		{
			yield return new WaitForSeconds(1.0f);
			
			randomSoundTime--;
			if (randomSoundTime <= 0.0f)
			{
				if (chasing)
					randomSoundTime = UnityEngine.Random.Range(8.0f, 20.0f);
				else
					randomSoundTime = UnityEngine.Random.Range(15.0f, 40.0f);

				tnObject.Send(TNet_PlaySound, TNet.Target.All);
			}
		}
	}

	[TNet.RFC(TNet_SetDesination)]
	public void SetDestination(Vector3 position, Vector3 destination)
	{
		// Gets the agent again if it is not cached yet.
		if (navAgent == null)
		{
			navAgent = GetComponent<NavMeshAgent>();
		}
		
		thisTransform.position = position;
		navAgent.SetDestination(destination);
	}

	void HitDamage(float damage)
	{
		if (dead)
			return;
		
		// Only the host keeps health, so clients send their damage and player ID to the host.
		if (TNManager.isHosting)
		{
			HitDamageSync(damage, TNManager.playerID);
		}
		else
		{
			tnObject.Send(TNet_Damage, TNet.Target.Host, damage, TNManager.playerID);
		}
	}

	void ZBatHit( int playerId )
	{
		Stats.IncrementStat("GP_Zoccer_ZombiesBatted", 1 );
	}
	
	void ZGunHit( int playerId )
	{
		Stats.IncrementStat("GP_Zoccer_ZombiesShot", 1 );
	}
	
	[TNet.RFC(TNet_Damage)]
	void HitDamageSync(float damage, int hitterId)
	{
		// Example: with a health of 10 and hits of 4, health goes 6, 2, then -2, and Die is sent
		// on the third hit.
		if (dead)
			return;
		currentHealth -= damage;

		if (currentHealth <= 0.0f)
		{
			tnObject.Send(TNet_Die, TNet.Target.AllSaved, hitterId);
		}
	}

	[TNet.RFC(TNet_Die)]
	[ContextMenu("Kill")]
	void Die(int killerId)
	{
		// This guard makes Die run once per peer, even if it is called again from the network or
		// locally.
		if (dead)
			return;
		
		dead = true;
		// Only the peer whose player ID equals killerId counts the kill, and -1 never matches.
		if (killerId >= 0 && TNManager.playerID == killerId)
		{
			Stats.IncrementStat("GP_Zoccer_ZombiesKilled", 1 );
		}
		
		PlayRandomSound();
		
		MessageManager.SendMessage("ZombieDied");
		StartCoroutine(DestroyBody());

		// Setting dead already stops the AI loops; here the agent is also stopped and disabled so
		// the body stays where it falls.
		if (navAgent.hasPath)
			navAgent.ResetPath();
		navAgent.enabled = false;
		lodGroup.ForceLOD(1);
		Destroy(lodGroup);

		for (int i = 0; i < enableOnDeath.Length; i++)
			enableOnDeath[i].SetActive(true);

		for (int i = 0; i < disableOnDeath.Length; i++)
			disableOnDeath[i].SetActive(false);

		// This local shadows the cached field and gets the Animator again.
		Animator animator = GetComponent<Animator>();
		if (animator)
		{
			animator.StopPlayback();
			animator.enabled = false;
		}

		Ragdoll ragdoll = GetComponent<Ragdoll>();
		if (ragdoll)
		{
			ragdoll.EnableRagdoll();	
		}
	}

	IEnumerator DestroyBody()
	{
		yield return new WaitForSeconds(30.0f);
		Destroy(gameObject);
	}

	void OnDrawGizmos()
	{
	}
}
