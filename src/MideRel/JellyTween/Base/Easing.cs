/*
 * Each curve gives 0 at t = 0 and 1 at t = 1, while the Back curves leave the range [0, 1] in
 * between. The Out and InOut Back curves are built from easeInBack by mirroring: easeOutBack(t) =
 * 1 − easeInBack(1 − t), and easeInOutBack runs the In curve on 2t for the first half and the Out
 * curve on 2t − 1 for the second. Any other value, including linear, returns t unchanged.
 */
using System;

namespace MideRel.JellyTween.Base
{
	/// <summary>
	/// Ease curves: Ease maps a linear progress t in [0, 1] to the eased progress.
	/// </summary>
	public static class Easing
	{
		public enum EaseType
		{
			linear,
			easeInQuad,
			easeOutQuad,
			easeInOutQuad,
			easeInCubic,
			easeOutCubic,
			easeInOutCubic,
			easeInSine,
			easeOutSine,
			easeInOutSine,
			easeInBack,
			easeOutBack,
			easeInOutBack
		}

		/// <summary>
		/// The overshoot constant of the Back curves; for example, easeInBack(0.5) = 0.25 ·
		/// (2.70158 · 0.5 − 1.70158) ≈ −0.088, a dip below 0.
		/// </summary>
		private const float BACK = 1.70158f;

		public static float Ease(EaseType easeType, float t)
		{
			switch (easeType)
			{
				case EaseType.easeInQuad: return t * t;
				case EaseType.easeOutQuad: return t * (2f - t);
				// Both halves meet at t = 0.5: 2 · 0.25 = 0.5 and 1 − 2 · 0.25 = 0.5, so the curve
				// has no jump.
				case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case EaseType.easeInCubic: return t * t * t;
				case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
				case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
				case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
				case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
				case EaseType.easeInBack: return t * t * ((BACK + 1f) * t - BACK);
				case EaseType.easeOutBack: return 1f - Ease(EaseType.easeInBack, 1f - t);
				case EaseType.easeInOutBack: return t < 0.5f ? Ease(EaseType.easeInBack, 2f * t) / 2f : 0.5f + Ease(EaseType.easeOutBack, 2f * t - 1f) / 2f;
				default: return t;
			}
		}
	}
}
