using UnityEngine;

public class ArcherHead : MonoBehaviour
{
	public GameObject[] aliveObjects;		// Define the GameObjects that will get activated and deactivated for life and death
	public GameObject[] deadObjects;
	public Renderer[] hideWhenSelf;			// Renderers that will get disabled in HeadCamera view
	public Collider[] colliders;
	public bool isPlayerHead;				// Is this head belongs to player
	public bool dead;						// Is the archer dead right now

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

	// Head back to life
	public virtual void Recreate()
	{
		for( int i = 0; i < aliveObjects.Length; i++ )
			aliveObjects[ i ].SetActive( true );

		for( int i = 0; i < deadObjects.Length; i++ )
			deadObjects[ i ].SetActive( false );
	}

	// Kill the head
	public virtual void Die()
	{
		for( int i = 0; i < aliveObjects.Length; i++ )
			aliveObjects[ i ].SetActive( false );

		for( int i = 0; i < deadObjects.Length; i++ )
			deadObjects[ i ].SetActive( true );
	}
}
