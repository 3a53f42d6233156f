// Stand-in for Unity's engine (UnityEngine): EngineHost, the player loop that a host program drives.
// Not a Unity type. It keeps the scene's objects, sends the MonoBehaviour messages (found by method name, any
// access modifier, declared in the class or a base), runs coroutines and Invokes, destroys objects at the end of
// the frame and loads the scenes that the host registers.
//
// Application.LoadLevel takes effect at the start of the next Step, LoadLevelAsync on a later one.
// One frame (Step): advance Time; finish a pending scene load; finish the WWW requests made before this frame;
// Start for behaviours that have not started; Update; due Invokes; coroutines waiting on null, a number,
// WaitForSeconds, WWW, AsyncOperation or another coroutine; onFrame; LateUpdate; WaitForEndOfFrame coroutines;
// pending destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float DefaultFrameStep = 1f / 30f;

		/// <summary>Game time per frame (before Time.timeScale).</summary>
		public static float frameStep = DefaultFrameStep;

		/// <summary>Raised once a frame after Update and coroutines, before LateUpdate.</summary>
		public static event Action onFrame;

		/// <summary>Raised by Reset, so that static state elsewhere can clear itself.</summary>
		public static event Action onReset;

		/// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>When true, an exception in a message or coroutine is thrown out of Step instead.</summary>
		public static bool rethrowExceptions;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<WWW> pendingRequests = new List<WWW>();
		static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static List<GameObject> loadingRoots;
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;

		internal sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
			public int frame;
		}

		// --- The host's API ----------------------------------------------------------------------------------------

		/// <summary>A fresh "process": drops every object (no messages), scenes, Time, PlayerPrefs cache,
		/// WWW.apiHandler, registered scenes, pending Invokes and coroutines, then raises onReset.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) Drop(g);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			pendingRequests.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			sceneBuilders.Clear();
			loadingRoots = null;
			pendingScene = null;
			pendingAsync = null;
			exceptions.Clear();
			frameStep = DefaultFrameStep;
			Time.ResetClock();
			Application.ResetState();
			PlayerPrefs.ResetCache();
			Resources.ResetCache();
			Debug.history.Clear();
			WWW.apiHandler = null;
			if (onReset != null) onReset();
		}

		static void Drop(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g._transform.children) Drop(t.go);
		}

		/// <summary>Registers a scene: loading it makes one root GameObject per type, named after the type,
		/// carrying that component.</summary>
		public static void RegisterScene(string name, params Type[] rootComponents)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = rootComponents;
		}

		/// <summary>Registers what a scene file holds besides its roots: the builder runs while the scene loads, after
		/// the roots are made and before any of them wakes, and makes the scene's objects with SceneObject.</summary>
		public static void RegisterSceneBuilder(string name, Action build)
		{
			sceneBuilders[name] = build;
		}

		/// <summary>In a scene builder: the scene object at a path "Root/child/child" (found, or made; a root made here
		/// wakes with the scene's roots), given the components it lacks. Outside a builder, as GameObject.Find.</summary>
		public static GameObject SceneObject(string path, params Type[] components)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject root = null;
			if (loadingRoots != null)
				foreach (GameObject g in loadingRoots)
					if (root == null && g.name == parts[0]) root = g;
			if (root == null && loadingRoots != null)
			{
				root = new GameObject(parts[0], false, false);
				loadingRoots.Add(root);
			}
			if (root == null) root = GameObject.Find(parts[0]);
			GameObject target = parts.Length > 1 ? root._transform.Find(parts[1]).gameObject : root;
			foreach (Type t in components)
				if (target.GetComponentNoAdd(t) == null) target.AddComponent(t, true);
			return target;
		}

		internal static bool IsSceneRoot(string name)
		{
			foreach (Type[] roots in scenes.Values)
				foreach (Type t in roots)
					if (t.Name == name) return true;
			return false;
		}

		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
		internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
		internal static int SceneCount { get { return sceneOrder.Count; } }

		/// <summary>Runs frames for that much game time at timeScale 1: seconds / frameStep frames (at least one).</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / frameStep));
			for (int i = 0; i < frames; i++) Step();
		}

		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

		public static void SendApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

		public static void SendApplicationQuit() { Broadcast("OnApplicationQuit", null); }

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.IsLive) CallMethod(mb, message, arg, arg != null);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.Advance(frameStep);
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
			if (pendingAsync != null && pendingAsync.startFrame < Time.frameCount)
			{
				AsyncOperation op = pendingAsync;
				if (op.allowSceneActivation)
				{
					pendingAsync = null;
					LoadSceneNow(op.sceneName);
					op.Finish();
				}
				else op._progress = 0.9f;
			}
			foreach (WWW w in pendingRequests.ToArray())
				if (w.startFrame < Time.frameCount) w.Complete();

			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Running(mb)) Send(mb, Message.Update);
			RunInvokes();
			RunCoroutines(false);
			if (onFrame != null) Guard(onFrame);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Running(mb)) Send(mb, Message.LateUpdate);
			RunCoroutines(true);
			RunDestroys();
		}

		static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.IsLive; }

		static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || !Running(mb)) continue;
					mb.started = true;
					any = true;
					object r = Send(mb, Message.Start);
					if (r is IEnumerator && !mb.destroyed) StartCoroutine(mb, (IEnumerator)r, "Start");
				}
				if (!any) break;
			}
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptions.Add(e);
			Debug.LogException(e);
			if (rethrowExceptions) throw e;
		}

		// --- Messages ----------------------------------------------------------------------------------------------

		internal enum Message { Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, Count }

		static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		internal static object Send(MonoBehaviour mb, Message m)
		{
			MethodInfo[] table;
			Type t = mb.GetType();
			if (!messageCache.TryGetValue(t, out table))
			{
				table = new MethodInfo[(int)Message.Count];
				for (int i = 0; i < table.Length; i++) table[i] = FindMethod(t, ((Message)i).ToString(), 0);
				messageCache[t] = table;
			}
			MethodInfo mi = table[(int)m];
			if (mi == null) return null;
			try { return mi.Invoke(mb, null); }
			catch (Exception e) { Report(e); return null; }
		}

		// The most derived method of that name with that many parameters, any access, up to MonoBehaviour.
		static MethodInfo FindMethod(Type t, string name, int parameters)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.ContainsGenericParameters) return mi;
			}
			return null;
		}

		// Calls a method by name with no argument or one; returns its result (null when there is none).
		internal static object CallMethod(Component target, string name, object arg, bool hasArg)
		{
			bool found;
			return CallMethod(target, name, arg, hasArg, out found);
		}

		internal static object CallMethod(Component target, string name, object arg, bool hasArg, out bool found)
		{
			string key = target.GetType().FullName + "|" + name;
			MethodInfo[] pair;
			if (!methodCache.TryGetValue(key, out pair))
			{
				pair = new[] { FindMethod(target.GetType(), name, 1), FindMethod(target.GetType(), name, 0) };
				methodCache[key] = pair;
			}
			MethodInfo mi = null;
			object[] args = null;
			if (pair[0] != null && (hasArg || pair[1] == null))
			{
				mi = pair[0];
				Type pt = mi.GetParameters()[0].ParameterType;
				object v = arg;
				if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
				else if (v != null && !pt.IsInstanceOfType(v))
				{
					try { v = Convert.ChangeType(v, pt); } catch (Exception) { mi = null; }
				}
				args = new[] { v };
			}
			if (mi == null) { mi = pair[1]; args = null; }
			found = mi != null;
			if (mi == null) return null;
			try { return mi.Invoke(mi.IsStatic ? null : target, args); }
			catch (Exception e) { Report(e); return null; }
		}

		internal static bool SendMessageTo(GameObject g, string name, object arg)
		{
			bool any = false;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				bool found;
				CallMethod(mb, name, arg, arg != null, out found);
				any |= found;
			}
			return any;
		}

		// --- Lifecycle ---------------------------------------------------------------------------------------------

		internal static Component CreateComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Cloner.InitSerializedFields(c, 0);
			return c;
		}

		// A behaviour on a live object: Awake (once), then OnEnable when enabled.
		internal static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, Message.Awake);
			}
			if (!mb.destroyed && mb.enabled && !mb.enableSent && mb.go.IsLive)
			{
				mb.enableSent = true;
				Send(mb, Message.OnEnable);
			}
		}

		// The object has become active in the hierarchy.
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && g.IsLive) Awaken(mb);
			}
			foreach (Transform t in g._transform.children.ToArray())
				if (t.go.activeSelfFlag && t.go.IsLive) Activate(t.go);
		}

		// The object has become inactive in the hierarchy: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				StopCoroutines(mb, x => true);
				if (mb.enableSent)
				{
					mb.enableSent = false;
					Send(mb, Message.OnDisable);
				}
			}
			foreach (Transform t in g._transform.children.ToArray())
				if (t.go.activeSelfFlag) Deactivate(t.go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.go == null || !mb.go.IsLive) return;
			if (mb.enabled) Awaken(mb);
			else if (mb.enableSent)
			{
				mb.enableSent = false;
				Send(mb, Message.OnDisable);
			}
		}

		// --- Destruction -------------------------------------------------------------------------------------------

		internal static void QueueDestroy(Object obj, float t)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : float.NegativeInfinity));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in pendingDestroys.ToArray())
			{
				if (p.Value > Time.time) continue;
				pendingDestroys.Remove(p);
				DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject g = obj as GameObject;
			if (g != null) { DestroyGameObject(g); return; }
			Component c = obj as Component;
			if (c == null) { obj.destroyed = true; return; }
			if (c is Transform) { DestroyGameObject(c.go); return; }
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) EndBehaviour(mb, true);
			c.destroyed = true;
			if (c.go != null) c.go.components.Remove(c);
		}

		static void DestroyGameObject(GameObject g)
		{
			if (g.destroyed) return;
			if (g.IsLive) Deactivate(g);
			foreach (Transform t in g._transform.children.ToArray()) DestroyGameObject(t.go);
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) EndBehaviour(mb, false);
				c.destroyed = true;
			}
			Transform p = g._transform._parent;
			if (p != null) p.children.Remove(g._transform);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void EndBehaviour(MonoBehaviour mb, bool disable)
		{
			if (mb.destroyed) return;
			StopCoroutines(mb, x => true);
			invokes.RemoveAll(i => (object)i.owner == mb);
			if (disable && mb.enableSent)
			{
				mb.enableSent = false;
				Send(mb, Message.OnDisable);
			}
			if (mb.awoken) Send(mb, Message.OnDestroy);
			mb.destroyed = true;
			behaviours.Remove(mb);
		}

		// --- Finding -----------------------------------------------------------------------------------------------

		internal static IEnumerable<Object> FindObjects(Type type, bool first)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void Walk(GameObject g, List<GameObject> into)
		{
			into.Add(g);
			foreach (Transform t in g._transform.children) Walk(t.go, into);
		}

		// --- Coroutines --------------------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.destroyed || owner.go == null || !owner.go.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if ((object)c.owner != owner || !match(c)) continue;
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static void Resume(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Finish(c);
					Report(e);
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.wait = y;
				c.waitFrame = Time.frameCount;
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) c.waitUntil = Time.time + ws.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return c.waitFrame < Time.frameCount && Time.time >= c.waitUntil;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction)
			{
				try { return !((CustomYieldInstruction)w).keepWaiting; }
				catch (Exception e) { Report(e); return true; }
			}
			return c.waitFrame < Time.frameCount;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (Object.IsNull(c.owner) || !c.owner.go.IsLive) { Finish(c); continue; }
				bool ready = endOfFrame ? c.wait is WaitForEndOfFrame : Ready(c);
				if (ready) Resume(c);
			}
		}

		// --- Invoke ------------------------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + Math.Max(0f, time), rate = rate, frame = Time.frameCount });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.due > Time.time || i.frame >= Time.frameCount) continue;
				if (Object.IsNull(i.owner)) { invokes.Remove(i); continue; }
				if (i.rate > 0) { float r = Math.Max(i.rate, 1e-3f); while (i.due <= Time.time) i.due += r; }
				else invokes.Remove(i);
				bool found;
				CallMethod(i.owner, i.method, null, false, out found);
				if (!found) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// --- Scenes ------------------------------------------------------------------------------------------------

		internal static void RequestScene(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered (EngineHost.RegisterScene).");
				return;
			}
			pendingScene = name;   // as in Unity, the load happens on the next frame (at the start of the next Step)
		}

		internal static AsyncOperation RequestSceneAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { sceneName = name, startFrame = Time.frameCount };
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered (EngineHost.RegisterScene).");
				op.Finish();
				return op;
			}
			pendingAsync = op;
			return op;
		}

		static bool RequiresRectTransform(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 == typeof(RectTransform) || r.m_Type1 == typeof(RectTransform) || r.m_Type2 == typeof(RectTransform)) return true;
			return false;
		}

		// Destroys the scene's objects except those kept with DontDestroyOnLoad, then makes the new scene's roots:
		// all of them first (inactive), then activates them, so each root's Awake can find the others.
		static void LoadSceneNow(string name)
		{
			Type[] types;
			if (!scenes.TryGetValue(name, out types)) return;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g._transform._parent == null && !g.dontDestroyOnLoad) DestroyGameObject(g);
			pendingDestroys.RemoveAll(p => Object.IsNull(p.Key));
			Application.SetLoadedLevel(name);
			Time.LevelLoaded();
			List<GameObject> roots = new List<GameObject>();
			foreach (Type t in types)
			{
				GameObject g = new GameObject(t.Name, false, false);
				g.AddComponent(t);
				// A uGUI element (a component that requires a RectTransform) sits in a scene under its "Canvas".
				if (RequiresRectTransform(t)) g._transform.SetParent(GameObject.Find("Canvas").transform, false);
				roots.Add(g);
			}
			Action build;
			if (sceneBuilders.TryGetValue(name, out build))
			{
				loadingRoots = roots;
				try { build(); }
				catch (Exception e) { Report(e); }
				finally { loadingRoots = null; }
			}
			foreach (GameObject g in roots) g.SetActive(true);
		}
	}
}
