using UnityEngine;
using TNet;

// A piece of a pumpkin enemy. Arrow hits are reported to the HordeEnemy above it; a shell piece
// hit by an arrow breaks off. The host decides, clients break pieces when the host tells them.
public class ChildColliderPumpkin : MonoBehaviour {

	public enum PieceType { Shell, Inside, Other }
	public PieceType pieceType = PieceType.Shell;
	public float lifetimeAfterBreak = 10;

	private bool broken = false;

	void OnCollisionEnter( Collision collisionInfo ) {
		if( broken || !TNManager.isHosting ) {
			return;
		}
		if( collisionInfo.gameObject.layer != LayerMask.NameToLayer( "Arrow" ) ) {
			return;
		}
		if( pieceType == PieceType.Shell ) {
			SendMessageUpwards( "PumpkinChildCollideShell", collisionInfo, SendMessageOptions.DontRequireReceiver );
			SendMessageUpwards( "PumpkinShellBreakOff", this, SendMessageOptions.DontRequireReceiver );
			BreakPieceOff();
		}
		else if( pieceType == PieceType.Inside ) {
			SendMessageUpwards( "PumpkinChildCollide", collisionInfo, SendMessageOptions.DontRequireReceiver );
		}
		else {
			SendMessageUpwards( "PumpkinChildCollideOther", collisionInfo, SendMessageOptions.DontRequireReceiver );
		}
	}

	public void BreakPieceOff() {
		if( broken ) {
			return;
		}
		broken = true;
		transform.parent = null;
		Rigidbody body = rigidbody;
		if( body == null ) {
			body = gameObject.AddComponent<Rigidbody>();
		}
		body.isKinematic = false;
		body.useGravity = true;
		Destroy( gameObject, lifetimeAfterBreak );
	}
}
