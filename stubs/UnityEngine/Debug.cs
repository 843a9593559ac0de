// Stand-in for the engine (UnityEngine): Debug, writing to standard output and the log callback.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		[ThreadStatic] static bool inCallback;

		public static void Log(object message) { Write(message, "", LogType.Log); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to point at that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(message, "", LogType.Log); }
		public static void LogWarning(object message) { Write(message, "", LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, "", LogType.Warning); }
		public static void LogError(object message) { Write(message, "", LogType.Error); }
		public static void LogException(Exception exception)
		{
			Exception inner = exception;
			while (inner.InnerException != null) inner = inner.InnerException;
			Write(inner.GetType().Name + ": " + inner.Message, inner.StackTrace ?? "", LogType.Exception);
		}

		// Draws into the editor's scene view only.
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }

		static void Write(object message, string stackTrace, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
			Application.LogCallback cb = Application.logCallback;
			if (cb == null || inCallback) return;
			inCallback = true;
			try { cb(text, stackTrace, type); } catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); } finally { inCallback = false; }
		}
	}
}
