// Stand-in for Unity's engine (UnityEngine): Time. Each frame advances game time by EngineHost.frameStep times
// timeScale; the unscaled clocks (unscaledTime, realtimeSinceStartup) advance by frameStep whatever timeScale is.
// Nothing reads the wall clock, so runs are repeatable.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; }
		public static float fixedTime { get { return time; } }
		public static float maximumDeltaTime { get; set; }
		public static int captureFramerate { get; set; }
		static float levelLoadTime;

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(0f, value); }
		}

		static Time() { ResetClock(); }

		internal static void ResetClock()
		{
			_timeScale = 1f;
			time = unscaledTime = realtimeSinceStartup = levelLoadTime = 0f;
			deltaTime = unscaledDeltaTime = EngineHost.DefaultFrameStep;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * _timeScale;
			time += deltaTime;
			unscaledTime += step;
			realtimeSinceStartup += step;
		}

		internal static void LevelLoaded() { levelLoadTime = time; }
	}
}
