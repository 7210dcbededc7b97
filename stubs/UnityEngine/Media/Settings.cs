// Stand-in for Unity's quality and render settings: settings are kept.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		/// <summary>
		/// Starts at 5, the last of the six names, whereas Unity starts at the level chosen in the
		/// project's settings.
		/// </summary>
		static int level = levelNames.Length - 1;

		public static int vSyncCount = 1;
		public static float shadowDistance = 150f;
		public static int antiAliasing;
		public static int pixelLightCount = 4;
		public static int shadowCascades = 4;
		public static float lodBias = 2f;
		public static int maximumLODLevel;
		public static int masterTextureLimit;

		internal static void ResetState()
		{
			level = levelNames.Length - 1;
			vSyncCount = 1; shadowDistance = 150f; antiAliasing = 0; pixelLightCount = 4; shadowCascades = 4;
			lodBias = 2f; maximumLODLevel = 0; masterTextureLimit = 0;
		}
	}

	public enum FogMode { ExponentialSquared = 3 }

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
}
