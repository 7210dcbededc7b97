// Stand-in for Unity's quality and render settings and its Resources folder: settings are kept, no asset is found.
using System;

namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = levelNames.Length - 1;

		public static int vSyncCount = 1;
		public static float shadowDistance = 150f;
		public static int antiAliasing;
		public static int pixelLightCount = 4;
		public static int shadowCascades = 4;
		public static float lodBias = 2f;
		public static int maximumLODLevel;
		public static int masterTextureLimit;

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }
		public static void IncreaseLevel() { SetQualityLevel(level + 1); }
		public static void IncreaseLevel(bool applyExpensiveChanges) { IncreaseLevel(); }
		public static void DecreaseLevel() { SetQualityLevel(level - 1); }
		public static void DecreaseLevel(bool applyExpensiveChanges) { DecreaseLevel(); }

		internal static void ResetState()
		{
			level = levelNames.Length - 1;
			vSyncCount = 1; shadowDistance = 150f; antiAliasing = 0; pixelLightCount = 4; shadowCascades = 4;
			lodBias = 2f; maximumLODLevel = 0; masterTextureLimit = 0;
		}
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;

		internal static void ResetState()
		{
			fog = false; fogMode = FogMode.ExponentialSquared; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f;
			fogStartDistance = 0f; fogEndDistance = 300f; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null;
			haloStrength = 0.5f; flareStrength = 1f;
		}
	}

	/// <summary>No asset files exist here: every load finds nothing, as Unity does for a missing path.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return null; }
		public static Object Load(string path, Type systemTypeInstance) { return null; }
		public static T Load<T>(string path) where T : Object { return null; }
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return (Object[])Array.CreateInstance(systemTypeInstance, 0); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
