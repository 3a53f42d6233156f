using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as player/ does (GameHost.Setup) on a fresh persistentDataPath and a fresh server stand-in,
/// and drives it with the player's commands.
/// </summary>
public static class Play
{
	public static void Start()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_SERVER_DATA_PATH", Path.Combine(dir, "Server"));
		StartOn(dir);
	}

	/// <summary>Another device on the same server: the game started again on a fresh persistentDataPath.</summary>
	public static void StartAnotherDevice()
	{
		StartOn(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
	}

	static void StartOn(string dir)
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		GameHost.Setup();
		EngineHost.Run(1f);
	}

	/// <summary>
	/// A device that already holds an account which has finished the tutorial (made on the server stand-in as an
	/// earlier session would have), then the title screen's tap logs it in. With anotherDevice, the device and its
	/// account are new on the same server.
	/// </summary>
	public static void ReturningPlayer(bool anotherDevice = false)
	{
		if (anotherDevice)
		{
			StartAnotherDevice();
		}
		else
		{
			Start();
		}
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_name", "Tester" }, { "emblem_id", "1" }, { "shirt_id", "1" }, { "shirt_color", "1" }, { "language", "English" } };
		JSONNode user = JSON.Parse(GameHost.server.Handle(Request.API_USER_CREATE, form))["data"]["user"];
		string pwd = user["pwd"];
		form = new Dictionary<string, string> { { "user_id", user["user_id"] }, { "token", Util.MD5("SALT_PREFIX" + pwd + "SALT_SUFFIX") }, { "select", "0" } };
		GameHost.server.Handle(Request.API_COMPLETE_TUTORIAL, form);
		PlayerPrefs.SetString("USER_ID_PREF", user["user_id"]);
		PlayerPrefs.SetString("USER_PW_PREF", pwd);
		PlayerPrefs.SetInt("TUTORIAL_STEP", -1);
		Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(3f);
	}

	/// <summary>The API calls the game sends from now on, in order: the path after "api/", and the form.</summary>
	public static List<KeyValuePair<string, Dictionary<string, string>>> RecordCalls()
	{
		List<KeyValuePair<string, Dictionary<string, string>>> calls = new List<KeyValuePair<string, Dictionary<string, string>>>();
		Func<string, Dictionary<string, string>, string> server = WWW.apiHandler;
		WWW.apiHandler = delegate(string url, Dictionary<string, string> form)
		{
			if (url.Contains("/api/"))
			{
				calls.Add(new KeyValuePair<string, Dictionary<string, string>>(url.Substring(url.IndexOf("/api/") + 5), form));
			}
			return server(url, form);
		};
		return calls;
	}

	/// <summary>The form of the last recorded call to that path, or null.</summary>
	public static Dictionary<string, string> Sent(List<KeyValuePair<string, Dictionary<string, string>>> calls, string path)
	{
		Dictionary<string, string> form = null;
		foreach (KeyValuePair<string, Dictionary<string, string>> call in calls)
		{
			if (call.Key == path)
			{
				form = call.Value;
			}
		}
		return form;
	}

	/// <summary>The path of an active object as the commands take it, "#n" where siblings share its name.</summary>
	public static string PathOf(Component c)
	{
		string path = null;
		for (Transform t = c.transform; t != null; t = t.parent)
		{
			string name = t.name;
			List<Transform> same = t.parent == null ? new List<Transform>() : t.parent.Cast<Transform>().Where(x => x.name == t.name && x.gameObject.activeSelf).ToList();
			if (same.Count > 1)
			{
				name += "#" + (same.IndexOf(t) + 1);
			}
			path = path == null ? name : name + "/" + path;
		}
		return path;
	}

	public static string Do(string command)
	{
		return GameHost.Execute(command);
	}

	public static string Scene
	{
		get { return Application.loadedLevelName; }
	}
}
