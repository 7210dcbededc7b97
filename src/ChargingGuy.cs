using UnityEngine;
using TNet;

public class ChargingGuy : MonoBehaviour {

	// TNet RFC
	private const byte TNetRFC_Sync = 1;
	private const byte TNetRFC_Die = 2;
	private const byte TNetRFC_SetSpeed = 3;
	private const byte TNetRFC_Destroy = 4;

	public float speed = 3f;
	private Ragdoll ragdoll;

	public string sprintAnimationName = "sprint";
	public float sprintSpeed = 3f;
	public string runAnimationName = "run";
	public float runSpeed = 2f;
	public string walkAnimationName = "walk";
	public float walkSpeed = 1f;
	public bool snapToGround = false;
	public float explodeWhenLessThanZ = -100f;
	public LayerMask groundLayerMask;

	private float lifetimeAfterDeath = 30f;

	public Transform[] detachOnDeath;

	public bool addForceOnDeath = true;

	public bool playFootStep;
	private bool previousPlayFootStep;
	public GameObject[] footstepSounds;

	// Path
	public WaypointPath pathToFollow;
	public float pathT;
	public float pathDirection = 1f;
	private float pathLength;
	private float pathRelativeSpeed;
	private float timeUntilSync;
	public float syncFrequency = 0.2f;

	// Multiplayer siege
	private bool destroyAfterDeath;
	private bool side1;
	private byte pathIndex;

	// Sounds
	private GameObject rustleSound;
	private GameObject screamSound;

	// Cached
	[System.NonSerialized] public Transform thisTransform;
	private TNObject tnObject;

	// The dead state
	private bool dead;

	#region TNet functions
	void Awake(){
		thisTransform = transform;

		tnObject = GetComponent<TNObject>();
		ragdoll = GetComponent<Ragdoll>();

		if(MultiplayerSetup.CurrentMultiplayerSetup is MultiplayerSiegeSetup){
			// Cache the setup
			MultiplayerSiegeSetup setup = ((MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup);

			// Update path
			destroyAfterDeath = true;
			if(TNManager.isHosting){

				// Activate the warrior
				Run();

				// Move towards both
				if(setup.lastWarriorWasSide1){

					// Update path index
					pathIndex = (byte)setup.path1Index;
					pathToFollow = setup.side1Path[pathIndex];

					// Update path t
					pathT = 0f;
					pathDirection = 1f;

					side1 = true;

				}else{

					pathIndex = (byte)setup.path2Index;
					pathToFollow = setup.side2Path[pathIndex];

					// Update path t
					pathT = 1f;
					pathDirection = -1f;

					side1 = false;

				}

				// Notify the multiplayer setup that a warrior has been created
				setup.warriorCreated = true;

				DoSync();

			}
		}

		if(pathToFollow){
			pathLength = pathToFollow.Length;
			pathRelativeSpeed = speed / pathLength;
		}

		Transform rustleSoundTransform = transform.FindChild("Audio-Rustling");
		if(rustleSoundTransform){
			rustleSound = rustleSoundTransform.gameObject;
		}

		Transform screamSoundTransform = transform.FindChild("Audio-Scream");
		if(screamSoundTransform){
			screamSound  = screamSoundTransform.gameObject;
		}

	}

	void Start(){
		if(TNManager.isHosting && tnObject){
			tnObject.Send(TNetRFC_Sync, Target.OthersSaved, pathT, pathDirection, pathIndex);
			DoSync();
		}
	}

	public void DoSync(){
		if(TNManager.isHosting && tnObject){
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, false, true, false); // Run by default
		}
	}
	#endregion

	#region Local functions
	public void Sprint(){
		speed = sprintSpeed;
		if(pathToFollow){
			pathRelativeSpeed = speed / pathLength;
		}
		animation.Play(sprintAnimationName);

		if(TNManager.isHosting && tnObject){
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, true, false, false);
		}
	}

	public void Run(){
		speed = runSpeed;
		if(pathToFollow){
			pathRelativeSpeed = speed / pathLength;
		}
		animation.Play(runAnimationName);

		if(TNManager.isHosting && tnObject){
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, false, true, false);
		}
	}

	public void Walk(){
		speed = walkSpeed;
		if(pathToFollow){
			pathRelativeSpeed = speed / pathLength;
		}
		animation.Play(walkAnimationName);

		if(TNManager.isHosting && tnObject){
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, false, false, true);
		}
	}

	public void PlayFootstep(float value){
		Instantiate(footstepSounds[Random.Range(0, footstepSounds.Length)], transform.position, Quaternion.identity);
	}
	#endregion

	#region Update

	void Update () {

		if(SceneSetup.Paused){
			return;
		}

		// Follow path
		if(!pathToFollow){

			// Just go forward
			thisTransform.position += thisTransform.forward * speed * Time.deltaTime;

		}else{

			// Calculate path t
			pathT += Time.deltaTime * pathRelativeSpeed * pathDirection;
			pathT = Mathf.Clamp01(pathT);

			// Update position
			thisTransform.position = pathToFollow.GetPositionFast(pathT);
			
			// Calculate from and to vector for rotation
			Vector3 fromVector, toVector;
			if(pathDirection == 1){
				// From vector
				float nextT = pathT;
				float nextNextT = pathT + 0.02f;
				if(nextNextT >= 1f){
					// It is almost the end of the path
					nextNextT = pathT;
					nextT = pathT - 0.02f;
					// In this case, these 2 points are swapped
					fromVector = pathToFollow.GetPositionFast(nextT);
					toVector = thisTransform.position;
				}else{
					// It is definitely not the end of the path
					fromVector = thisTransform.position;
					toVector = pathToFollow.GetPositionFast(nextNextT);
				}
			}else{
				// From vector
				float previousT = pathT;
				float previousPreviousT = pathT - 0.02f;
				if(previousPreviousT <= 0f){
					// It is almost the end of the path
					previousPreviousT = pathT;
					previousT = pathT + 0.02f;
					// In this case, these 2 points are swapped
					fromVector = pathToFollow.GetPositionFast(previousT);
					toVector = thisTransform.position;
				}else{
					// It is definitely not the end of the path
					fromVector = thisTransform.position;
					toVector = pathToFollow.GetPositionFast(previousPreviousT);
				}
			}
			Vector3 vectorDelta = toVector - fromVector;
			if(toVector != fromVector){
				thisTransform.rotation = Quaternion.LookRotation(vectorDelta.normalized, Vector3.up);
			}

			// Check if the warirors has arrived
			if(pathDirection == 1f && pathT == 1f || pathDirection == -1f && pathT == 0f){

				if(TNManager.isHosting)
				{
					DeleteObject();
					MultiplayerSiegeSetup.DamageSide(side1);
				}
				
			}
			
		}

		// Snap to ground
		RaycastHit hitInfo;
		if(snapToGround && Physics.Raycast(thisTransform.position + Vector3.up * 10f, -Vector3.up, out hitInfo, 20f, groundLayerMask)){
			thisTransform.position = hitInfo.point;
		}

		// Conduct a position check so it would not fall every where
		if(thisTransform.position.z < explodeWhenLessThanZ){
			// Notify
			MessageManager.SendMessage("ChargingGuyExploded");

			// Explode
			ObjectManager.CreateExplosion(thisTransform.position, 0.5f);

			Die(Vector3.zero, Vector3.zero);
		}

		// Sync
		if(TNManager.isHosting){

			timeUntilSync -= Time.deltaTime;
			if(timeUntilSync <= 0f){

				timeUntilSync = timeUntilSync + syncFrequency;

				if(tnObject){
					tnObject.Send(TNetRFC_Sync, Target.OthersSaved, pathT, pathDirection, pathIndex);
				}

			}
		}

	}
	#endregion

	#region Bow hit functions
	void OnCollisionEnter(Collision collisionInfo){
		
		if(TNManager.isHosting){
			if(collisionInfo.gameObject.layer == LayerMask.NameToLayer ("Arrow")){

				// Only increment the stat if the archer is the local player
				Arrow hitArrow = collisionInfo.gameObject.GetComponent<Arrow>();
				if(hitArrow){
					if(!(hitArrow.shotFromBow)){
						return;
					}
					if(hitArrow.ParentArcher == GameManager.PlayerArcher){
						Stats.IncrementStat("GP_SP_Kills_AH",1);
					}
				}

				// Die
				Die (collisionInfo.gameObject.transform.position, collisionInfo.relativeVelocity);
				if(tnObject){
					tnObject.Send(TNetRFC_Die, Target.OthersSaved, collisionInfo.gameObject.transform.position, collisionInfo.relativeVelocity);
				}

			}else if(collisionInfo.gameObject.layer == LayerMask.NameToLayer ("KillZone")){

				TNManager.Destroy(this.gameObject);

			}
		}
	}

	[TNet.RFC(TNetRFC_Die)]
	public void Die(Vector3 position, Vector3 velocity){

		if(dead){
			return;
		}
		dead = true;

		if(TNManager.isHosting && destroyAfterDeath){
			// Destroy the object after this time
			DestroyAfterTime destroyAfterTime = gameObject.AddComponent<DestroyAfterTime>();
			destroyAfterTime.secondsUntilDestroy = lifetimeAfterDeath;
		}
		
		// Remove this parent, this children, and makeit a ragdoll
		for(int i = 0; i < detachOnDeath.Length; i++){
			
			FixedJoint jointOfSubChild = detachOnDeath[i].GetComponent<FixedJoint>();
			if(jointOfSubChild){
				Destroy(jointOfSubChild);
			}
			
			detachOnDeath[i].parent = null;
			
			if(detachOnDeath[i].rigidbody == null){
				detachOnDeath[i].gameObject.AddComponent<Rigidbody>().mass = 5f;
			}else{
				detachOnDeath[i].rigidbody.isKinematic = false;
				detachOnDeath[i].rigidbody.useGravity = true;
			}
		}

		// Remove sounds
		if(rustleSound){
			Destroy(rustleSound.gameObject);
		}
		if(screamSound){
			Destroy(screamSound.gameObject);
		}

		// Death sound
		MessageManager.SendMessage("ChargingGuyDied");
		
		// Ragdoll
		ragdoll.EnableRagdoll();
		
		// Stop move moving and animation
		this.enabled = false;
		animation.Stop();
		animation.enabled = false;
		
		// Positional force
		if(addForceOnDeath){
			rigidbody.AddForceAtPosition(velocity * 200f, position);
		}

		// Remove me.
		if(GameManager.PlayerArcher != null && Vector3.Distance(thisTransform.position, GameManager.PlayerArcher.thisTransform.position) > 30f){
			gameObject.AddComponent<DestroyAfterTime>().secondsUntilDestroy = 6f;
		}

	}

	void OnDetonatorForceHit(Vector3 explosionPosition){

		// Die
		if(TNManager.isHosting){

			// Die
			Die (Vector3.zero, Vector3.zero);
			if(tnObject){
				tnObject.Send(TNetRFC_Die, Target.OthersSaved, Vector3.zero, Vector3.zero);
			}

		}

	}

	#endregion

	#region RFC functions
	[TNet.RFC(TNetRFC_Sync)]
	private void Sync(float pathT, float direction, byte pathIndex){

		// Cache the setup
		MultiplayerSiegeSetup setup = ((MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup);
		
		// Update data
		this.pathDirection = direction;
		this.pathIndex = pathIndex;
		if(direction == 1f){
			// In this case player had arrived side1, it was heading towards side2
			pathToFollow = setup.side1Path[pathIndex];
		}else{
			pathToFollow = setup.side2Path[pathIndex];
		}
		// Update path variables
		pathLength = pathToFollow.Length;
		pathRelativeSpeed = speed / pathLength;

		// Update path T
		this.pathT = pathT + Time.deltaTime * pathRelativeSpeed * pathDirection;
	}

	[TNet.RFC(TNetRFC_SetSpeed)]
	private void SetSpeed(bool sprint, bool run, bool walk){
		if(sprint){
			Sprint();
		}else if(run){
			Run();
		}else{
			Walk();
		}
	}

	[TNet.RFC(TNetRFC_Destroy)]
	private void DeleteObject(){
		if(TNManager.isHosting){
			TNManager.Destroy(this.gameObject);
		}
	}
	#endregion

}
