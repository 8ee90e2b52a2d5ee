// Stand-in for Unity's device and platform classes (UnityEngine): Screen, Resolution,
// SleepTimeout, SystemInfo, DeviceType, Network/NetworkPlayer, Profiler, Caching, Hash128 and
// AndroidJavaObject/AndroidJavaClass. They answer from this machine or from values a caller set;
// Android calls do nothing.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	// The screen of the device the game runs on: 1280 x 720 unless a caller sets another size.
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3,
	}

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string deviceModel { get; set; } = "PC";
		public static string deviceName { get; set; } = Environment.MachineName;
		public static DeviceType deviceType { get; set; } = DeviceType.Desktop;

		// Stable per machine: the setting GAME_DEVICE_ID, else a hash of the machine name.
		public static string deviceUniqueIdentifier { get; set; } = DefaultDeviceId();

		static string DefaultDeviceId()
		{
			string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
			if (!string.IsNullOrEmpty(id)) return id;
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get; set; }
		public int port { get; set; }
	}

	// The game is not connected as a Unity network peer: this machine, port 0.
	public static class Network
	{
		public static NetworkPlayer player
		{
			get { return new NetworkPlayer { ipAddress = "127.0.0.1", port = 0 }; }
		}

		public static void Disconnect(int timeout) { }
	}

	public static class Profiler
	{
		public static uint GetTotalAllocatedMemory()
		{
			return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
		}

		public static int GetRuntimeMemorySize(Object o) { return 0; }
	}

	// The version hash of an asset bundle.
	public struct Hash128 { }

	// The asset bundle cache: the stand-in keeps none, so nothing is ever cached.
	public static class Caching
	{
		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, Hash128 hash) { return false; }

		public static bool MarkAsUsed(string url, Hash128 hash) { return false; }
	}

	// A Java object on Android. There is no Java here: calls do nothing; a call that returns a Java
	// object gives a blank one, other calls give the type's default.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }

		public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }

		public void CallStatic(string methodName, params object[] args) { }

		public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }

		public T GetStatic<T>(string fieldName) { return Blank<T>(); }

		static T Blank<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
