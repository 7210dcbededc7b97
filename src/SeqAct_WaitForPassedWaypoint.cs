/*
 * Pathing node that waits until a PathFollower crosses a given waypoint. At start it finds the
 * follower on a GameObject and the waypoint's position along the path as a fraction. Each update
 * compares the follower's previous and current path percent against that fraction, taking
 * direction into account, and completes on the frame the value crosses it.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForPassedWaypoint : SequenceAction
{
	private PathFollower pFollower;
	
	// Current waypoint path object that the path follower is following
	private WaypointPath waypointPath;
	private WaypointPath prevWaypointPath;
	
	// Target transform waypoint we're waiting on
	private Transform waypoint;
	
	// Waypoint path % to trigger on
	private float waypointT;
	private float previousT;
	
	// Set up action, called when first loaded
	public SeqAct_WaitForPassedWaypoint()
	{
		classType = "SeqAct_WaitForPassedWaypoint";
		type = "WaitForPassedWaypoint";
		category = "Pathing";
	}

	public override void SetupNode()
	{
		numInputs = 1;
		numOutputs = 1;

		SetDefaultLinkColours();

		ResizeArgArray(2);

		actionArgs[0].name = "Path Follower";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;
	
		actionArgs[1].name = "Waypoint to Pass";
		actionArgs[1].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[1].takesInputAction = true;
	}
	
	// Action has started
	public override void StartAction()
	{	
		base.StartAction();

		pFollower = actionArgs[0].ValueAsGameObject() != null ? actionArgs[0].ValueAsGameObject().GetComponent<PathFollower>() : null;
		waypoint = actionArgs[1].ValueAsTransform();

		if(pFollower == null)
		{
			Debug.LogError("Path Follower not set in SeqAct_WaitForPassedWaypoint");
			actionComplete = true;
			return;
		}
		
		if(waypoint == null)
		{
			Debug.LogError("No Waypoint Transform set in SeqAct_WaitForPassedWaypoint");
			actionComplete = true;
			return;
		}

		waypointPath = pFollower.path;
				
		// If the follower has no path yet, the target fraction is worked out on a later update
		// instead.
		if(waypointPath)
		{
			previousT = pFollower.PathPercent;
			waypointT = waypointPath.GetWaypointTimePosition(waypointPath.GetWaypointIndex(waypoint));
		}
	}

	// Update action
	public override void UpdateAction()
	{
		base.UpdateAction();

		// While waiting for a path, an update only records the starting percent, so no crossing is
		// reported in the frame the path appears.
		if(!waypointPath)
		{
			waypointPath = pFollower.path;
				
			if(waypointPath)
			{
				previousT = pFollower.PathPercent;
				waypointT = waypointPath.GetWaypointTimePosition(waypointPath.GetWaypointIndex(waypoint));
			}
			
			return;
		}
		
		prevWaypointPath = waypointPath;

		float pathPercent = pFollower.PathPercent;
		
		if(pFollower.movingForward)
		{
			// A forward crossing means the last value was below the target and the current one is
			// at or above it; e.g. 0.38 then 0.42 with a target of 0.4 completes, while 0.42 then
			// 0.45 does not.
			if (previousT < waypointT && pathPercent >= waypointT)
			{
				actionComplete = true;
			}
		}	
		else
		{
			if (previousT > waypointT && pathPercent <= waypointT)
			{
				actionComplete = true;
			}
		}
		previousT = pathPercent;
	}
}
