using UnityEngine;
using System;

public class Arrow : MonoBehaviour
{
	public GameObject rendererObject;
	public AudioSource flyAudio;
	public AudioSource impactAudio;
	public GameObject impactAudioObject;
	public Vector3 centerOfMass = Vector3.zero;				// We need custom center of mass value to stick our arrows correctly
	public float arrowLength = 0.6f;						// Arrow length is used when we stick the arrow
	public float minArrowPenetration = 0.05f;				// Arrow will penetrate at least that much
	public float maxArrowPenetration = 0.3f;				// Arrow can penetrate at most by that amount
	public bool explode;									// Exploding arrow?
	public bool heatseeker;									// Heatseeker arrow?
	public GameObject createOnFirstHit;						// On first hit to something this particles will be instantiated
	private Archer parentArcher;							// Owner of this arrow
	private bool fired;										// Did we fired this arrow?
	private bool hitSomething;								// Did this arrow ever hit anything? This is used to know when to instantiate createOnFirstHit particles
	[NonSerialized]
	public bool shotFromBow;								// Has this arrow been shot from the bow?
	private Vector3 previousVelocity;						// Cache this to get arrow orientation at the time of hit
	private Vector3 previousPosition;						// Cache this to get arrow orientation at the time of hit
	private Vector3 startFirePosition;						// This will be used to calculate arrow flight distance for stats
	private TrailRenderer trailRenderer;					// Trail renderer in this arrow
	private Rigidbody thisRigidbody;						// Rigidbody in this arrow
	private Collider thisCollider;							// Collider in this arrow
	private Material thisMaterial;							// Trail renderer material; On enable copy of the original material in trail renderer; This is done to modify its alpha
	[NonSerialized] public int multiplayerSide;				// Team side of the archer that fired this arrow
	[NonSerialized] public Transform thisTransform;			// Transform component assigned in OnEnable

	public Archer ParentArcher		// Get parent archer; No set accessor
	{
		get
		{
			return parentArcher;
		}
	}

	// Set rigidbody center of mass
	private void Awake()
	{
		thisRigidbody = rigidbody;
		thisRigidbody.isKinematic = true;
		thisRigidbody.centerOfMass = centerOfMass;
	}

	// Get trail renderer, copy its material, disable it; Get rigidbody and collider, activate trigger mode
	private void OnEnable()
	{
		thisTransform = transform;
		thisRigidbody = rigidbody;

		trailRenderer = GetComponentInChildren<TrailRenderer>();
		trailRenderer.enabled = false;
		thisMaterial = new Material( trailRenderer.sharedMaterial );
		trailRenderer.sharedMaterial = thisMaterial;

		thisCollider = GetComponentInChildren<Collider>();
		thisCollider.isTrigger = true;
	}

	// Destroy instances materials
	private void OnDestroy()
	{
		if( thisMaterial )
			DestroyImmediate( thisMaterial );
	}

	// When fired keep arrow facing the move direction
	private void Update()
	{
		if( fired && !hitSomething )
		{
			// Only rotate while there is forward velocity
			if( thisRigidbody.velocity.z != 0 )
				thisTransform.rotation = Quaternion.LookRotation( thisRigidbody.velocity.normalized );
		}
	}

	// Cache previous position and velocity
	private void LateUpdate()
	{
		if( thisRigidbody )
		{
			previousPosition = thisRigidbody.position;
			previousVelocity = thisRigidbody.velocity;
		}
	}

	// Attach arrow to the archer
	// attachPoint 		- Transform of archer in which to attach this arrow
	// parentArcher		- Archer script of archer that has this arrow
	public void AttachArrowToArcher( Transform attachPoint, Archer parentArcher )
	{
		// Set parent archer
		this.parentArcher = parentArcher;
		// Set arrow transform parent and reset its transform
		thisTransform.parent = attachPoint;
		thisTransform.localPosition = Vector3.zero;
		thisTransform.localRotation = Quaternion.identity;
		// Reset trailer renderer color by using the default arrow color
		SetTrailColour( ProbablyArcheryDefinitions.GetArrowColour( parentArcher.trailColour ), 0.25f );
		// Ignore collisions between the arrow and the archer that holds it
		if( thisCollider != null )
		{
			for( int i = 0; i < parentArcher.livingColliders.Length; i++ )
			{
				if( parentArcher.livingColliders[ i ] == null )
					continue;

				Physics.IgnoreCollision( thisCollider, parentArcher.livingColliders[ i ], true );
			}

			// Also ignore collisions between the arrow and the archer's head
			if( parentArcher.head )
			{
				for( int i = 0; i < parentArcher.head.colliders.Length; i++ )
				{
					if( parentArcher.head.colliders[ i ] == null )
						continue;

					Physics.IgnoreCollision( thisCollider, parentArcher.head.colliders[ i ], true );
				}
			}
		}
		// If owned render only in close camera
		if( parentArcher.owned )
			rendererObject.layer = LayerMask.NameToLayer( "CloseCamera" );
		else
			rendererObject.layer = LayerMask.NameToLayer( "Default" );
		// Disable audio if not playing sounds
		if( !parentArcher.playSounds )
			flyAudio.enabled = false;
	}

	// Set trail renderer color
	public void SetTrailColour( Color newColour, float alpha )
	{
		Color colour = new Color( newColour.r, newColour.g, newColour.b, alpha );
		thisMaterial.SetColor( "_TintColor", colour );
	}

	// Fire the arrow
	// position		- Arrow starting point
	// direction	- Direction of flight
	// power		- Power of the bow pull back; This is used to determine flight speed
	public void Fire( Vector3 position, Vector3 direction, float power )
	{
		fired = true;
		// Cache this for stats
		startFirePosition = position;
		// Collision detection
		thisCollider.isTrigger = false;
		// Parent transform
		thisTransform.parent = null;
		// Physical properties
		thisRigidbody.isKinematic = false;
		SetTrailColour( ProbablyArcheryDefinitions.GetArrowColour( parentArcher.trailColour ), 0.25f );
		// Activate trail renderer
		trailRenderer.enabled = true;
		// Set proper position and orientation
		thisTransform.position = position;
		thisTransform.LookAt( position + direction );
		// Refresh rigidbody transform holder so physics engine doesnt move the object to its previous position in Physics step
		thisRigidbody.position = position;
		thisRigidbody.rotation = thisTransform.rotation;
		// Push the arrow
		if( power < 0.1f )
			power += 0.1f;
		thisRigidbody.velocity = direction * power;
		// Start fly audio
		if( parentArcher.playSounds && GameManager.loadedLevelName != "Space" )
			flyAudio.Play();
		// Set arrow layer to all cameras after fire
		rendererObject.layer = LayerMask.NameToLayer( "Default" );
	}

	// Check for collision and decide what to do with the hit
	private void OnCollisionEnter( Collision collisionInfo )
	{
		Vector3 closestPointOnArrow = Vector3.zero;
		GameObject stickGameObject = null;										// We force arrow to stick to this
		float sqrClosestDistance = float.MaxValue;								// Closest sqrMagnitude distance between contact and previous arrow position
		if( collisionInfo.contacts.Length > 0 )
		{	// Sometimes with non-convex mesh collider we may have more than one contact
			// It was found that we need to find proper contact to get non-wavy sticking
			for( int i = 0; i < collisionInfo.contacts.Length; i++ )
			{	// Find contact that most matches the previous position
				Vector3 newPoint = collisionInfo.contacts[ i ].point;

				float distance = Vector3.SqrMagnitude( newPoint - (previousPosition - previousVelocity) );

				if( distance < sqrClosestDistance )
				{
					sqrClosestDistance = distance;
					stickGameObject = collisionInfo.contacts[ i ].otherCollider.gameObject;
					closestPointOnArrow = newPoint;
				}
			}
		}
		else 
		{	// No contact reported: stick at the arrow's tip into the object hit
			closestPointOnArrow = thisTransform.position + thisTransform.forward * arrowLength;
			stickGameObject = collisionInfo.gameObject;
		}

		DontStickArrow notStickObject = stickGameObject.GetComponent<DontStickArrow>();
		if( !notStickObject )
		{
			// Apply physical properties
			thisRigidbody.isKinematic = true;
			// No renderer so dont see shake 
			trailRenderer.enabled = false;
			// Disable collisions
			thisCollider.enabled = false;
			// Stop flight audio
			flyAudio.Stop();
		}

		// Cache velocity for further use; This is used to get general direction of hit
		Vector3 velocity = previousVelocity.normalized;
		// Find the contact point in local space of the hit object
		Vector3 localHitPoint;
		ArrowHitAdjuster arrowHitAdjuster = stickGameObject.GetComponent<ArrowHitAdjuster>();
		RoundTarget roundTarget = stickGameObject.GetComponent<RoundTarget>();
		AppleChildCollider appleChildCollider = stickGameObject.GetComponent<AppleChildCollider>();
		if( arrowHitAdjuster != null )
		{	// ArrowHitAdjuster is placed on objects that were animating when hit; Here we push the contact point back to where the object was when it was hit
			localHitPoint = arrowHitAdjuster.previousMatrix.MultiplyPoint3x4( closestPointOnArrow );
		}
		else
		{
			localHitPoint = stickGameObject.transform.InverseTransformPoint( closestPointOnArrow );
		}
		// RoundTarget needs to know the point of hit
		if( roundTarget )
			roundTarget.ArrowHit( parentArcher, localHitPoint );
		// If we hit the apple get rid of its joint
		if( stickGameObject.layer == LayerMask.NameToLayer( "AppleChunks" ) )
		{
			FixedJoint appleJoint = stickGameObject.GetComponent<FixedJoint>();
			if( appleJoint )
				Destroy( appleJoint );
		}
		if( stickGameObject.layer == LayerMask.NameToLayer( "Archer" ) )
		{
			FixedJoint arrowJoint = stickGameObject.GetComponent<FixedJoint>();
			if( arrowJoint )
				Destroy( arrowJoint );
		}
		// Position in world; We use this to stick the arrow in world space rather than local space
		Vector3 worldPosition = stickGameObject.transform.TransformPoint( localHitPoint );
		// Stats
		// We just want to measure player arrow distance here
		if( parentArcher == GameManager.PlayerArcher && GameManager.loadedLevelName != "Space" )
		{
			float distance = Vector3.Distance( startFirePosition, worldPosition );
			Stats.IncrementStat( "GP_Total_ArrowDistance", distance );
		}
		// If the hit object allows sticking, place the arrow in proper place
		if( !notStickObject )
		{
			thisTransform.position = worldPosition - velocity * (arrowLength - UnityEngine.Random.Range( minArrowPenetration, maxArrowPenetration ));
			// Rotate in the direction of real velocity; This produces sharp change in rotation but after we have original direction this just feels better
			if( velocity != Vector3.zero )
				thisTransform.rotation = Quaternion.LookRotation( velocity );
			// Attach to dynamic object only
			Rigidbody attachedRigidbody = stickGameObject.collider.attachedRigidbody;
			if( attachedRigidbody )
				thisTransform.parent = stickGameObject.transform;
		}
		// Explode if set
		if( explode && TNManager.isHosting )
			ObjectManager.CreateExplosion( worldPosition, 0.001f );
		// Drop the apple by removing attachment
		// Disable physical properties
		if( !notStickObject && appleChildCollider )
		{
			thisTransform.parent = null;
			thisRigidbody.isKinematic = false;
		}
		// Play impact audio
		if( impactAudioObject )
			Instantiate( impactAudioObject, worldPosition, Quaternion.identity );
		// Create on first hit object, like particle effect
		if( !notStickObject && !hitSomething )
		{
			if( createOnFirstHit )
				Instantiate( createOnFirstHit, worldPosition, Quaternion.identity );
			hitSomething = true;
		}
		// Destroy if hit Terrain
		if( collisionInfo.gameObject.name.StartsWith( "Terrain" ) )
			Destroy( gameObject );
	}

	// Gizmos!
	private void OnDrawGizmosSelected()
	{
		// Center of mass
		Gizmos.color = Color.red;
		Gizmos.DrawCube( transform.InverseTransformPoint( centerOfMass ), new Vector3( 0.05f, 0.05f, 0.05f ) );
		// Arrow length
		Gizmos.color = Color.blue;
		Gizmos.DrawCube( transform.InverseTransformPoint( Vector3.forward * arrowLength ), new Vector3( 0.05f, 0.05f, 0.05f ) );
	}
}
