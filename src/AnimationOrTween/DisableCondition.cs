using UnityEngine;

namespace AnimationOrTween
{
	// Determines what will happen when the animation completes
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
