// Stands in for the Unity engine's Debug: every line goes to standard output and to the log callback that
// Application.RegisterLogCallback registered.
using System;

namespace UnityEngine {
	/// <summary>
	/// Context is ignored and DrawLine draws nothing, unlike Unity, which links entries to the
	/// context and shows lines in the Scene view.
	/// </summary>
	public static class Debug {
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }

		public static void LogException(Exception exception) {
			Console.WriteLine("Exception: " + exception);
			Application.CallLogCallback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(object message, LogType type) {
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "";
			Console.WriteLine(prefix + text);
			Application.CallLogCallback(text, "", type);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
