/*
 * Drives a scripted shootout whose steps are public methods that move path followers, throw or
 * show crossbows, pose the archer's arms and force arrow grabbing and drawing. On "GameplayStart"
 * it shows help objects and waits for the player's first fire input. Winning comes from
 * "ChargingGuyDied" and losing from the LastShoot countdown; wonLevel and lostLevel keep only the
 * first outcome, and both outcomes enable endSequence.
 */
using UnityEngine;
using System.Collections;

public class RamboScene : MonoBehaviour
{
	public PathFollower enemyFollower;
	public PathFollower ramboFollower;
	public Archer ramboArcher;
	public GameObject bigCrossbow;
	public GameObject smallCrossbow;
	private GunFire smallGunFire;
	public VideoPlayer videoPlayer;
	
	public Sequence endSequence;

	public BodyJoint lClav;
	public BodyJoint lUpperArm;
	public BodyJoint lForearm;
	public BodyJoint lHand;
	
	public BodyJoint rClav;
	public BodyJoint rUpperArm;
	public BodyJoint rForearm;
	public BodyJoint rHand;
	
	public GameObject deadArcher;
	public GameObject [] lastEffects;
	public GameObject [] startHelp;

	private bool wonLevel = false;
	private bool lostLevel = false;

	void OnEnable()
	{
		MessageManager.RegisterReceiver("ChargingGuyDied", ChargingGuyDied);
		MessageManager.RegisterReceiver("GameplayStart", GameplayStart);

		smallGunFire = smallCrossbow.GetComponent<GunFire>();
	}

	void OnDisable()
	{
		MessageManager.UnregisterReceiver("ChargingGuyDied", ChargingGuyDied);
		MessageManager.UnregisterReceiver("GameplayStart", GameplayStart);
	}

	public void FirstShoot()
	{
	}

	public void ThrowGun()
	{
		bigCrossbow.transform.parent = null;
		bigCrossbow.rigidbody.isKinematic = false;
		// Detaches the big crossbow and hands it to physics, pushed along the enemy's right axis
		// with a force of 385 for one step.
		bigCrossbow.rigidbody.AddForce(enemyFollower.transform.right * 385);
	}

	public void GrabSmallGun()
	{
		smallCrossbow.renderer.enabled = true;
	}

	public void SecondShoot()
	{
	}

	public void ThirdShoot()
	{
	}

	public void EnemyRun()
	{
		enemyFollower.maxSpeed = 7;
	}

	public void RamboLastMove()
	{
		ramboFollower.maxSpeed = 2;
	}

	/// <summary>
	/// Sets fixed X and Y angles on all eight arm joints before SetJointRotations is called.
	/// </summary>
	public void SetJointsForFire()
	{
		lClav.currentRotationX = 17.87f;
		lClav.currentRotationY = -10.6f;
		
		lUpperArm.currentRotationX = -14.77f;
		lUpperArm.currentRotationY = 0;
		
		lForearm.currentRotationX = 0;
		lForearm.currentRotationY = -1.07f;
		
		lHand.currentRotationX = 16.02f;
		lHand.currentRotationY = 1.3f;
		
		rClav.currentRotationX = -3.26f;
		rClav.currentRotationY = -1.17f;
		
		rUpperArm.currentRotationX = -6.9f;
		rUpperArm.currentRotationY = 0;
		
		rForearm.currentRotationX = 0;
		rForearm.currentRotationY = -46.876f;
		
		rHand.currentRotationX = -3.56f;
		rHand.currentRotationY = 21.89f;

		ramboArcher.SetJointRotations();
	}

	public void GrabArrow()
	{
		// Stays forced until WaitForPlayerToPressKeys sees the player's first input.
		ramboArcher.forceArrowGrab = true;
	}

	public void NockArrow()
	{
		ramboArcher.forceDraw = true;
	}

	public void GameplayStart()
	{
		for(int i = 0; i < startHelp.Length; ++i)
		{
			startHelp[i].SetActive(true);
		}

		StartCoroutine(WaitForPlayerToPressKeys());
	}

	IEnumerator WaitForPlayerToPressKeys()
	{
		// Each yield return 0 waits one frame; the loop ends once Fire1 or Fire2 exceeds 0.2 or
		// Space is held.
		while(Input.GetAxis("Fire1") <= 0.2f && Input.GetAxis("Fire2") <= 0.2f && !Input.GetKey(KeyCode.Space))
			yield return 0;

		ramboArcher.forceArrowGrab = false;
		ramboArcher.forceDraw = false;

		for(int i = 0; i < startHelp.Length; ++i)
		{
			startHelp[i].SetActive(false);
		}
	}

	public void ChargingGuyDied()
	{
		// The enemy's path follower stops even when the level is already lost; only the win is
		// skipped.
		enemyFollower.enabled = false;

		if(lostLevel)
			return;

		wonLevel = true;
		MessageManager.SendMessage("WonLevel");
		endSequence.enabled = true;
	}
	

	public void LastShoot()
	{
		StartCoroutine(LastShootSequence());
	}

	/// <summary>
	/// Fires six shots at 2, 5, 8, 11, 14 and 17 seconds and checks wonLevel before each, so a win
	/// stops the rest; the sixth shot loses the level, and lastEffects needs at least six entries.
	/// </summary>
	IEnumerator LastShootSequence()
	{
		yield return new WaitForSeconds(2.0f);
		if(wonLevel)
			yield break;

		smallGunFire.Shoot();
		lastEffects[0].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		
		if(wonLevel)
			yield break;

		smallGunFire.Shoot();
		lastEffects[1].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		
		if(wonLevel)
			yield break;

		smallGunFire.Shoot();
		lastEffects[2].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		
		if(wonLevel)
			yield break;

		smallGunFire.Shoot();
		lastEffects[3].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		
		if(wonLevel)
			yield break;

		smallGunFire.Shoot();
		lastEffects[4].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		
		if(wonLevel)
			yield break;

		smallGunFire.Shoot();
		lastEffects[5].SetActive(true);
		lostLevel = true;
		MessageManager.SendMessage("LostLevel");
		deadArcher.SetActive(true);
		ramboArcher.gameObject.SetActive(false);
		endSequence.enabled = true;
	}
}
