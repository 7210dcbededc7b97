using UnityEngine;

/// <summary>
/// Starts a PathFollower following the provided WaypointPath from the 
/// provided Start waypoint and moving towards the provided end waypoint.
/// Completes when the PathFollower has reached the specified end waypoint.
/// </summary>
[System.Serializable]
public class SeqAct_FollowPath : SequenceAction 
{
	private PathFollower pFollower;
	private WaypointPath waypointPath;
	private Transform startWaypoint;
	private Transform endWaypoint;
	
	public SeqAct_FollowPath()
	{
		classType 			= "SeqAct_FollowPath";
		type 				= "FollowPath";
		category			= "Pathing";
	}
	
	public override void SetupNode()
	{
		numInputs 			= 1;
		numOutputs 			= 1;
		SetDefaultLinkColours();
		ResizeArgArray(7);
		
		boxHeight			= 220.0f;
		
		actionArgs[0].name		= "Path Follower";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction	= true;
		
		actionArgs[1].name		= "Path To Follow";
		actionArgs[1].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[1].takesInputAction	= true;
		
		actionArgs[2].name		= "Start Waypoint";
		actionArgs[2].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[2].takesInputAction	= true;
		
		actionArgs[3].name		= "End Waypoint";
		actionArgs[3].attributeType = ObjectAttribute.Type.TRANSFORM;
		actionArgs[3].takesInputAction	= true;
		
		actionArgs[4].name		= "Num Loops";
		actionArgs[4].attributeType = ObjectAttribute.Type.INT;
		actionArgs[4].takesInputAction	= true;
		actionArgs[4].value				= 0;
		
		actionArgs[5].name		= "Path Direction";
		actionArgs[5].attributeType = ObjectAttribute.Type.INT;
		actionArgs[5].takesInputAction	= false;
		actionArgs[5].value				= 0;
		
		actionArgs[6].name		= "Move in Reverse";
		actionArgs[6].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[6].takesInputAction	= false;
		actionArgs[6].value				= false;
	}
	
	public override void StartAction()
	{
		base.StartAction();
			
		//get the components on the passed game objects
		pFollower 		= actionArgs[0].ValueAsGameObject() != null ? 
		actionArgs[0].ValueAsGameObject().GetComponent<PathFollower>() : null;
		
		waypointPath 	= actionArgs[1] != null && actionArgs[1].ValueAsGameObject() != null ? 
		actionArgs[1].ValueAsGameObject().GetComponent<WaypointPath>() : null;

		//get the transforms
			
		startWaypoint 	= actionArgs[2] != null ? actionArgs[2].ValueAsTransform() : null;
		endWaypoint 	= actionArgs[3] != null ? actionArgs[3].ValueAsTransform() : null;
		
		if(pFollower == null)
		{
			Debug.LogError("Path Follower not set");
			actionComplete = true;
			return;
		}
		if(waypointPath == null)
		{
			Debug.LogError("Path not set");
			return;
		}
		
		//set whether loops and whether to path in reverse
		pFollower.numberOfLoops 	= actionArgs[4].ValueAsInt();
		pFollower.movingForward		= actionArgs[5].ValueAsInt() == 0 ? true : false;
		pFollower.reversing			= actionArgs[6].ValueAsBool();
		
		//start following the specified path
		pFollower.FollowPath(waypointPath, startWaypoint, endWaypoint);
		if(startWaypoint == null) startWaypoint = pFollower.startWP;
		if(endWaypoint == null) endWaypoint = pFollower.endWP;
	}
	
	public override void UpdateAction()
	{
		base.UpdateAction();
		
		//see if the follower is no longer on the path or has made it to the end of the path
		if( !pFollower.OnPath || pFollower.path != waypointPath || pFollower.startWP != startWaypoint ||
			 pFollower.endWP != endWaypoint)
		{
			actionComplete = true;	
		}
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
	}
}
