/*
 * Interpolates a float between From and To using the base tween's eased progress. No transform is
 * touched, so OnValueChanged does all the visible work.
 */
using MideRel.JellyTween.Base;

namespace MideRel.JellyTween
{
	/// <summary>
	/// Tweens a float from From to To and reports each value through OnValueChanged.
	/// </summary>
	public class ValueToTween : BaseJellyTween
	{
		public delegate void ValueToHandler(float currentValue);

		public float From;
		public float To = 1f;
		public ValueToHandler OnValueChanged;

		/// <summary>
		/// Sets every timing field before playing, so the values left by an earlier Play are
		/// replaced.
		/// </summary>
		public void Play(float from, float to, float time, Easing.EaseType easeType = Easing.EaseType.linear, float delay = 0f, bool ignoreTimeScale = false)
		{
			From = from;
			To = to;
			Time = time;
			EaseType = easeType;
			Delay = delay;
			IgnoreTimeScale = ignoreTimeScale;
			Play();
		}

		protected override void ApplyProgress(float easedProgress)
		{
			var onValueChanged = OnValueChanged;
			if (onValueChanged != null)
			{
				// Back curves overshoot: with From 0, To 10 and an eased progress of 1.1, the
				// handler gets 11.
				onValueChanged(From + (To - From) * easedProgress);
			}
		}
	}
}
