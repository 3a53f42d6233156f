// Stand-in for Unity's engine (UnityEngine): Animator, AnimationClip, AnimationEvent and friends — plain: the
// Animator keeps its parameters and the last state played, and plays no clip, so no animation event is sent by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Animator parameters live in four tables keyed by the hash from StringToHash, so a string
	/// overload and an int overload reach the same entry when the int came from StringToHash of
	/// that name.
	/// </summary>
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		readonly HashSet<int> _triggers = new HashSet<int>();
		int _stateHash;
		string _stateName = "";

		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		public AnimatorCullingMode cullingMode;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
		public Avatar avatar;
		public int layerCount { get { return 1; } }
		public bool isInitialized { get { return true; } }
		/// <summary>The state last asked for with Play or CrossFade ("" when none).</summary>
		public string currentStateName { get { return _stateName; } }

		/// <summary>
		/// Gives different numbers from Unity's own hash, so hash constants copied from a Unity
		/// project will not match names hashed here.
		/// </summary>
		public static int StringToHash(string name)
		{
			// A stable 32-bit hash of the name (FNV-1a), so equal names give equal hashes.
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { _floats[id] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once, unlike Unity, which
		/// eases the parameter toward it over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { _ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int v; return _ints.TryGetValue(id, out v) ? v : 0; }
		public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { _bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }
		public void SetTrigger(string name) { _triggers.Add(StringToHash(name)); }
		public void SetTrigger(int id) { _triggers.Add(id); }
		public void ResetTrigger(string name) { _triggers.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { _triggers.Remove(id); }
		/// <summary>Whether the trigger is set and not yet reset (no state machine consumes it here).</summary>
		public bool IsTriggerSet(string name) { return _triggers.Contains(StringToHash(name)); }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		/// <summary>
		/// The state changes at once, while Unity applies Play on the next Animator update; layer
		/// and normalizedTime are ignored.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { _stateName = stateName ?? ""; _stateHash = StringToHash(_stateName); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { _stateName = ""; _stateHash = stateNameHash; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(_stateName, _stateHash); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo("", 0); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Rebind() { }
		public void Update(float deltaTime) { }
		public float GetLayerWeight(int layerIndex) { return 1f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
	}

	public struct AnimatorStateInfo
	{
		readonly string _name;
		readonly int _hash;

		internal AnimatorStateInfo(string name, int hash) { _name = name ?? ""; _hash = hash; }

		/// <summary>The hash of the full path of the state last played ("Layer.State"), as the game compares it.</summary>
		public int nameHash { get { return _hash; } }
		/// <summary>
		/// When Play got a bare name such as "Run", this is the hash of "Run" itself, unlike Unity,
		/// whose full path hash always includes the layer name.
		/// </summary>
		public int fullPathHash { get { return _hash; } }
		public int shortNameHash
		{
			get
			{
				if (_name.Length == 0) return _hash;
				int dot = _name.LastIndexOf('.');
				return Animator.StringToHash(dot >= 0 ? _name.Substring(dot + 1) : _name);
			}
		}
		/// <summary>
		/// Always 0, so checks such as normalizedTime &gt;= 1 for the end of a state never succeed,
		/// unlike Unity, where it grows as the state plays.
		/// </summary>
		public float normalizedTime { get { return 0f; } }
		public float length { get { return 0f; } }
		public float speed { get { return 1f; } }
		public bool loop { get { return false; } }
		public int tagHash { get { return 0; } }
		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == _hash || h == shortNameHash;
		}
		public bool IsTag(string tag) { return false; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get { return null; } }
		public float weight { get { return 0f; } }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();
		public AnimationClip this[string name]
		{
			get { AnimationClip c; return _overrides.TryGetValue(name, out c) ? c : null; }
			set { _overrides[name] = value; }
		}
	}

	public class Avatar : Object { }

	public class AnimationClip : Object
	{
		public AnimationEvent[] events = new AnimationEvent[0];
		public float length;
		public float frameRate = 30f;
		public WrapMode wrapMode;
		public bool legacy;
		public void AddEvent(AnimationEvent evt)
		{
			AnimationEvent[] list = new AnimationEvent[events.Length + 1];
			Array.Copy(events, list, events.Length);
			list[events.Length] = evt;
			events = list;
		}
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class AnimationEvent
	{
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public float time;
		public SendMessageOptions messageOptions;
		public AnimatorStateInfo animatorStateInfo;
		public AnimatorClipInfo animatorClipInfo;
	}

	public class AnimationState
	{
		public string name = "";
		public float time;
		public float normalizedTime;
		public float speed = 1f;
		public float length;
		public bool enabled;
		public float weight;
		public WrapMode wrapMode;
		public AnimationClip clip;
	}

	/// <summary>The legacy Animation component: records what it is asked to play, plays nothing.</summary>
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool isPlaying { get; private set; }
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!_states.TryGetValue(name, out s)) { s = new AnimationState { name = name }; _states[name] = s; }
				return s;
			}
		}
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string animation) { isPlaying = true; return true; }
		public bool Play(string animation, PlayMode mode) { isPlaying = true; return true; }
		public void CrossFade(string animation) { isPlaying = true; }
		public void CrossFade(string animation, float fadeLength) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(string name) { isPlaying = false; }
		public bool IsPlaying(string name) { return isPlaying; }
		public void Sample() { }
		public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
		public System.Collections.IEnumerator GetEnumerator() { return _states.Values.GetEnumerator(); }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	/// <summary>A curve of keys, evaluated by linear interpolation between keys (Unity uses Hermite tangents).</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode;
		public WrapMode postWrapMode;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() { keys = new Keyframe[0]; }

		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		/// <summary>
		/// A key at a time already present is inserted ahead of the existing key, unlike Unity,
		/// which adds nothing and returns -1.
		/// </summary>
		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(keys);
			int i = 0;
			while (i < list.Count && list[i].time < key.time) i++;
			list.Insert(i, key);
			keys = list.ToArray();
			return i;
		}
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
				}
			}
			return last.value;
		}
	}
}
