// Stand-in for the NGUI plug-in's TweenAlpha: fades the alpha of the widget or panel on its object from one value to another.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null) tween = go.AddComponent<TweenAlpha>();
		UIRect rect = go.GetComponent<UIRect>();
		tween.from = rect != null ? rect.alpha : alpha;
		tween.to = alpha;
		tween.Play(duration);
		return tween;
	}
}
