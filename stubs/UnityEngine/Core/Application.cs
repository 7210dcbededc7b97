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
		public static string persistentDataPath
		{
			get { return dataFolder ??= Path.Combine(Path.GetTempPath(), "unity-stand-in-data"); }
			set { dataFolder = value; }
		}

		public static void LoadLevel(string name) { EngineLoop.QueueLevel(name, false); }
		public static void LoadLevelAdditive(string name) { EngineLoop.QueueLevel(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.QueueLevel(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineLoop.QueueLevel(name, true); }
		public static void Quit() { EngineLoop.Quit(); }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Only logs; Unity saves a screenshot file.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize) { Debug.Log("CaptureScreenshot: " + filename + " x" + Math.Max(1, superSize)); }

		internal static void ResetState() { loadedLevelName = ""; loadedLevel = 0; }
	}
}
