using UnityEngine;

namespace AnimationOrTween
{
	// Determines what to do with the object before starting the animation
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1
	}
}
