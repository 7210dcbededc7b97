/*
 * Passes hits on a body part up the object hierarchy. Scaled damage and weapon-hit notices go
 * upward through SendMessageUpwards, and fast contact with an object named "Soccer Ball" becomes
 * damage plus a blood effect.
 */
using UnityEngine;
using TNet;

public class HitDamage : MonoBehaviour {
	public float damageMultiplier = 1f;
	public bool soccerBallDamage = true;
	
	void OnEnable()
	{
	}
	

	/// <summary>
	/// Scales the damage by damageMultiplier before sending it up. It then calls AppleHit on an
	/// AppleChildCollider on this same object, if there is one.
	/// </summary>
	void Damage( float damage)
	{
		SendMessageUpwards("HitDamage", damage * damageMultiplier);
		AppleChildCollider appleChildCollider = GetComponent<AppleChildCollider>();
		if (appleChildCollider)
		{
			appleChildCollider.AppleHit(null);
		}
	}
	

	void HitPosition( RaycastHit hit)
	{
		EffectManager.CreateEffect("BloodEffect", hit.point, Quaternion.Euler(-hit.normal));
	}
	

	void BatHit( int playerId)
	{
		SendMessageUpwards("ZBatHit", playerId, SendMessageOptions.DontRequireReceiver);
	}
	

	void GunHit( int playerId)
	{
		SendMessageUpwards("ZGunHit", playerId, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnCollisionEnter( Collision collisionInfo)
	{
		if (soccerBallDamage)
		{
			for (int i = 0; i < collisionInfo.contacts.Length; i++)
			{
				if (collisionInfo.contacts[i].otherCollider.name == "Soccer Ball")
				{
					float magnitude = collisionInfo.relativeVelocity.magnitude;
					// Only relative speed above 9 hurts, and only the excess counts: at 12 the
					// damage sent is 3 × damageMultiplier. Each contact point with the ball sends
					// its own message.
					if (magnitude > 9f)
					{
						SendMessageUpwards("HitDamage", (magnitude - 9f) * damageMultiplier);
						EffectManager.CreateEffect("BloodEffect", collisionInfo.contacts[i].point, Quaternion.Euler(-collisionInfo.contacts[i].normal));
					}
				}
			}
		}
	}
}
