// Stand-in for Unity's Application: levels built by the host's registered builders, Quit, OpenURL and screenshots logged.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataFolder;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string unityVersion { get { return "4.6.0f3"; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static string persistentDataPath
		{
			get { return dataFolder ??= Path.Combine(Path.GetTempPath(), "unity-stand-in-data"); }
			set { dataFolder = value; }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void LoadLevel(string name) { EngineLoop.QueueLevel(name, false); }
		public static void LoadLevel(int index) { LoadLevel(index.ToString()); }
		public static void LoadLevelAdditive(string name) { EngineLoop.QueueLevel(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.QueueLevel(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineLoop.QueueLevel(name, true); }
		public static void Quit() { EngineLoop.Quit(); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 0); }
		public static void CaptureScreenshot(string filename, int superSize) { Debug.Log("CaptureScreenshot: " + filename + " x" + Math.Max(1, superSize)); }

		internal static void ResetState() { loadedLevelName = ""; loadedLevel = 0; }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }
}
