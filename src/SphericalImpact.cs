/*
 * Plays a one-shot impact. Over lifetime seconds it rescales the object and fades a shader
 * intensity along curve, then destroys itself; OnDisable destroys the per-object material copy
 * made in OnEnable.
 */
using UnityEngine;

public class SphericalImpact : MonoBehaviour {
	public AnimationCurve curve;
	public float lifetime = 1f;
	private float invLifetime;
	private float age;
	private float startScaleLarge = 10f;
	private float endScaleLarge = 1f;
	private float startScaleSmall = 50f;
	private float endScaleSmall = 5f;
	private float scaleMod = 1f;
	private float startOpacity = 2f;
	private float endOpacity;
	private Material thisMaterial;
	private string shaderPropertyScale = "_ImpactScale";
	private string shaderPropertyOpacity = "_ImpactIntensity";
	
	void OnEnable()
	{
		invLifetime = 1f / lifetime;
		thisMaterial = renderer.material;
	}
	

	void OnDisable()
	{
		Destroy(thisMaterial);
	}
	

	public void SetScale( float t)
	{
		scaleMod = t;
	}
	

	void Update()
	{
		age += Time.deltaTime;
		float lifeLeft = 1f - Mathf.Clamp01(age * invLifetime);
		// Lerp clamps the curve value to 0..1. scaleMod chooses the range, 50→5 at 0 or 10→1 at 1;
		// a curve value of 0 gives the first number of the pair and 1 gives the second.
		transform.localScale = Vector3.one * Mathf.Lerp(Mathf.Lerp(startScaleSmall, startScaleLarge, scaleMod), Mathf.Lerp(endScaleSmall, endScaleLarge, scaleMod), curve.Evaluate(lifeLeft));
		thisMaterial.SetFloat(shaderPropertyOpacity, Mathf.Lerp(startOpacity, endOpacity, curve.Evaluate(1f - lifeLeft)));
		// lifeLeft reaches 0 once age reaches lifetime; for example, with lifetime 1 and age 0.25,
		// lifeLeft is 0.75.
		if (lifeLeft <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
