/*
 * Drives how a synced player looks on screen. UpdateSync supplies position, yaw and velocity, and
 * Update extrapolates and smooths the position while blending idle, run and sprint by speed. Start
 * sets up layered partial-body clips that the public methods fade or play. Die and Respawn switch
 * the ragdoll and the dead flag that halts movement, and damage messages are scaled and passed to
 * ZoccerScene.
 */
using UnityEngine;
using System.Collections;

public class ZoccerPlayer : MonoBehaviour {
	/// <summary>
	/// Applied to damage arriving through HitDamage, so 3 becomes 30.
	/// </summary>
	private float hitDamageMultiplier = 10f;
	private Vector3 velocity;
	/// <summary>
	/// These are the blend thresholds used by Update. sprintSpeed must exceed runSpeed, because the
	/// sprint weight divides by their difference.
	/// </summary>
	public float runSpeed = 3f;
	public float sprintSpeed = 6f;
	/// <summary>
	/// Clip names looked up in the Animation component; each must exist there, or the lookups in
	/// Start throw.
	/// </summary>
	private const string Anim_Idle = "idle";
	private const string Anim_Run = "runsound";
	private const string Anim_Sprint = "sprintsound";
	private const string Anim_Kick = "Kick";
	private const string Anim_Hit = "Hit";
	private const string Anim_BatHold = "BatHold";
	private const string Anim_GunHold = "GunPose";
	private const string Anim_Shoot = "Shoot";
	private const string Anim_TPose = "tPose";
	
	/// <summary>
	/// Root bone of each partial-body clip. When the matching Remove field is set, it cuts that
	/// sub-branch back out of the clip.
	/// </summary>
	public Transform kickMixingTransformBase;
	public Transform hitMixingTransformBase;
	public Transform batHoldMixingTransformBase;
	public Transform gunHoldMixingTransformBase;
	public Transform shootMixingTransformBase;
	public Transform kickMixingTransformBaseRemove;
	public Transform hitMixingTransformBaseRemove;
	public Transform batHoldMixingTransformBaseRemove;
	public Transform gunHoldMixingTransformBaseRemove;
	public Transform shootMixingTransformBaseRemove;
	
	public bool holdingBat;
	public bool holdingGun;
	public Renderer batRenderer;
	public Renderer gunRenderer;
	
	/// <summary>
	/// While true, synced updates are ignored and the transform is left to the ragdoll. Animation
	/// weights are still updated.
	/// </summary>
	public bool dead;
	
	private Vector3 extrapolatedPosition;
	private Transform thisTransform;
	private Animation animationComponent;
	
	public int team;
	public ZoccerApple zoccerApple;
	
	/// <summary>
	/// Starting extrapolatedPosition at the current position stops the first Update from pulling
	/// the player toward the origin.
	/// </summary>
	void OnEnable()
	{
		thisTransform = transform;
		extrapolatedPosition = thisTransform.position;
		animationComponent = animation;
	}
	

	/// <summary>
	/// Idle, run and sprint blend on the base layer by weight. Kick (layer 2) and the bat and gun
	/// holds (layer 3) are frozen poses with speed 0 whose weights get faded or switched. Shoot and
	/// hit (layer 4) start disabled at full weight and are started by Play.
	/// </summary>
	void Start()
	{
		animationComponent[Anim_Idle].enabled = true;
		animationComponent[Anim_Idle].layer = 0;
		animationComponent[Anim_Idle].weight = 0f;
		animationComponent[Anim_Idle].normalizedSpeed = 0.3f;
		animationComponent[Anim_Idle].wrapMode = WrapMode.Loop;
		animationComponent[Anim_Idle].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_Run].enabled = true;
		animationComponent[Anim_Run].weight = 0f;
		animationComponent[Anim_Run].normalizedSpeed = 1f;
		animationComponent[Anim_Run].wrapMode = WrapMode.Loop;
		animationComponent[Anim_Run].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_Sprint].enabled = true;
		animationComponent[Anim_Sprint].weight = 0f;
		animationComponent[Anim_Sprint].normalizedSpeed = 1f;
		animationComponent[Anim_Sprint].wrapMode = WrapMode.Loop;
		animationComponent[Anim_Sprint].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_Kick].enabled = true;
		animationComponent[Anim_Kick].layer = 2;
		animationComponent[Anim_Kick].weight = 0f;
		animationComponent[Anim_Kick].normalizedSpeed = 0f;
		animationComponent[Anim_Kick].normalizedTime = 0.98f;
		animationComponent[Anim_Kick].wrapMode = WrapMode.ClampForever;
		animationComponent[Anim_Kick].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_Kick].AddMixingTransform(kickMixingTransformBase, true);
		if (kickMixingTransformBaseRemove)
		{
			animationComponent[Anim_Kick].RemoveMixingTransform(kickMixingTransformBaseRemove);
		}
		animationComponent[Anim_Shoot].enabled = false;
		animationComponent[Anim_Shoot].layer = 4;
		animationComponent[Anim_Shoot].weight = 1f;
		animationComponent[Anim_Shoot].normalizedSpeed = 1f;
		animationComponent[Anim_Shoot].normalizedTime = 0f;
		animationComponent[Anim_Shoot].wrapMode = WrapMode.Once;
		animationComponent[Anim_Shoot].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_Shoot].AddMixingTransform(shootMixingTransformBase, true);
		if (shootMixingTransformBaseRemove)
		{
			animationComponent[Anim_Shoot].RemoveMixingTransform(shootMixingTransformBaseRemove);
		}
		animationComponent[Anim_GunHold].enabled = true;
		animationComponent[Anim_GunHold].layer = 3;
		animationComponent[Anim_GunHold].weight = 0f;
		animationComponent[Anim_GunHold].normalizedSpeed = 0f;
		animationComponent[Anim_GunHold].normalizedTime = 0.8f;
		animationComponent[Anim_GunHold].wrapMode = WrapMode.ClampForever;
		animationComponent[Anim_GunHold].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_GunHold].AddMixingTransform(gunHoldMixingTransformBase, true);
		if (gunHoldMixingTransformBaseRemove)
		{
			animationComponent[Anim_GunHold].RemoveMixingTransform(gunHoldMixingTransformBaseRemove);
		}
		animationComponent[Anim_Hit].enabled = false;
		animationComponent[Anim_Hit].layer = 4;
		animationComponent[Anim_Hit].weight = 1f;
		animationComponent[Anim_Hit].normalizedSpeed = 1.9f;
		animationComponent[Anim_Hit].normalizedTime = 0f;
		animationComponent[Anim_Hit].wrapMode = WrapMode.Once;
		animationComponent[Anim_Hit].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_Hit].AddMixingTransform(hitMixingTransformBase, true);
		if (hitMixingTransformBaseRemove)
		{
			animationComponent[Anim_Hit].RemoveMixingTransform(hitMixingTransformBaseRemove);
		}
		animationComponent[Anim_BatHold].enabled = true;
		animationComponent[Anim_BatHold].layer = 3;
		animationComponent[Anim_BatHold].weight = 0f;
		animationComponent[Anim_BatHold].normalizedSpeed = 0f;
		animationComponent[Anim_BatHold].normalizedTime = 0.8f;
		animationComponent[Anim_BatHold].wrapMode = WrapMode.ClampForever;
		animationComponent[Anim_BatHold].blendMode = AnimationBlendMode.Blend;
		animationComponent[Anim_BatHold].AddMixingTransform(batHoldMixingTransformBase, true);
		if (batHoldMixingTransformBaseRemove)
		{
			animationComponent[Anim_BatHold].RemoveMixingTransform(batHoldMixingTransformBaseRemove);
		}
	}
	

	/// <summary>
	/// Only values above 1 are rejected; the team then indexes ZoccerApple's arrays.
	/// </summary>
	public void SetTeam( int team)
	{
		if (team > 1)
		{
			return;
		}
		this.team = team;
		zoccerApple.SetMaterial();
	}
	

	/// <summary>
	/// Yaw is applied at once, but position is only retargeted and is reached through Update's
	/// smoothing.
	/// </summary>
	public void UpdateSync( Vector3 position, float yRot, Vector3 velocity)
	{
		if (dead)
		{
			return;
		}
		extrapolatedPosition = position;
		thisTransform.rotation = Quaternion.Euler(0f, yRot, 0f);
		this.velocity = velocity;
	}
	

	public void PlayFootstep( float val)
	{
	}
	

	/// <summary>
	/// Each frame, extrapolatedPosition moves by velocity and the transform closes 75% of the
	/// remaining gap. Standing still 1 m behind the target, it moves 0.75 m.
	/// </summary>
	void Update()
	{
		if (!dead)
		{
			extrapolatedPosition += velocity * Time.deltaTime;
			thisTransform.position = Vector3.Lerp(thisTransform.position + velocity * Time.deltaTime, extrapolatedPosition, 0.75f);
		}
		float magnitude = velocity.magnitude;
		// With runSpeed 3 and sprintSpeed 6, speed 1.5 gives idle 0.5 and run 0.5, and speed 4.5
		// gives run 0.5 and sprint 0.5.
		if (magnitude < runSpeed)
		{
			float runWeight = Mathf.Clamp01(magnitude / runSpeed);
			animationComponent[Anim_Idle].weight = 1f - runWeight;
			animationComponent[Anim_Run].weight = runWeight;
			animationComponent[Anim_Sprint].weight = 0f;
		}
		else
		{
			float sprintWeight = Mathf.Clamp01((magnitude - runSpeed) / (sprintSpeed - runSpeed));
			animationComponent[Anim_Run].weight = 1f - sprintWeight;
			animationComponent[Anim_Sprint].weight = sprintWeight;
			animationComponent[Anim_Idle].weight = 0f;
		}
	}
	

	public void Die()
	{
		GetComponent<Ragdoll>().EnableRagdoll();
		dead = true;
	}
	

	/// <summary>
	/// Position isn't reset here. Update resumes toward the extrapolatedPosition kept from before
	/// death, using the old velocity, until the next UpdateSync.
	/// </summary>
	public void Respawn()
	{
		dead = false;
		GetComponent<ZoccerApple>().appleChildCollider.renderer.enabled = true;
		GetComponent<Ragdoll>().DisableRagdoll();
		thisTransform.rotation = Quaternion.identity;
	}
	

	/// <summary>
	/// The damage type comes from the current weapon of ZoccerScene.Instance.player, not of this
	/// object: ID 1 means gun, and anything else means bat.
	/// </summary>
	void HitDamage( float damage)
	{
		Debug.Log(ZoccerScene.Instance.player.CurrentWeaponID.Get());
		if (ZoccerScene.Instance.player.CurrentWeaponID.Get() == 1)
		{
			ZoccerScene.Instance.PlayerDamage(thisTransform, damage * hitDamageMultiplier, ZoccerScene.DamageType_Gun);
		}
		else
		{
			ZoccerScene.Instance.PlayerDamage(thisTransform, damage * hitDamageMultiplier, ZoccerScene.DamageType_Bat);
		}
	}
	
	/// <summary>
	/// The coroutine is started by name because StopCoroutine with a string only stops coroutines
	/// started that way. This lets a new kick cut off a running fade.
	/// </summary>
	[ContextMenu("Anim-Kick")]
	public void Kick()
	{
		animationComponent[Anim_Kick].weight = 0f;
		StopCoroutine("AnimateKick");
		StartCoroutine("AnimateKick");
	}
	

	/// <summary>
	/// Fades in at 5.3 per second (about 0.19 s), holds for 0.5 s, then fades out at 3.3 per second
	/// (about 0.3 s). The steps can overshoot 1 or 0, so the last line pins the weight to 0.
	/// </summary>
	IEnumerator AnimateKick()
	{
		animationComponent[Anim_Kick].weight = 0f;
		while (animationComponent[Anim_Kick].weight < 1f)
		{
			animationComponent[Anim_Kick].weight += Time.deltaTime * 5.3f;
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		while (animationComponent[Anim_Kick].weight > 0f)
		{
			animationComponent[Anim_Kick].weight -= Time.deltaTime * 3.3f;
			yield return null;
		}
		animationComponent[Anim_Kick].weight = 0f;
	}
	
	/// <summary>
	/// Bat and gun are exclusive, so the flags, renderers and layer-3 hold weights are always set
	/// as a pair.
	/// </summary>
	[ContextMenu("Anim-Bat")]
	public void ShowBat()
	{
		holdingBat = true;
		holdingGun = false;
		batRenderer.enabled = true;
		gunRenderer.enabled = false;
		animationComponent[Anim_BatHold].weight = 1f;
		animationComponent[Anim_GunHold].weight = 0f;
	}
	
	[ContextMenu("Anim-Gun")]
	public void ShowGun()
	{
		holdingBat = false;
		holdingGun = true;
		batRenderer.enabled = false;
		gunRenderer.enabled = true;
		animationComponent[Anim_BatHold].weight = 0f;
		animationComponent[Anim_GunHold].weight = 1f;
	}
	
	/// <summary>
	/// Shoot and Hit share layer 4, and Play's default mode stops other clips on the same layer, so
	/// firing cuts off a swing and a swing cuts off firing.
	/// </summary>
	[ContextMenu("Anim-ShootGun")]
	public void ShootGun()
	{
		animationComponent.Play(Anim_Shoot);
	}
	
	[ContextMenu("Anim-SwingBat")]
	public void SwingBat()
	{
		animationComponent.Play(Anim_Hit);
	}
}
