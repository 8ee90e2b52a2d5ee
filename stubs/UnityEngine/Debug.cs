// Stand-in for Unity's Debug and LogType (UnityEngine): log lines go to standard output and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }

		public static void LogFormat(string format, params object[] args)
		{
			Write(string.Format(format, args), LogType.Log);
		}

		public static void LogException(Exception e)
		{
			// A TargetInvocationException is logged as its inner exception in this stub, while
			// Unity logs the exception it is given.
			Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			Write(inner.GetType().Name + ": " + inner.Message, LogType.Exception, inner.StackTrace ?? "");
		}

		static void Write(object message, LogType type, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "WARNING: " : type == LogType.Exception ? "EXCEPTION: " : "ERROR: ";
			Console.Out.WriteLine(prefix + text);
			if (type == LogType.Exception && stackTrace.Length > 0) Console.Out.WriteLine(stackTrace);
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
