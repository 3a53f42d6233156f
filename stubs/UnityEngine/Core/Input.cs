// Stand-in for Unity's engine (UnityEngine): Screen, Input (nothing is ever pressed) and SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1280 by 720 at 320 dpi, and SetResolution does nothing, whereas
		/// Unity reports the real display and SetResolution changes it.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static bool fullScreen { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetButton(string name) { return false; }
		public static bool GetButtonDown(string name) { return false; }
		public static bool GetButtonUp(string name) { return false; }
		public static float GetAxis(string name) { return 0f; }
		public static float GetAxisRaw(string name) { return 0f; }
	}

	public static class SystemInfo
	{
		/// <summary>A stable id, kept in a file under Application.persistentDataPath.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				// The id is kept in a file, so deleting that file or changing persistentDataPath
				// gives a new id, whereas Unity derives it from the device.
				string file = Path.Combine(Application.persistentDataPath, "DeviceUniqueIdentifier.txt");
				if (File.Exists(file))
				{
					string id = File.ReadAllText(file).Trim();
					if (id.Length > 0) return id;
				}
				string fresh = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, fresh);
				return fresh;
			}
		}

		public static string deviceModel { get { return "StandIn Android Phone"; } }
		public static string deviceName { get { return "StandIn"; } }
		public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return 4; } }
		public static bool supportsVibration { get { return false; } }
	}
}
