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
		// UNITY_RANDOM_SEED: the same draws on every start (a session replayed from a command file).
		int seed;
		if (int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out seed))
		{
			UnityEngine.Random.InitState(seed);
		}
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
		EffectClips.Register();
		MatchScenes.Register();
		EngineHost.RegisterScene("PostMatchScene", typeof(PostMatchScene));
		EngineHost.RegisterScene("LuckyDrawScene", typeof(GachaScene));
		LuckyDrawScenes.Register();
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
				GameObject tapped = Require(rest);
				string refused = Refused(tapped);
				if (refused != null)
				{
					return refused;
				}
				Tap(tapped);
				EngineHost.Step();
				return "";
			case "drag":
				Drag(rest);
				return "";
			case "press":
			case "release":
				Press(Require(rest), parts[0] == "press");
				EngineHost.Step();
				return "";
			case "call":
				return Call(rest);
			case "type":
				string[] pathText = rest.Split(new[] { ' ' }, 2);
				InputField field = Require(pathText[0]).GetComponent<InputField>();
				field.text = pathText.Length > 1 ? Text(pathText[1]) : "";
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
				return "unknown command: " + parts[0] + "\n";
		}
	}

	/// <summary>
	/// A tap runs a Button's onClick listeners; on an object without a Button (an icon) it is the pointer's
	/// down, up and click, sent to the object's pointer handlers.
	/// </summary>
	static void Tap(GameObject go)
	{
		if (ButtonOf(go) != null)
		{
			ButtonOf(go).onClick.Invoke();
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

	/// <summary>The object's Button (a lookup that makes none on the spot), or null.</summary>
	static Button ButtonOf(GameObject go)
	{
		Button[] buttons = go.GetComponents<Button>();
		return buttons.Length > 0 ? buttons[0] : null;
	}

	/// <summary>
	/// Unity's input sends nothing to a Button that is not active or not interactable: what a tap on it says, or
	/// null when it takes the tap.
	/// </summary>
	static string Refused(GameObject go)
	{
		Button button = ButtonOf(go);
		if (button == null || (button.IsActive() && button.IsInteractable()))
		{
			return null;
		}
		return (button.IsActive() ? "not interactable: " : "not active: ") + go.name + "\n";
	}

	/// <summary>
	/// A finger drag: onto another object ("drag &lt;path&gt; &lt;target path&gt;": pointer down, begin drag, a drag over
	/// the target as the raycast's result, pointer up, end drag), or by an offset in pixels and let go
	/// ("drag &lt;path&gt; &lt;dx&gt; &lt;dy&gt;": begin drag with the offset as its move, drag by it, end drag where it stops).
	/// </summary>
	static void Drag(string rest)
	{
		string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = Require(args[0]);
		PointerEventData e = new PointerEventData(EventSystem.current);
		e.pointerPress = go;
		float dx = 0f;
		bool byOffset = args.Length == 3 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx);
		// Onto a target: a move across, enough for a drag of any direction to begin.
		e.delta = byOffset ? new Vector2(dx, float.Parse(args[2], CultureInfo.InvariantCulture)) : new Vector2(10f, 0f);
		Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
		Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
		e.position += e.delta;
		if (!byOffset)
		{
			e.pointerCurrentRaycast = new RaycastResult { gameObject = Require(args[1]) };
		}
		Send<IDragHandler>(go, h => h.OnDrag(e));
		e.delta = Vector2.zero;
		Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
		Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
		EngineHost.Run(1f);
	}

	/// <summary>A finger put down on the object and held ("press &lt;path&gt;", pointer down), or let go ("release &lt;path&gt;", pointer up).</summary>
	static void Press(GameObject go, bool down)
	{
		PointerEventData e = new PointerEventData(EventSystem.current);
		e.pointerPress = go;
		if (down)
		{
			Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
		}
		else
		{
			Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
		}
	}

	static void Send<T>(GameObject go, Action<T> send)
	{
		foreach (T h in go.GetComponents<T>())
		{
			send(h);
		}
	}

	/// <summary>A typed text: `""` stands for an empty one.</summary>
	static string Text(string typed)
	{
		return typed == "\"\"" ? "" : typed;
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
		// A listener handed a Button runs only when the button takes the tap.
		Button pressed = values.Length == 1 ? values[0] as Button : null;
		string refused = pressed != null ? Refused(pressed.gameObject) : null;
		if (refused != null)
		{
			return refused;
		}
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
		if (type.IsEnum)
		{
			return Enum.Parse(type, literal);
		}
		return System.Convert.ChangeType(Text(literal), type, CultureInfo.InvariantCulture);
	}

	/// <summary>The active object at a path "Root/child/child" of the scene; a child's name may end in "#n".</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (Transform root in Roots())
		{
			Transform t = root.name == names[0] ? root : null;
			for (int i = 1; i < names.Length && t != null; i++)
			{
				// "name#n": the n-th active child of that name (list entries share their prefab's name).
				string[] nameNth = names[i].Split('#');
				int nth = nameNth.Length > 1 ? int.Parse(nameNth[1]) : 1;
				Transform next = null;
				foreach (Transform child in t)
				{
					if (next == null && child.name == nameNth[0] && child.gameObject.activeSelf && --nth == 0)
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
		// List entries ("name#n") are never made on the spot.
		if (root == null || names.Length < 2 || path.Contains("#"))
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
		Button button = ButtonOf(t.gameObject);
		if (button != null && !button.IsInteractable())
		{
			sb.Append(" (not interactable)");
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
