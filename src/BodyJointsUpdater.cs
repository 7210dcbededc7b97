using UnityEngine;

public class BodyJointsUpdater : MonoBehaviour
{
	private BodyJoint[] childJoints;	// Body joints in arms

	// Find arm joints
	private void OnEnable()
	{
		childJoints = GetComponentsInChildren<BodyJoint>();
	}

	// Check for joints to update and update them all in proper order
	private void Update()
	{
		int currentIndex = 0;
		int unupdatedCount = childJoints.Length;

		while( unupdatedCount > 0 )
		{
			for( int i = 0; i < childJoints.Length; i++ )
			{
				if( childJoints[ i ].updateIndex == currentIndex )
				{
					childJoints[ i ].JointUpdate();
					unupdatedCount--;
				}
				if( unupdatedCount == 0 )
					break;
			}

			currentIndex++;
		}
	}
}
