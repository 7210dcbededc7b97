/*
 * Turns a held kick button into a kick on the ball and shows an aiming arrow and a charge slider
 * while the button is held. Update adds to kickTime while Space or joystick button 0 is held. It
 * kicks when kickTime reaches the cap, or when the button is released. LateUpdate runs after
 * Update and sets the unit direction to the ball, which tilts upward for chip shots, and positions
 * the arrow. Kick uses that direction and kickTime, then resets both the charge and the arrow
 * material.
 */
using UnityEngine;
using System.Collections;
public class BallHit : MonoBehaviour {
	
	
    public float range = 3.5f;
    public float powerMin = 400;
    public float powerMax = 1000;
    public float maxChipAngle = 55;
    /// <summary>
    /// Set from maxChipAngle in OnEnable, so the initial value is always overwritten before use.
    /// </summary>
    float maxChipAngleRads = 55;
    public float maxKickTime = 1.5f;
    public float maxPowerKickTime = 0.5f;
    public float chipKickFromTime = 0.5f;
    public float minTimeBetweenKicks = 0.2f;
	
    float lastKickTime;
    /// <summary>
    /// Seconds the button has been held, capped at maxKickTime and set back to 0 by every Kick.
    /// </summary>
    float kickTime;
	
    public Transform arrowTransform;
    public Renderer arrowRenderer;
    public Material normalMaterial;
    public Material maxPowerMaterial;
	
    Vector3 direction;
    float distanceToBall;
	
    public Rigidbody ballRigidbody;
    Transform ballTransform;
    Collider ballCollider;
    CharacterController characterController;
	
    public UISlider uiSlider;
	
    Transform thisTransform;
	
	void OnEnable () {
        thisTransform = transform;
        ballTransform = ballRigidbody.transform;
        ballCollider = ballRigidbody.collider;
        characterController = GetComponent<CharacterController>();
        arrowRenderer.sharedMaterial = normalMaterial;
        maxChipAngleRads = maxChipAngle * Mathf.Deg2Rad;
	}
	
    void Update () {
        if(Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Joystick1Button0)){
            kickTime += Time.deltaTime;
            // Holding until the cap kicks automatically at full charge and full chip tilt.
            if(kickTime >= maxKickTime) {
                kickTime = maxKickTime;
                Kick();
            }
		}
        // Releasing the button kicks only if more than minTimeBetweenKicks has passed since the
        // last Kick, so letting go right after an automatic kick does not kick again.
        if((Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Joystick1Button0))
            && Time.time - lastKickTime > minTimeBetweenKicks) {
            Kick();
        }
        uiSlider.value = kickTime / maxKickTime;
	}

    void LateUpdate () {
        // When the flag for the player's team is set, a player inside radius 11 around the origin
        // is pushed out to that radius, and its y is set to 0.
        if((ZoccerScene.GreenTeamCylinder && ZoccerScene.PlayerTeam == 0)
            || (ZoccerScene.RedTeamCylinder && ZoccerScene.PlayerTeam == 1)){
            Vector3 tmp = thisTransform.position;
            tmp.y = 0;
            if(tmp.magnitude <= 11f){
                thisTransform.position = tmp.normalized * 11f;
            }
        }
        direction = ballRigidbody.position - thisTransform.position;
        distanceToBall = direction.magnitude;
        direction /= distanceToBall;
		
        if(kickTime > maxPowerKickTime){
            arrowRenderer.sharedMaterial = maxPowerMaterial;
        }
		
        if(kickTime > chipKickFromTime){
            // With the defaults, kickTime 1.0 gives (1.0-0.5)/(1.5-0.5)=0.5, which tilts the
            // direction up by 27.5 degrees.
            direction = Vector3.RotateTowards(direction,Vector3.up,Mathf.Lerp(0,maxChipAngleRads, (kickTime - chipKickFromTime) / (maxKickTime-chipKickFromTime)),0);
        }
		
        if(distanceToBall < range){
            arrowRenderer.enabled = true;
            arrowTransform.position = ballTransform.position;
            arrowTransform.position += direction;
            arrowTransform.rotation = Quaternion.LookRotation(direction);
            
            for(int i = 0; i < ZoccerScene.Instance.helpLabelKick.Length; i++){
                ZoccerScene.Instance.helpLabelKick[i].alpha = 1f;
            }
            if(!ZoccerScene.Instance.helpLabelKick[0].gameObject.activeSelf){
                ZoccerScene.Instance.helpLabelKickLarge.SetActive(true);
            }
        }else{
            arrowRenderer.enabled = false;
            
            for(int i = 0; i < ZoccerScene.Instance.helpLabelKick.Length; i++){
                ZoccerScene.Instance.helpLabelKick[i].alpha = 0.2f;
            }
            ZoccerScene.Instance.helpLabelKickLarge.SetActive(false);
        }
        
    }           

    void Kick(){
		if(distanceToBall < range){
			// Stops the kicker's controller from blocking the ball it has just kicked, until the
			// coroutine restores the collision 0.2 s later.
			Physics.IgnoreCollision(ballCollider,characterController);
            // Adds a third of the player's velocity. Power reaches powerMax at maxPowerKickTime,
            // so with the defaults kickTime 0.25 gives Lerp(400,1000,0.5)=700.
            ZoccerScene.Instance.KickBall(characterController.velocity * 0.33f + direction * Mathf.Lerp(powerMin,powerMax,Mathf.Clamp01(kickTime / maxPowerKickTime)));
            StartCoroutine(ReEnableCollisionWithPlayer(0.2f));
        }
        // Runs even when the ball is out of range, so a kick that misses still uses up the charge.
        lastKickTime = Time.time;
        arrowRenderer.sharedMaterial = normalMaterial;
        kickTime = 0;
    }
	
    IEnumerator ReEnableCollisionWithPlayer(float time){
        yield return new WaitForSeconds(time);
        Physics.IgnoreCollision(ballCollider,characterController,false);
    }
}
