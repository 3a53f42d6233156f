using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the part of Unity's player: plugs the game-server stand-in into WWW, registers the scene table (scene
/// name → the game's root components of that scene), loads the first scene and runs the commands that stand for
/// what a person does on the screen. Tests call Setup and Execute, the same as Program does.
/// </summary>
public static class GameHost
{
	public static GameServer.Server server;

	public static void Setup()
	{
		EngineHost.Reset();
		server = new GameServer.Server();
		WWW.apiHandler = server.Handle;
		EngineHost.RegisterScene("DownloadContentScene", typeof(DownloadContentScene));
		EngineHost.RegisterScene("LandingScene", typeof(LandingScene));
		EngineHost.RegisterScene("CreateAccountScene", typeof(CreateAccountPage));
		EngineHost.RegisterScene("TutorialSelectChar", typeof(TutorialSelectChar));
		EngineHost.RegisterScene("Main", typeof(MainScene));
		// The main menu's pages sit in a Canvas (drags make their ghost icon in it).
		EngineHost.RegisterSceneBuilder("Main", delegate { EngineHost.SceneObject("MainScene", typeof(Canvas)); });
		EngineHost.RegisterScene("PreMatchScene", typeof(PreMatchScene));
		// MatchInfo sets the teams up (Start) before MatchScene reads them.
		EngineHost.RegisterScene("MatchScene", typeof(MatchInfo), typeof(MatchScene));
		MatchScenes.Register();
		EngineHost.RegisterScene("PostMatchScene", typeof(PostMatchScene));
		EngineHost.RegisterScene("LuckyDrawScene", typeof(GachaScene));
		Application.LoadLevel("DownloadContentScene");
		EngineHost.Step();
	}

	/// <summary>Runs one command line and returns what it prints.</summary>
	public static string Execute(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "tap":
				Tap(Require(rest));
				EngineHost.Step();
				return "";
			case "call":
				return Call(rest);
			case "type":
				string[] pathText = rest.Split(new[] { ' ' }, 2);
				InputField field = Require(pathText[0]).GetComponent<InputField>();
				field.text = pathText.Length > 1 ? pathText[1] : "";
				field.onEndEdit.Invoke(field.text);
				EngineHost.Step();
				return "";
			case "wait":
				EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return "";
			case "show":
				return Show();
			case "":
				return "";
			default:
				return "unknown command: " + parts[0];
		}
	}

	/// <summary>
	/// A tap runs a Button's onClick listeners; on an object without a Button (an icon) it is the pointer's
	/// down, up and click, sent to the object's pointer handlers.
	/// </summary>
	static void Tap(GameObject go)
	{
		if (go.GetComponents<Button>().Length > 0)
		{
			go.GetComponents<Button>()[0].onClick.Invoke();
			return;
		}
		PointerEventData data = new PointerEventData(EventSystem.current);
		data.pointerPress = go;
		foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
		{
			h.OnPointerDown(data);
		}
		foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>())
		{
			h.OnPointerUp(data);
		}
		foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
		{
			h.OnPointerClick(data);
		}
	}

	static string Call(string rest)
	{
		string[] args = rest.Split(new[] { ' ' }, 3);
		GameObject go = Require(args[0]);
		int dot = args[1].LastIndexOf('.');
		string typeName = args[1].Substring(0, dot);
		string methodName = args[1].Substring(dot + 1);
		Component target = null;
		foreach (Component c in go.GetComponents<Component>())
		{
			for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
			{
				if (t.Name == typeName)
				{
					target = c;
				}
			}
		}
		if (target == null)
		{
			throw new ArgumentException("no " + typeName + " on " + args[0]);
		}
		string literal = args.Length > 2 ? args[2] : null;
		MethodInfo method = null;
		for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == methodName && m.GetParameters().Length == (literal == null ? 0 : 1))
				{
					method = m;
				}
			}
		}
		if (method == null)
		{
			throw new ArgumentException("no " + methodName + " on " + typeName);
		}
		object[] values = literal == null ? new object[0] : new[] { Convert(literal, method.GetParameters()[0].ParameterType) };
		method.Invoke(target, values);
		EngineHost.Step();
		return "";
	}

	static object Convert(string literal, Type type)
	{
		if (type == typeof(GameObject))
		{
			return Require(literal);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			return Require(literal).GetComponent(type);
		}
		if (type == typeof(AnimationEvent))
		{
			// An animation event hands its method an AnimationEvent carrying the event's string.
			AnimationEvent e = new AnimationEvent();
			e.stringParameter = literal;
			return e;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, literal);
		}
		return System.Convert.ChangeType(literal, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The active object at a path "Root/child/child" of the scene.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (Transform root in Roots())
		{
			Transform t = root.name == names[0] ? root : null;
			for (int i = 1; i < names.Length && t != null; i++)
			{
				Transform next = null;
				foreach (Transform child in t)
				{
					if (next == null && child.name == names[i] && child.gameObject.activeSelf)
					{
						next = child;
					}
				}
				t = next;
			}
			if (t != null)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// The object at a path whose root is in the scene. Scene and prefab contents are not written, so missing
	/// children are made on the spot, as the engine stand-in's Transform.Find makes them.
	/// </summary>
	static GameObject Require(string path)
	{
		GameObject go = Find(path);
		if (go != null)
		{
			return go;
		}
		string[] names = path.Split(new[] { '/' }, 2);
		GameObject root = Find(names[0]);
		if (root == null || names.Length < 2)
		{
			throw new ArgumentException("no active object at " + path);
		}
		return root.transform.Find(names[1]).gameObject;
	}

	static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null && t.gameObject.activeSelf)
			{
				roots.Add(t);
			}
		}
		return roots;
	}

	/// <summary>The active objects of the scene, one a line, with the Text they show.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform root in Roots())
		{
			Show(root, 0, sb);
		}
		return sb.ToString();
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.name);
		Text text = t.GetComponents<Text>().Length > 0 ? t.GetComponents<Text>()[0] : null;
		if (text != null && !string.IsNullOrEmpty(text.text))
		{
			sb.Append(": \"").Append(text.text.Replace("\n", "\\n")).Append('"');
		}
		sb.Append('\n');
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
			{
				Show(child, depth + 1, sb);
			}
		}
	}
}
