// Stand-in for the Unity engine: Debug, logging to standard output and to the callbacks registered on Application.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		[ThreadStatic] static bool t_inCallback;

		public static void Log(object message) { Write(LogType.Log, message, null); }
		/// <summary>
		/// The context argument is ignored here and in every overload that takes one, unlike Unity,
		/// which links the message to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception.ToString());
		}

		static void Write(LogType type, object message, string stackTrace, string shown = null)
		{
			string text = message == null ? "Null" : message.ToString();
			if (stackTrace == null)
				stackTrace = type == LogType.Error ? new System.Diagnostics.StackTrace(2, true).ToString() : "";
			Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + (shown ?? text));
			if (t_inCallback) return;
			t_inCallback = true;
			try { Application.CallLogCallbacks(text, stackTrace, type); }
			catch (Exception e) { Console.Out.WriteLine("Exception: in a log callback: " + e); }
			finally { t_inCallback = false; }
		}
	}
}
