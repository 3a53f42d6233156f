// Stand-in for DOTween's DG.Tweening.Core and DG.Tweening.Plugins.Options namespaces, which the game only imports.
// TweenerCore<T1,T2,TPlugOptions> is the base of this stand-in's value tweener (the type DOTween's shortcuts are made
// of), and the option structs are the TPlugOptions it is made with; they also give both namespaces a public type,
// which `using` needs to see a namespace from another assembly.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
	/// <summary>No options (used by every tween of this stand-in).</summary>
	public struct NoOptions
	{
	}
}

namespace DG.Tweening.Core
{
	/// <summary>A tweener of a value of type T1 towards an end value of type T2.</summary>
	public abstract class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
	}

	/// <summary>
	/// The tweener every shortcut makes: reads the start value through the getter when it starts, writes the eased
	/// value through the setter each frame.
	/// </summary>
	internal sealed class ValueTweener<T> : TweenerCore<T, T, NoOptions>
	{
		readonly Func<T> _getter;
		readonly Action<T> _setter;
		readonly Func<T, T, float, T> _lerpUnclamped;
		readonly Func<T, T, T> _add;
		readonly float _duration;
		readonly T _given;
		T _start;
		T _end;
		bool _fromSet;

		/// <summary>Optional: (start, end) → the end really used (e.g. the shortest way round for a rotation).</summary>
		internal Func<T, T, T> adjustEnd;

		/// <summary>Optional: rounds the value written (snapping).</summary>
		internal Func<T, T> snap;

		/// <summary>When set, the given value is added to the start value (relative end).</summary>
		internal bool relativeEnd;

		internal ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
			Func<T, T, float, T> lerpUnclamped, Func<T, T, T> add)
		{
			this.target = target;
			_getter = getter;
			_setter = setter;
			_given = endValue;
			_duration = duration < 0f ? 0f : duration;
			_lerpUnclamped = lerpUnclamped;
			_add = add;
		}

		internal override float LoopDuration
		{
			get { return _duration; }
		}

		bool TryGet(out T value)
		{
			value = default(T);
			if (TargetGone())
			{
				DoKill(false);
				return false;
			}
			try
			{
				value = _getter();
				return true;
			}
			catch (Exception e)
			{
				DoKill(false);
				TweenManager.Report(e);
				return false;
			}
		}

		void Apply(T value)
		{
			if (!active)
				return;
			if (TargetGone())
			{
				DoKill(false);
				return;
			}
			if (snap != null)
				value = snap(value);
			try
			{
				_setter(value);
			}
			catch (Exception e)
			{
				DoKill(false);
				TweenManager.Report(e);
			}
		}

		internal override void SetFrom(bool isRelative)
		{
			T current;
			if (!TryGet(out current))
				return;
			_start = isRelative ? _add(current, _given) : _given;
			_end = current;
			if (adjustEnd != null)
				_end = adjustEnd(_start, _end);
			_fromSet = true;
			Apply(_start);
		}

		internal override void Startup()
		{
			if (_fromSet)
				return;
			T current;
			if (!TryGet(out current))
				return;
			_start = current;
			_end = relativeEnd ? _add(current, _given) : _given;
			if (adjustEnd != null)
				_end = adjustEnd(_start, _end);
		}

		internal override void RenderLoop(int loopIndex, float loopTime)
		{
			float p = _duration > 0f ? loopTime / _duration : 1f;
			bool forward = !(loopType == LoopType.Yoyo && (loopIndex & 1) == 1);
			if (!forward)
				p = 1f - p;
			float e = EaseCurves.Evaluate(EffectiveEase, p);
			if (loopType == LoopType.Incremental)
				e += loopIndex;
			Apply(_lerpUnclamped(_start, _end, e));
		}

		internal override void Rewind()
		{
			Apply(_start);
		}
	}
}
