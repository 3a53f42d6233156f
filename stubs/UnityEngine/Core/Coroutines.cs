// Stand-in for Unity's engine (UnityEngine): coroutine handles and the things a coroutine can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;          // the enumerator given to StartCoroutine
		internal string methodName;            // when started by name
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;                  // what the top enumerator yielded
		internal int waitFrame;                // Time.frameCount when it yielded
		internal float waitUntil;              // WaitForSeconds: the game time to resume at
		internal bool done;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	// A background operation. Scene loads finish on a later frame (EngineHost); resource and asset-bundle
	// requests are done at once.
	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;
		internal float _progress;
		internal string sceneName;
		internal int startFrame;
		public int priority;
		public bool allowSceneActivation = true;

		public bool isDone { get { return _isDone; } }
		public float progress { get { return _progress; } }

		public event Action<AsyncOperation> completed;

		internal void Finish()
		{
			_isDone = true;
			_progress = 1f;
			if (completed != null) completed(this);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset { get { return _asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset { get { return _asset; } }
		public Object[] allAssets { get { return _asset == null ? new Object[0] : new[] { _asset }; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle _bundle;
		public AssetBundle assetBundle { get { return _bundle; } }
	}
}
