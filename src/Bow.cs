using UnityEngine;

public class Bow : Weapon {

	// Parameters
	public float minimumNockDistance = 0.3f; // The closest distance allowed between string and arrow, percentage
	public float minmumAllowableDrawDistance = 0.2f; // The minimum draw distance allowed, percentage of bow length
	public AnimationCurve powerCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f); // The power curve
	public float drawVolumeRiseSpeed = 100f; // The how fast the draw sound volume go up
	public float drawVolumeFallSpeed = 50f; // How fast the draw sound volume goes down

	public Transform stringCenter;	// The middle position of the bow string
	public Transform arrowGuide; // A object which guide direction of the arrow
	public Transform stringRopeAttachment; // The place where the draw string attach
	public Vector3 rightArmDefaultOffset = Vector3.zero; // Offset of the right arm default position from the string
	public CapsuleCollider stringNockTrigger; // The trigger to determine if the string should be nocked (drawn back)
	public Animator bowDrawAnimator; // The Animator that controls the skinned mesh of bow
	public string bowDrawAnimationName; // Name of the animation

	// Sounds
	public AudioSource drawSound;
	private float currentDrawVolume;
	public AudioSource shootSound;

	// Positions in local space
	private Vector3 arrowGuideSpaceStringCenterPosition;
	private Vector3 arrowGuideSpaceStringDirection;
	private Vector3 arrowGuideSpaceNockPosition;
	private Vector3 arrowGuideSpaceFullDrawPosition;

	private Vector3 rightArmDefaultPosition;
	private Vector3 localRightArmStartDrawPosition;
	private Vector3 localRightArmFullDrawPosition;


	// Cached
	[System.NonSerialized] public Transform thisTransform;

	// Vector from up to down
	private Vector3 localRightArmDrawVector;
	// Vector length
	private float localRightArmDrawVectorLength;
	// Normalized vector
	private Vector3 localRightArmDrawVectorNormalized;

	private float closestDrawDistance; // The closest draw distance of the bow, which will be used for calculating draw power

	private float angleDrawPower = 1f; // This variable is used to approximate the draw power while you are missing you aiming.

	#region PreventUnlikelyGC

	private Vector3 pp1 = new Vector3();
	private Vector3 pp2 = new Vector3();
	private Vector2 pp3 = new Vector2();
	private Vector2 pp4 = new Vector2();

	#endregion

	void OnEnable()
	{
		// Cache the transform
		thisTransform = transform;
	}
	
	public override void Setup(){
		// We do not need to setup the data for copyArcher.
		if(!parentArcher.copyArcher)
		{
			// Calculate arrow string related distances
			arrowGuideSpaceStringCenterPosition = arrowGuide.InverseTransformPoint(stringCenter.position);
			arrowGuideSpaceStringDirection = arrowGuide.InverseTransformDirection(stringCenter.up);
			
			// Right arm position, calculate right arm offset
			rightArmDefaultPosition = parentArcher.thisTransform.InverseTransformPoint(rightArm.position + parentArcher.thisTransform.TransformDirection(rightArmDefaultOffset));
			rightArm.position = parentArcher.thisTransform.TransformPoint(rightArmDefaultPosition);
			
			// Calculate the closest position (bow nocked)
			closestDrawDistance = Vector3.Distance(stringCenter.position, arrowGuide.position);
		}
		
		// Disable audio
		if(!playSound){
			drawSound.enabled = false;
		}

		if(!playSound){
			shootSound.enabled = false;
		}
	}

	void LateUpdate () {

		if(parentArcher && parentArcher.copyArcher){
			return;
		}

		if (nocked) {
			UpdatePositions();
		}


		// Deal with some audios
		if(Mathf.Abs(drawStrength - previousDrawStrength) > 0.01f){
			currentDrawVolume += drawVolumeRiseSpeed * Time.deltaTime;
			currentDrawVolume = Mathf.Clamp01(currentDrawVolume);
			drawSound.volume = currentDrawVolume;
		}else{
			currentDrawVolume -= drawVolumeFallSpeed * Time.deltaTime;
			currentDrawVolume = Mathf.Clamp01(currentDrawVolume);
			drawSound.volume = currentDrawVolume;
		}
		previousDrawStrength = drawStrength;

	}

	public override bool StartDraw () {

		if(parentArcher.copyArcher){
			return false;
		}

		// Calculate the hand position if the arrow is nocked
		Vector3 arrowWorldPosition = parentArcher.currentArrow.thisTransform.position;
		Vector3 arrowGuideSpaceArrowPosition = arrowGuide.InverseTransformPoint(arrowWorldPosition); // In arrow guide space

		// Project the vector to the string direction
		arrowGuideSpaceNockPosition = Vector3.Project(arrowGuideSpaceArrowPosition - arrowGuideSpaceStringCenterPosition, arrowGuideSpaceStringDirection) + arrowGuideSpaceStringCenterPosition;
		arrowGuideSpaceNockPosition.x = arrowGuideSpaceArrowPosition.x;

		// Calculate distance and compare with the distance
		float distance = Vector3.Distance(arrowGuideSpaceNockPosition, arrowGuideSpaceArrowPosition);
		if(distance > minimumNockDistance){
			return false;
		}

		// Calculate the full draw position for right arm using arrow length
		// We use a normalized vector to calculate arrow guide space full draw position along the same direction of string direction
		float nockLength = arrowGuideSpaceNockPosition.magnitude;
		arrowGuideSpaceFullDrawPosition = arrowGuideSpaceNockPosition / nockLength * (parentArcher.currentArrow.arrowLength - nockLength);

		// Check the distance between nock position and full draw position
		if(arrowGuideSpaceNockPosition.z - arrowGuideSpaceFullDrawPosition.z < minmumAllowableDrawDistance){
			// Do not allow drawing if the full draw is too close to nock
			return false;
		}

		localRightArmStartDrawPosition = thisTransform.InverseTransformPoint(rightArm.position) + (thisTransform.InverseTransformPoint(arrowGuide.TransformPoint(arrowGuideSpaceNockPosition)) - thisTransform.InverseTransformPoint(parentArcher.currentArrow.thisTransform.position));
		localRightArmFullDrawPosition = localRightArmStartDrawPosition + thisTransform.InverseTransformDirection(arrowGuide.TransformPoint(arrowGuideSpaceFullDrawPosition) - arrowGuide.TransformPoint(arrowGuideSpaceNockPosition));

		// Calculate vectors for drawing
		localRightArmDrawVector = arrowGuideSpaceFullDrawPosition - arrowGuideSpaceNockPosition;
		localRightArmDrawVectorLength = localRightArmDrawVector.magnitude;
		localRightArmDrawVectorNormalized = localRightArmDrawVector / localRightArmDrawVectorLength;

		parentArcher.currentArrow.thisTransform.LookAt(arrowGuide.position, arrowGuide.transform.up);

		// Calculate angle draw power for completing bow draw
		angleDrawPower = closestDrawDistance / nockLength;
		angleDrawPower = Mathf.Clamp01(angleDrawPower);

		// Set up string and arrow
		stringRopeAttachment.position = parentArcher.currentArrow.thisTransform.position;

		// Finish
		nocked = true;

		UpdatePositions();

		return true;

	}

	public override void ReleaseDraw () {

		// Copy archer does not need any operations
		if(parentArcher.copyArcher){
			return;
		}
		
		// Draw
		nocked = false;
		drawStrength = 0f;
		actualDrawStrength = 0f;

		if(!ControlManager.HardHydraMode || ControlManager.controlMode != ControlManager.ControlMode.Hydra){
			rightArm.position = parentArcher.thisTransform.TransformPoint(rightArmDefaultPosition);
		}

		// Fire
		parentArcher.currentArrow.thisTransform.localRotation = Quaternion.identity;
		stringRopeAttachment.position = stringCenter.position;

		// Set animations
		bowDrawAnimator.SetFloat(bowDrawAnimationName, 0f);


	}

	public override void SetDrawFromProjectedPoint (Vector3 point) {
		// Essentially the projection point is in the world space
		// We just to calculate the draw strength using the point's position relative to the string space

		// Convert thuis world space point to arrow guide space
		point = arrowGuide.InverseTransformPoint(point);
		pp1 = point;
		pp3.x = point.x;
		pp3.y = point.y;

		// Project onto current arrow vector(from up to down), so in this step the point in arrow guide space is reassigned
		point = Vector3.Project(point - arrowGuideSpaceNockPosition, localRightArmDrawVectorNormalized);
		pp2 = point;
		pp4.x = point.x;
		pp4.y = point.y;

		// The larger ccurrentNockToProjectedPointZ, the better the draw is
		float currentDistance = -point.z; // Multiply by -1 because we need a positive value
		
		currentDistance *= 1.5f; // Multiply by a constant so the draw speed is faster (less action needed by sharers)


		float currentDistanceFromPointToArrowAboveInArrowGuideSpace = Vector2.Distance(pp3, pp4);
		currentDistanceFromPointToArrowAboveInArrowGuideSpace *= 0.25f; // Arbitrary
		currentDistanceFromPointToArrowAboveInArrowGuideSpace -= 0.05f; // Also Arbitrary
		currentDistance -= Mathf.Max(0f, currentDistanceFromPointToArrowAboveInArrowGuideSpace);

		// Calculate distance
		currentDistance = Mathf.Clamp(currentDistance, 0f, localRightArmDrawVectorLength);

		// Finally calculates the percentage
		this.SetDraw (currentDistance / localRightArmDrawVectorLength);
	}

	public override void Fire () {

		if(parentArcher.copyArcher){

			// We don't need to play that loud
			if(!parentArcher.playSounds){
				return;
			}

			shootSound.volume = 0.75f;

		}else{

			shootSound.volume = actualDrawStrength * 0.5f;
		
		}
		if(playSound){
			shootSound.Play();
		}
	}

	public override bool ApplyDrawChange(float inputAmount){

		// Apply draw strength
		drawStrength += inputAmount * Time.deltaTime * drawSpeed;
		drawStrength = Mathf.Clamp01(drawStrength);

		// Apply actual draw strength
		actualDrawStrength = powerCurve.Evaluate(drawStrength * angleDrawPower);

		// Set animations
		bowDrawAnimator.SetFloat(bowDrawAnimationName, actualDrawStrength);

		if(drawStrength == 0f){
			return true;
		}else{
			return false;
		}

	}

	public override bool SetDraw (float drawAmount) {

		drawStrength = drawAmount;

		// Apply actual draw strength
		actualDrawStrength = powerCurve.Evaluate(drawStrength * angleDrawPower);

		bowDrawAnimator.SetFloat(bowDrawAnimationName, actualDrawStrength);
		
		if(drawStrength == 0f){
			return true;
		}else{
			return false;
		}

	}

	public override bool SetDraw (float drawAmount, float actualDrawAmount) {
		
		drawStrength = drawAmount;
		actualDrawStrength = actualDrawAmount;
		
		// Set animations
		bowDrawAnimator.SetFloat(bowDrawAnimationName, actualDrawStrength);
		
		if(drawStrength == 0f){
			return true;
		}else{
			return false;
		}
		
	}

	#region Local functions

	private void UpdatePositions(){
		if(!(ControlManager.controlMode == ControlManager.ControlMode.Hydra) || !ControlManager.HardHydraMode){
			CalculateArmPosition();
		}
		parentArcher.currentArrow.thisTransform.LookAt(arrowGuide.position, arrowGuide.transform.up);
		stringRopeAttachment.position = parentArcher.currentArrow.thisTransform.position;
	}

	private void CalculateArmPosition(){
		localRightArmStartDrawPosition = thisTransform.InverseTransformPoint(rightArm.position) + (thisTransform.InverseTransformPoint(arrowGuide.TransformPoint(arrowGuideSpaceNockPosition)) - thisTransform.InverseTransformPoint(parentArcher.currentArrow.thisTransform.position));
		localRightArmFullDrawPosition = localRightArmStartDrawPosition + thisTransform.InverseTransformDirection(arrowGuide.TransformPoint(arrowGuideSpaceFullDrawPosition) - arrowGuide.TransformPoint(arrowGuideSpaceNockPosition));

		rightArm.position = thisTransform.TransformPoint(Vector3.Lerp(localRightArmStartDrawPosition, localRightArmFullDrawPosition, drawStrength));

	}

	#endregion

	#region Debugging functions

	void OnDrawGizmos () {
	}
	
	
	#endregion


}
