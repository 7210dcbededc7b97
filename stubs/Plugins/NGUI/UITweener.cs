// Stand-in for the NGUI plug-in's UITweener: steps its factor from 0 to 1 over its duration as frames pass, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float factor;

	protected abstract void OnUpdate(float factor);

	protected void Play(float duration)
	{
		this.duration = duration;
		factor = 0f;
		enabled = true;
		if (duration <= 0f) Update();
	}

	void Update()
	{
		factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
		OnUpdate(factor);
		if (factor >= 1f) enabled = false;
	}
}
