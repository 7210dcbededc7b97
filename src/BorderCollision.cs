/*
 * When the ball hits this border, spawns an impact effect at the first contact point, facing along
 * the contact normal, and plays the impact sound there. Only the first contact is checked.
 */
using UnityEngine;

public class BorderCollision : MonoBehaviour {

    public GameObject impactPrefab;
    public Collider ballCollider;
    public AudioClip impactSound;
    float yMin = 4f;
	

    void OnCollisionEnter(Collision collisionInfo) {
        if(collisionInfo.contacts.Length > 0 && collisionInfo.contacts[0].otherCollider == ballCollider){
            Vector3 pos = collisionInfo.contacts[0].point;
            Instantiate(impactPrefab,pos,Quaternion.LookRotation(collisionInfo.contacts[0].normal));
            AudioSource.PlayClipAtPoint(impactSound,pos);
		}
	}
}
