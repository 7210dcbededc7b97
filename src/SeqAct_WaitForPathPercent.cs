/*
 * Pathing node that waits until a PathFollower's path percent crosses a target value given as a
 * float argument, checking on each update whether the value moved past it since the last update in
 * the follower's current direction.
 */
using UnityEngine;

[System.Serializable]
public class SeqAct_WaitForPathPercent : SequenceAction
{
	private PathFollower pFollower;
	
	// Current waypoint path object that the path follower is following
	private WaypointPath waypointPath;
	
	// Waypoint path % to trigger on
	private float waypointT;
	private float previousT;
	
	// Set up action, called when first loaded
	public SeqAct_WaitForPathPercent()
	{
		classType = "SeqAct_WaitForPathPercent";
		type = "WaitForPathPercent";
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
	
		actionArgs[1].name = "Path Percent";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;
	}
	
	// Action has started
	public override void StartAction()
	{	
		base.StartAction();

		pFollower = actionArgs[0].ValueAsGameObject() != null ? actionArgs[0].ValueAsGameObject().GetComponent<PathFollower>() : null;
		// The target is read once at start; later changes to the input are not seen.
		waypointT = actionArgs[1].ValueAsFloat();

		if(pFollower == null)
		{
			Debug.LogError("Path Follower not set in SeqAct_WaitForPathPercent");
			actionComplete = true;
			return;
		}

		waypointPath = pFollower.path;
				
		if(waypointPath)
		{
			previousT = pFollower.PathPercent;
		}
	}

	// Update action
	public override void UpdateAction()
	{
		base.UpdateAction();

		if(!waypointPath)
		{
			waypointPath = pFollower.path;
			
			if(waypointPath)
			{
				previousT = pFollower.PathPercent;
			}
			
			return;
		}
		
		float pathPercent = pFollower.PathPercent;
		
		if(pFollower.movingForward)
		{
			if (previousT < waypointT && pathPercent >= waypointT)
			{
				actionComplete = true;
			}
		}	
		else
		{
			// A backward crossing mirrors the forward test; e.g. 0.6 then 0.5 with a target of
			// 0.55 completes.
			if (previousT > waypointT && pathPercent <= waypointT)
			{
				actionComplete = true;
			}
		}
		// Storing the current percent makes each test cover only the movement since the previous
		// update.
		previousT = pathPercent;
	}
}
