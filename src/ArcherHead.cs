/*
 * Controls an archer's head model. For the player's own head it hides selected renderers while the
 * head camera is active. For other heads it limits how far the attachment turns from the parent's
 * facing. It also swaps between alive and dead presentation. Archer sets isPlayerHead in
 * CreateHead, calls Die from its own Die, and calls Recreate when resurrected.
 */
using UnityEngine;

public class ArcherHead : MonoBehaviour {
	public bool allowXRotation;
	public bool allowYRotation;
	public bool isPlayerHead;
	public Transform attachmentTransform;
	public Transform parentTransform;
	public Renderer[] livingRenderers;
	public Collider[] livingColliders;
	public GameObject deadHeadPrefab;
	private GameObject deadHeadInstance;
	public Transform eyesLocation;
	public GameObject[] aliveObjects;		// Define the GameObjects that will get activated and deactivated for life and death
	public GameObject[] deadObjects;
	public Renderer[] hideWhenSelf;			// Renderers that will get disabled in HeadCamera view
	public Collider[] colliders;
	public bool dead;						// Is the archer dead right now

	private Vector3 previousPosition;

	/// <summary>
	/// Camera-change messages toggle the renderers listed in hideWhenSelf; OnDisable removes the
	/// same two handlers.
	/// </summary>
	protected virtual void OnEnable()
	{
		MessageManager.RegisterReceiver( "ExternalCamera", new MessageManager.ReceiveMessage( ShowSelfHidden ) );
		MessageManager.RegisterReceiver( "HeadCamera", new MessageManager.ReceiveMessage( HideSelfHidden ) );
	}

	protected virtual void OnDisable()
	{
		MessageManager.UnregisterReceiver( "ExternalCamera", new MessageManager.ReceiveMessage( ShowSelfHidden ) );
		MessageManager.UnregisterReceiver( "HeadCamera", new MessageManager.ReceiveMessage( HideSelfHidden ) );
	}

	// Show internal meshes
	public virtual void ShowSelfHidden()
	{
		// Only the local player's own head hides or shows these renderers.
		if( !isPlayerHead )
			return;

		for( int i = 0; i < hideWhenSelf.Length; i++ )
			hideWhenSelf[ i ].enabled = true;
	}

	// Hide internal meshes
	public virtual void HideSelfHidden()
	{
		if( !isPlayerHead )
			return;

		for( int i = 0; i < hideWhenSelf.Length; i++ )
			hideWhenSelf[ i ].enabled = false;
	}
	
	/// <summary>
	/// The player's head keeps a zero local rotation each frame. For other heads, when forward
	/// turns more than 85 degrees from the parent's forward, a 20-degree test rotation about the
	/// cross product picks between a 90-degree turn up or down about the parent's right axis.
	/// </summary>
	void Update () {
		if (isPlayerHead)
		{
			transform.localRotation = Quaternion.identity;
			return;
		}

		if (!allowXRotation)
		{
			if (Vector3.Angle(transform.forward, parentTransform.forward) > 85)
			{
				Vector3 cross = Vector3.Cross(transform.forward, parentTransform.forward);
				if (Vector3.Angle(transform.forward, Quaternion.AngleAxis(20, cross) * parentTransform.forward) > 85)
				{
					//Up
					attachmentTransform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(-90, parentTransform.right) * parentTransform.forward, parentTransform.up);
				}
				else
				{
					//Down
					attachmentTransform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(90, parentTransform.right) * parentTransform.forward, parentTransform.up);;
				}
			}
			else
			{
				attachmentTransform.localRotation = Quaternion.LookRotation(parentTransform.forward);
			}
		}
		else
		{
			attachmentTransform.localRotation = Quaternion.LookRotation(parentTransform.forward);
		}

		if (!allowYRotation)
		{
			attachmentTransform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up) * attachmentTransform.localRotation;
		}
	}

	// Kill the head
	public virtual void Die() {
		for( int i = 0; i < aliveObjects.Length; i++ )
			aliveObjects[ i ].SetActive( false );

		for( int i = 0; i < deadObjects.Length; i++ )
			deadObjects[ i ].SetActive( true );

		for (int i = 0; i < livingRenderers.Length; i++)
		{
			livingRenderers[i].enabled = false;
		}

		for (int i = 0; i < livingColliders.Length; i++)
		{
			livingColliders[i].enabled = false;
		}

		if (deadHeadPrefab)
		{
			deadHeadInstance = Instantiate(deadHeadPrefab, transform.position, transform.rotation) as GameObject;
		}

		transform.localScale = Vector3.zero;
		dead = true;
	}

	// Head back to life
	public virtual void Recreate() {
		for( int i = 0; i < aliveObjects.Length; i++ )
			aliveObjects[ i ].SetActive( true );

		for( int i = 0; i < deadObjects.Length; i++ )
			deadObjects[ i ].SetActive( false );

		for (int i = 0; i < livingRenderers.Length; i++)
		{
			livingRenderers[i].enabled = true;
		}

		for (int i = 0; i < livingColliders.Length; i++)
		{
			livingColliders[i].enabled = true;
		}

		if (deadHeadInstance)
		{
			Destroy(deadHeadInstance);
		}
		
		transform.localScale = Vector3.one;
		dead = false;
	}
}
