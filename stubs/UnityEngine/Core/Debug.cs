// Stand-in for Unity's engine (UnityEngine): Debug. Log lines go to standard error only when the environment
// variable UNITY_LOG is set; the last lines are always kept in Debug.history for tests and the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public const int HistoryLength = 1000;

		/// <summary>The last log lines, oldest first, each prefixed with its kind ("Log: ", "Error: "...).</summary>
		public static readonly List<string> history = new List<string>();

		/// <summary>
		/// Always false in this stub, whereas Unity gives true in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible { get; set; }

		static void Write(string kind, object message)
		{
			string line = kind + ": " + (message == null ? "Null" : message.ToString());
			lock (history)
			{
				history.Add(line);
				if (history.Count > HistoryLength) history.RemoveRange(0, history.Count - HistoryLength);
			}
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_LOG"))) Console.Error.WriteLine(line);
		}

		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
		/// <summary>
		/// Only writes a log line here; in Unity it pauses the Editor.
		/// </summary>
		public static void Break() { Write("Break", "Debug.Break"); }
		public static void ClearDeveloperConsole() { }
		/// <summary>
		/// These draw nothing in this stub; Unity draws the lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
	}
}
