/*
 * Sends a PathFollower on the same object down a random entry of paths, starting from its first
 * waypoint, whenever it is off a path.
 */
using UnityEngine;

public class BreakShitEgg : MonoBehaviour {

	private PathFollower pathFollower;
	public WaypointPath[] paths;

	void OnEnable(){
		pathFollower = this.GetComponent<PathFollower>();
	}

	void PickNewPath(){
		int randomIndex = Random.Range(0, paths.Length);
		WaypointPath newPath = paths[randomIndex];
		pathFollower.numberOfLoops = 0;
		// Integer Random.Range excludes 2, so this is a coin flip.
		pathFollower.movingForward = Random.Range(0, 2) == 0;
		pathFollower.FollowPath(newPath, newPath.FirstWaypoint, true);
	}

	void Update () {

		if(!pathFollower){
			Destroy(this);
			return;
		}

		// Move the egg
		if(!pathFollower.OnPath){
			PickNewPath();
		}
	}

}
