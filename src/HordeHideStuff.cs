using UnityEngine;

public class HordeHideStuff : MonoBehaviour {

	public Renderer[] renderers;
	public Collider[] colliders;

	/// Register our object as a message receiver when this component is enabled.
	void OnEnable() {
		MessageManager.RegisterReceiver( "LostLevel", HideStuff );
	}

	/// Unregister our object as a message receiver when this component is disabled.
	void OnDisable() {
		MessageManager.UnregisterReceiver( "LostLevel", HideStuff );
	}

	void HideStuff() {
		for( int i = 0; i < renderers.Length; i++ ) {
			renderers[i].enabled = false;
		}
		for( int i = 0; i < colliders.Length; i++ ) {
			colliders[i].enabled = false;
		}
	}
}
