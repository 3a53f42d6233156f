// Stand-in for DOTween's extension methods (DG.Tweening.ShortcutExtensions, TweenSettingsExtensions,
// TweenExtensions): the DO* shortcuts on Unity components the game calls, the chained tween settings and the
// tween controls.
// A shortcut's target is the component it is called on (DOKill on that component kills it).
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && t.active)
				t.delay = delay < 0f ? 0f : delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null && t.active)
				t.easeType = ease;
			return t;
		}

		/// <summary>True: the tween runs on unscaled time (ignores Time.timeScale).</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null && t.active)
				t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		/// <summary>-1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t != null && t.active)
				t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t != null && t.active)
			{
				SetLoops(t, loops);
				t.loopType = loopType;
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
				t.onComplete = action;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
				t.onStart = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
				t.onUpdate = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
				t.onKill = action;
			return t;
		}

		/// <summary>The target jumps to the given value now and tweens back to where it was.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			return From(t, false);
		}

		/// <summary>As From(); with <paramref name="isRelative"/> the start is the current value plus the given one.</summary>
		public static T From<T>(this T t, bool isRelative) where T : Tweener
		{
			if (t != null && t.active && !t.started)
				t.SetFrom(isRelative);
			return t;
		}
	}

	// The tween controls: on a null tween they return quietly, as DOTween's do.
	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
				t.DoKill(complete);
		}

		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
		{
			if (t != null)
				t.DoRestart(includeDelay, changeDelayTo);
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active)
				t.playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null && t.active)
				t.playing = false;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		#region Value helpers

		static float LerpF(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		static float AddF(float a, float b)
		{
			return a + b;
		}

		static Vector2 LerpV2(Vector2 a, Vector2 b, float t)
		{
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		static Vector2 AddV2(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		static Vector3 LerpV3(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		static Vector3 AddV3(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		static Color LerpC(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		static Color AddC(Color a, Color b)
		{
			return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		}

		static float Round(float v)
		{
			return (float)Math.Round(v);
		}

		static Tweener Float(Component target, Func<float> getter, Action<float> setter, float end, float duration, bool snapping)
		{
			ValueTweener<float> t = new ValueTweener<float>(target, getter, setter, end, duration, LerpF, AddF);
			if (snapping)
				t.snap = Round;
			TweenManager.Add(t);
			return t;
		}

		static Tweener V2(Component target, Func<Vector2> getter, Action<Vector2> setter, Vector2 end, float duration, bool snapping)
		{
			ValueTweener<Vector2> t = new ValueTweener<Vector2>(target, getter, setter, end, duration, LerpV2, AddV2);
			if (snapping)
				t.snap = v => new Vector2(Round(v.x), Round(v.y));
			TweenManager.Add(t);
			return t;
		}

		static ValueTweener<Vector3> V3(Component target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping)
		{
			ValueTweener<Vector3> t = new ValueTweener<Vector3>(target, getter, setter, end, duration, LerpV3, AddV3);
			if (snapping)
				t.snap = v => new Vector3(Round(v.x), Round(v.y), Round(v.z));
			TweenManager.Add(t);
			return t;
		}

		static Tweener Col(Component target, Func<Color> getter, Action<Color> setter, Color end, float duration)
		{
			ValueTweener<Color> t = new ValueTweener<Color>(target, getter, setter, end, duration, LerpC, AddC);
			TweenManager.Add(t);
			return t;
		}

		#endregion

		#region Transform

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.x, v =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(v, p.y, p.z);
			}, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.y, v =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, v, p.z);
			}, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.z, v =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, p.y, v);
			}, endValue, duration, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>
		/// Punches the scale towards scale + punch and lets it swing back to where it was, the swings shrinking to
		/// nothing by the end: <paramref name="vibrato"/> swings a second, <paramref name="elasticity"/> (0..1) how far
		/// a swing goes past the start. Linear unless an ease is set.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			int swings = Math.Max(1, (int)Math.Round(vibrato * duration));
			float elastic = elasticity < 0f ? 0f : (elasticity > 1f ? 1f : elasticity);
			Func<float, float> shape = p =>
			{
				if (p <= 0f || p >= 1f)
					return 0f;
				float w = (float)Math.Sin(p * Math.PI * swings);
				if (w < 0f)
					w *= elastic;
				return w * (1f - p);
			};
			ValueTweener<Vector3> t = new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
				punch, duration, (a, b, p) => LerpV3(a, b, shape(p)), AddV3);
			t.relativeEnd = true;
			t.easeType = Ease.Linear;
			TweenManager.Add(t);
			return t;
		}

		/// <summary>
		/// Tweens the local Euler angles. Fast takes the shortest way round on each axis; FastBeyond360 goes the
		/// whole way (e.g. -360 = one full turn); the Add modes add the given angles to the current ones.
		/// </summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			ValueTweener<Vector3> t = V3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, false);
			if (mode == RotateMode.Fast)
				t.adjustEnd = ShortestEnd;
			else if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
				t.relativeEnd = true;
			return t;
		}

		static Vector3 ShortestEnd(Vector3 start, Vector3 end)
		{
			return new Vector3(start.x + WrapAngle(end.x - start.x), start.y + WrapAngle(end.y - start.y), start.z + WrapAngle(end.z - start.z));
		}

		static float WrapAngle(float a)
		{
			a %= 360f;
			if (a > 180f)
				a -= 360f;
			else if (a < -180f)
				a += 360f;
			return a;
		}

		#endregion

		#region RectTransform

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
		}

		#endregion

		#region UI colour and alpha

		/// <summary>Tweens the alpha of an Image, Text or other Graphic.</summary>
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Float(target, () => target.color.a, v =>
			{
				Color c = target.color;
				target.color = new Color(c.r, c.g, c.b, v);
			}, endValue, duration, false);
		}

		/// <summary>Tweens the colour (alpha included) of an Image, Text or other Graphic.</summary>
		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return Col(target, () => target.color, v => target.color = v, endValue, duration);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Float(target, () => target.alpha, v => target.alpha = v, endValue, duration, false);
		}

		#endregion

		/// <summary>Kills the tweens made on this component; returns how many.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.KillTarget(target, complete);
		}
	}
}
