/*
 * Maps effect prefabs by object name into a static dictionary on enable. A later duplicate name
 * replaces an earlier one, and CreateEffect throws KeyNotFoundException for an unknown name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{
	private static Dictionary<string, GameObject> effectMap = new Dictionary<string, GameObject>(16);
	public GameObject[] effectObject;

	void OnEnable()
	{
		for(int i = 0;i < effectObject.Length; ++i)
			effectMap[effectObject[i].name] = effectObject[i];
	}

	public static void CreateEffect(string name, Vector3 position, Quaternion rotation)
	{
		Instantiate(effectMap[name], position, rotation);
	}
}
