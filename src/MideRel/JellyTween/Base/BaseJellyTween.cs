using System;
using UnityEngine;

namespace MideRel.JellyTween.Base
{
	/// <summary>
	/// A tween component: after Delay it runs Time seconds over the engine's frames, handing the
	/// eased progress (0..1) to ApplyProgress, then calls OnTweenComplete. PlayOnStart plays it when
	/// the component starts.
	/// </summary>
	public abstract class BaseJellyTween : MonoBehaviour
	{
		public float Time = 1f;
		public float Delay;
		public Easing.EaseType EaseType = Easing.EaseType.linear;
		public bool IgnoreTimeScale;
		public bool PlayOnStart;
		public Action OnTweenComplete;

		private float _elapsed;

		public bool IsRunning { get; private set; }

		protected virtual void Start()
		{
			if (PlayOnStart && !IsRunning)
			{
				Play();
			}
		}

		public virtual void Play()
		{
			_elapsed = 0f;
			IsRunning = true;
			OnPlay();
		}

		/// <summary>
		/// Stops where it is; with complete the end value is applied and OnTweenComplete is called.
		/// </summary>
		public void Stop(bool complete = false)
		{
			if (!IsRunning)
			{
				return;
			}
			IsRunning = false;
			if (complete)
			{
				ApplyProgress(1f);
				Complete();
			}
		}

		protected virtual void Update()
		{
			if (!IsRunning)
			{
				return;
			}

			_elapsed += IgnoreTimeScale ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
			if (_elapsed < Delay)
			{
				return;
			}

			float t = Time <= 0f ? 1f : Mathf.Clamp01((_elapsed - Delay) / Time);
			ApplyProgress(Easing.Ease(EaseType, t));
			if (t >= 1f)
			{
				IsRunning = false;
				Complete();
			}
		}

		private void Complete()
		{
			var onTweenComplete = OnTweenComplete;
			if (onTweenComplete != null)
			{
				onTweenComplete();
			}
		}

		protected virtual void OnPlay()
		{
		}

		protected abstract void ApplyProgress(float easedProgress);
	}
}
