// Stand-in for Unity's engine (UnityEngine): Application (platform, paths, scene loading, URLs, quitting).
// A player build for Android. Scenes are the host's table (EngineHost.RegisterScene); HasProLicense answers false.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage { Chinese = 6, English = 10, Vietnamese = 39, Unknown = 42 }

	public static class Application
	{
		/// <summary>Every address given to OpenURL, oldest first (nothing is opened).</summary>
		public static readonly List<string> openedURLs = new List<string>();

		/// <summary>Set by Quit.</summary>
		public static bool quitRequested { get; private set; }

		static string _loadedLevelName = "";

		/// <summary>
		/// Fixed values here, whereas Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isLoadingLevel { get { return EngineHost.pendingScene != null || EngineHost.pendingAsync != null; } }
		public static string version { get { return "1.0"; } }
		public static string bundleIdentifier { get { return "com.standin.game"; } }
		public static string identifier { get { return bundleIdentifier; } }
		public static string productName { get { return "Game"; } }
		public static string companyName { get { return "Company"; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		/// <summary>
		/// Always English here, unlike Unity, which reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>
		/// Settable here, unlike Unity, where it is read-only and reflects the device's current
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		internal static void ResetState()
		{
			openedURLs.Clear();
			quitRequested = false;
			_loadedLevelName = "";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
			runInBackground = false;
		}

		static Application() { ResetState(); }

		/// <summary>UNITY_PERSISTENT_DATA_PATH, read at each access, else "PersistentData" beside the program;
		/// created when missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string temporaryCachePath
		{
			get { string p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; }
		}

		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static bool HasProLicense() { return false; }

		public static void OpenURL(string url) { openedURLs.Add(url); }

		/// <summary>
		/// Only raises the flag, whereas Unity closes the running application here.
		/// </summary>
		public static void Quit() { quitRequested = true; }

		/// <summary>
		/// Both overloads write no file, unlike Unity, which saves a PNG screenshot.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }

		// --- Scenes ------------------------------------------------------------------------------------------------

		public static string loadedLevelName { get { return _loadedLevelName; } }
		public static int loadedLevel { get { return EngineHost.SceneIndex(_loadedLevelName); } }
		public static int levelCount { get { return EngineHost.SceneCount; } }

		internal static void SetLoadedLevel(string name) { _loadedLevelName = name; }

		public static void LoadLevel(string name) { EngineHost.RequestScene(name); }
		public static void LoadLevel(int index) { EngineHost.RequestScene(EngineHost.SceneName(index) ?? ""); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestSceneAsync(levelName); }
		public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.RequestSceneAsync(EngineHost.SceneName(index) ?? ""); }
	}
}
