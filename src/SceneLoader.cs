/*
 * Loads the named scene once on start, either replacing or adding to the current one,
 * synchronously or asynchronously, then removes this component.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public bool additive;
	public bool async;
	public string sceneName = string.Empty;
	
	private void Start()
	{
		if (!additive)
		{
			if (async)
				Application.LoadLevelAsync (sceneName);
			else
				Application.LoadLevel (sceneName);
		}
		else
		{
			if (async)
				Application.LoadLevelAdditiveAsync (sceneName);
			else
				Application.LoadLevelAdditive (sceneName);
		}
		Destroy (this);
	}
}
