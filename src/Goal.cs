/*
 * On the host only, checks every physics step whether the ball is inside the box's bounds, and
 * reports goalSide for as long as it stays inside.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	
	public Transform soccerBall;
	public int goalSide;
    BoxCollider boxCollider;
	void OnEnable () {
        boxCollider = (BoxCollider)collider;
	}

    void FixedUpdate() {

			if(!TNManager.isHosting){
				return;
			}
        if(boxCollider.bounds.Contains(soccerBall.position)){
            ZoccerScene.Instance.GoalScored(goalSide);
        }
    }
}
