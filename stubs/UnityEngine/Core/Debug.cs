// Stand-in for Unity's Debug: each log is one line on the console; the lines are kept for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Every line logged since the last reset, for the host and tests.</summary>
		public static readonly List<string> Lines = new List<string>();

		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			Lines.Add(line);
			Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { EngineLoop.Report(exception); }
	}
}
