// Stand-in for DOTween's easing (DG.Tweening.Ease): the usual easing curves, computed from their formulas.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// This stub has fewer eases than DOTween, which also has Quart, Quint, Circ, Elastic, Bounce
	/// and Flash, so the values after InOutCubic differ from DOTween's.
	/// </summary>
	public enum Ease
	{
		Unset,
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InExpo,
		OutExpo,
		InOutExpo,
		InBack,
		OutBack,
		InOutBack
	}

	internal static class EaseCurves
	{
		/// <summary>
		/// This overshoot is fixed here, unlike DOTween, where SetEase can pass a Back overshoot.
		/// </summary>
		const float Overshoot = 1.70158f;

		/// <summary>Maps linear progress p (0..1) to eased progress.</summary>
		internal static float Evaluate(Ease ease, float p)
		{
			if (p <= 0f)
				return 0f;
			if (p >= 1f)
				return 1f;
			switch (ease)
			{
			case Ease.Linear:
				return p;
			case Ease.InSine:
				return 1f - (float)Math.Cos(p * Math.PI / 2.0);
			case Ease.OutSine:
				return (float)Math.Sin(p * Math.PI / 2.0);
			case Ease.InOutSine:
				return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
			case Ease.InQuad:
				return p * p;
			case Ease.Unset:
			case Ease.OutQuad:
				return p * (2f - p);
			case Ease.InOutQuad:
				return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
			case Ease.InCubic:
				return p * p * p;
			case Ease.OutCubic:
				{
					float q = p - 1f;
					return q * q * q + 1f;
				}
			case Ease.InOutCubic:
				{
					if (p < 0.5f)
						return 4f * p * p * p;
					float q = 2f * p - 2f;
					return 0.5f * q * q * q + 1f;
				}
			case Ease.InExpo:
				return (float)Math.Pow(2.0, 10.0 * (p - 1.0));
			case Ease.OutExpo:
				return 1f - (float)Math.Pow(2.0, -10.0 * p);
			case Ease.InOutExpo:
				if (p < 0.5f)
					return 0.5f * (float)Math.Pow(2.0, 20.0 * p - 10.0);
				return 1f - 0.5f * (float)Math.Pow(2.0, -20.0 * p + 10.0);
			case Ease.InBack:
				return p * p * ((Overshoot + 1f) * p - Overshoot);
			case Ease.OutBack:
				{
					float q = p - 1f;
					return q * q * ((Overshoot + 1f) * q + Overshoot) + 1f;
				}
			case Ease.InOutBack:
				{
					float s = Overshoot * 1.525f;
					float q = p * 2f;
					if (q < 1f)
						return 0.5f * (q * q * ((s + 1f) * q - s));
					q -= 2f;
					return 0.5f * (q * q * ((s + 1f) * q + s) + 2f);
				}
			default:
				return p;
			}
		}
	}
}
