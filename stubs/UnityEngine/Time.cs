// Stand-in for Unity's Time (UnityEngine): the clocks of UnityPlayer's fixed-step frame loop.
namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Here this is the frame's unscaledTime; Unity reads the real clock at each call.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			_timeScale = 1f;
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
		}
	}
}
