using UnityEngine;

namespace AnimationOrTween
{
	// Direction used to play the animation
	public enum Direction
	{
		Reverse = -1,
		Toggle  = 0,
		Forward = 1
	}
}
