using MideRel.JellyTween.Base;
using UnityEngine;

namespace MideRel.JellyTween
{
	/// <summary>
	/// Tweens a vector of the game object from its value at play time to Target (in local space
	/// when IsLocal). Play&lt;T&gt; adds or reuses a T on a game object and starts it.
	/// </summary>
	public abstract class Vector3JellyTween : BaseJellyTween
	{
		public Vector3 Target;
		public bool IsLocal;

		private Vector3 _from;

		public static T Play<T>(GameObject target, Vector3 targetValue, float time, Easing.EaseType easeType = Easing.EaseType.linear, float delay = 0f, bool isLocal = false) where T : Vector3JellyTween
		{
			T tween = target.GetComponent<T>();
			if (tween == null)
			{
				tween = target.AddComponent<T>();
			}
			tween.Target = targetValue;
			tween.Time = time;
			tween.EaseType = easeType;
			tween.Delay = delay;
			tween.IsLocal = isLocal;
			tween.Play();
			return tween;
		}

		protected override void OnPlay()
		{
			_from = GetValue();
		}

		protected override void ApplyProgress(float easedProgress)
		{
			SetValue(_from + (Target - _from) * easedProgress);
		}

		protected abstract Vector3 GetValue();
		protected abstract void SetValue(Vector3 value);
	}
}
