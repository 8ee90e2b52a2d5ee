// Stand-in for Unity's Application (UnityEngine): quit flag for the loop, log event, data path
// (environment variable GAME_DATA_PATH, else a temp folder), kept settings.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		static string _dataPath;

		// The last URL given to OpenURL (nothing is opened).
		public static string openedURL { get; private set; }

		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static string persistentDataPath
		{
			get
			{
				if (_dataPath == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "game-data");
					Directory.CreateDirectory(p);
					_dataPath = p;
				}
				return _dataPath;
			}
		}

		public static void Quit() { UnityPlayer.quit = true; }

		public static void OpenURL(string url) { openedURL = url; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logMessageReceived;
			// only on the main thread, as in Unity (other threads' lines are printed only)
			if (cb == null || (UnityPlayer.mainThread != 0 && Environment.CurrentManagedThreadId != UnityPlayer.mainThread)) return;
			try { cb(condition, stackTrace, type); }
			catch (Exception e) { Console.Out.WriteLine("EXCEPTION in logMessageReceived: " + e.Message); }
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			_dataPath = null;
			openedURL = null;
		}
	}
}
