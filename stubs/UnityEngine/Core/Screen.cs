// Stand-in for Unity's Screen: a window size the game may set; nothing is shown.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen;
		public static bool lockCursor;
		public static bool showCursor = true;
		public static Resolution[] resolutions
		{
			get
			{
				// A fixed list of four sizes, not the display's supported modes that Unity
				// reports.
				return new[] { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1280, height = 800 }, new Resolution { width = 1920, height = 1080 } };
			}
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }

		internal static void ResetState() { width = 1280; height = 720; fullScreen = false; lockCursor = false; showCursor = true; }
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}
}
