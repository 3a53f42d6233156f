// Stand-in for the DOTween animation library (DG.Tweening): tweens that really run on the player's frames.
//
// Every live tween is ticked once a frame from UnityEngine.EngineHost.onFrame with Time.deltaTime (or
// Time.unscaledDeltaTime after SetUpdate(true)); EngineHost.onReset drops them all. A tween is first ticked on the
// frame after the one it was made in (Time.frameCount); it waits out its delay, then starts (reading its start value then, as DOTween
// does), eases from start to end (default ease OutQuad for a tweener, Linear for a sequence), loops (-1 = forever;
// Restart, Yoyo or Incremental), calls OnComplete when it ends and is then killed (auto-kill). From() sends the
// target to the given value at once and tweens back to where it was. A tween whose target object was destroyed
// stops quietly. An exception thrown by a callback is recorded like one from a game message (EngineHost.exceptions,
// Debug.LogException) and the tweens go on; one thrown by the target's getter or setter is recorded the same way
// and stops that tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360,
		WorldAxisAdd,
		LocalAxisAdd
	}

	/// <summary>Any tween or sequence.</summary>
	public abstract class Tween
	{
		internal object target;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease easeType = Ease.Unset;
		internal bool isIndependentUpdate;
		internal bool autoKill = true;
		internal TweenCallback onComplete;
		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onKill;

		internal bool active = true;
		internal bool playing = true;
		internal bool started;
		internal bool completed;
		internal bool nested;
		internal float delayElapsed;
		internal double elapsed;

		/// <summary>Time.frameCount when the tween was made: it is first ticked on a later frame.</summary>
		internal int bornFrame = Time.frameCount;

		/// <summary>Length of one loop, without the delay.</summary>
		internal abstract float LoopDuration { get; }

		/// <summary>Reads start values (first time the tween really begins).</summary>
		internal abstract void Startup();

		/// <summary>Shows the state at <paramref name="loopTime"/> of loop number <paramref name="loopIndex"/>.</summary>
		internal abstract void RenderLoop(int loopIndex, float loopTime);

		/// <summary>Sends the target back to the start of the first loop (only when started).</summary>
		internal abstract void Rewind();

		internal virtual Ease DefaultEase
		{
			get { return Ease.OutQuad; }
		}

		internal Ease EffectiveEase
		{
			get { return easeType == Ease.Unset ? DefaultEase : easeType; }
		}

		/// <summary>Whole length, delay excluded; infinite loops count as one when nested.</summary>
		internal float FullDuration
		{
			get
			{
				int n = loops < 0 ? 1 : Math.Max(1, loops);
				return LoopDuration * n;
			}
		}

		internal bool TargetGone()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			if (!ReferenceEquals(o, null) && o == null)
				return true;
			return false;
		}

		internal static void Call(TweenCallback cb)
		{
			if (cb == null)
				return;
			try
			{
				cb();
			}
			catch (Exception e)
			{
				TweenManager.Report(e);
			}
		}

		internal void DoStart()
		{
			if (started)
				return;
			started = true;
			Startup();
			Call(onStart);
		}

		/// <summary>Advances a top-level tween by one frame.</summary>
		internal void Tick(float dt)
		{
			if (!active || !playing || completed)
				return;
			if (TargetGone())
			{
				DoKill(false);
				return;
			}
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay)
					return;
				dt = delayElapsed - delay;
				delayElapsed = delay;
			}
			if (!started)
			{
				DoStart();
				if (!active)
					return;
			}
			elapsed += dt;
			Goto(elapsed);
		}

		/// <summary>
		/// Shows the state at <paramref name="time"/> seconds after the start (delay excluded, all loops). Fires
		/// OnUpdate, and OnComplete when the end is reached (once). Returns true when the end was reached.
		/// </summary>
		internal bool Goto(double time)
		{
			if (!active)
				return false;
			float d = LoopDuration;
			bool infinite = loops < 0;
			int n = infinite ? int.MaxValue : Math.Max(1, loops);
			bool reachedEnd = false;
			if (d <= 0f)
			{
				RenderLoop(infinite ? 0 : n - 1, 0f);
				reachedEnd = !infinite;
			}
			else if (!infinite && time >= (double)d * n)
			{
				RenderLoop(n - 1, d);
				reachedEnd = true;
			}
			else
			{
				if (time < 0.0)
					time = 0.0;
				double li = Math.Floor(time / d);
				if (li > int.MaxValue - 1)
					li = int.MaxValue - 1;
				int loopIndex = (int)li;
				float t = (float)(time - li * d);
				RenderLoop(loopIndex, t);
			}
			if (!active)
				return reachedEnd;
			Call(onUpdate);
			if (reachedEnd && !completed)
			{
				completed = true;
				Call(onComplete);
				if (autoKill && !nested && active)
					DoKill(false);
			}
			return reachedEnd;
		}

		/// <summary>Jumps to the end (of the current loop when the loops are infinite).</summary>
		internal void GotoEnd()
		{
			if (!active || completed)
				return;
			delayElapsed = delay;
			DoStart();
			if (!active)
				return;
			float d = LoopDuration;
			if (loops < 0)
			{
				int loopIndex = d > 0f ? (int)Math.Floor(elapsed / d) : 0;
				RenderLoop(loopIndex, d);
				Call(onUpdate);
				completed = true;
				Call(onComplete);
			}
			else
			{
				elapsed = (double)d * Math.Max(1, loops);
				Goto(elapsed);
			}
		}

		/// <summary>Kills the tween; with <paramref name="complete"/> it first jumps to the end and fires OnComplete.</summary>
		internal void DoKill(bool complete)
		{
			if (!active)
				return;
			if (complete)
			{
				bool keepAutoKill = autoKill;
				autoKill = false;
				GotoEnd();
				autoKill = keepAutoKill;
			}
			if (!active)
				return;
			active = false;
			playing = false;
			Call(onKill);
		}

		/// <summary>Plays again from the start (with the delay unless <paramref name="includeDelay"/> is false).</summary>
		internal void DoRestart(bool includeDelay, float changeDelayTo)
		{
			if (!active)
				return;
			if (started)
				Rewind();
			if (changeDelayTo >= 0f)
				delay = changeDelayTo;
			delayElapsed = includeDelay ? 0f : delay;
			elapsed = 0.0;
			completed = false;
			playing = true;
			if (!nested)
				TweenManager.Add(this);
		}
	}

	/// <summary>A tween of one value.</summary>
	public abstract class Tweener : Tween
	{
		/// <summary>Makes this a FROM tween: the target goes to the given value now and tweens back.</summary>
		internal abstract void SetFrom(bool isRelative);
	}

	/// <summary>The list of every live top-level tween, ticked on the player's frames.</summary>
	internal static class TweenManager
	{
		static readonly List<Tween> s_tweens = new List<Tween>();

		internal static void Add(Tween t)
		{
			Hook();
			if (!s_tweens.Contains(t))
				s_tweens.Add(t);
		}

		internal static void Remove(Tween t)
		{
			s_tweens.Remove(t);
		}

		internal static List<Tween> Snapshot()
		{
			return new List<Tween>(s_tweens);
		}

		static System.Runtime.ExceptionServices.ExceptionDispatchInfo s_toRethrow;
		static bool s_ticking;

		/// <summary>
		/// An exception from a tween callback or target: recorded like one from the game's own messages
		/// (EngineHost.exceptions, logged), and the tweens go on. With EngineHost.rethrowExceptions it is thrown
		/// out at the end of this frame's pass (at once outside the pass).
		/// </summary>
		internal static void Report(Exception e)
		{
			if (EngineHost.rethrowExceptions)
			{
				// The host records what escapes onFrame, so only the first one is kept to be thrown.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo info = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e);
				if (!s_ticking)
					info.Throw();
				if (s_toRethrow == null)
				{
					s_toRethrow = info;
					return;
				}
			}
			EngineHost.exceptions.Add(e);
			Debug.LogException(e);
		}

		static void Hook()
		{
			// Removing first keeps exactly one subscription, and re-subscribes if the host dropped its listeners.
			EngineHost.onFrame -= Tick;
			EngineHost.onFrame += Tick;
			EngineHost.onReset -= Reset;
			EngineHost.onReset += Reset;
		}

		static void Tick()
		{
			if (s_tweens.Count == 0)
				return;
			float dt = Time.deltaTime;
			float udt = Time.unscaledDeltaTime;
			// A tween made during a frame (in an Update or a callback) is first ticked on the next frame, like
			// DOTween's; one made between frames on the next one.
			int frame = Time.frameCount;
			Tween[] snap = s_tweens.ToArray();
			s_ticking = true;
			try
			{
				for (int i = 0; i < snap.Length; i++)
				{
					Tween t = snap[i];
					if (t.active && !t.nested && t.bornFrame < frame)
						t.Tick(t.isIndependentUpdate ? udt : dt);
				}
			}
			finally
			{
				s_ticking = false;
				s_tweens.RemoveAll(t => !t.active || t.nested);
			}
			if (s_toRethrow != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo info = s_toRethrow;
				s_toRethrow = null;
				info.Throw();
			}
		}

		static void Reset()
		{
			s_toRethrow = null;
			foreach (Tween t in s_tweens)
			{
				t.active = false;
				t.playing = false;
			}
			s_tweens.Clear();
		}
	}

	/// <summary>DOTween's entry point.</summary>
	public static class DOTween
	{
		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			TweenManager.Add(s);
			return s;
		}

		/// <summary>Kills the top-level tweens with this target; returns how many.</summary>
		internal static int KillTarget(object targetOrId, bool complete)
		{
			int n = 0;
			foreach (Tween t in TweenManager.Snapshot())
			{
				if (t.active && !t.nested && ReferenceEquals(t.target, targetOrId))
				{
					t.DoKill(complete);
					n++;
				}
			}
			return n;
		}
	}
}
