/*
 * Pooled effect that plays a ring animation at a given pose and raises OnAnimationEnd when its
 * ImpactRingAnimationState exits. Initialize must run before CleanUp, which detaches from that
 * state.
 */
using System;
using BoardKings.Effects;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.MiniGames.Destroy.Effects {
	public class ImpactRingEffect : MonoBehaviour, IEffect {
		[SerializeField] private Animator _animator = default(Animator);

		public static readonly int PlayAnimationTrigger = Animator.StringToHash("Play");
		public event Action OnAnimationEnd;

		private ImpactRingAnimationState _animationState;

		public void CleanUp() {
			_animationState.Exited -= AnimationEndedCallback;
			_animationState = null;
		}

		public void Initialize() {
			_animationState = _animator.GetBehaviour<ImpactRingAnimationState>();
			_animationState.Exited += AnimationEndedCallback;
		}

		public void Play(Vector3 position, Quaternion rotation) {
			transform.position = position;
			transform.rotation = rotation;

			_animator.SetTrigger(PlayAnimationTrigger);
		}

		public GameObject GameObject {
			get { return gameObject; }
		}

		/// <summary>
		/// Subscribers are cleared after each end, so handlers added for one play, such as a
		/// return-to-pool callback, run only once.
		/// </summary>
		private void AnimationEndedCallback() {
			OnAnimationEnd.SafeInvoke();
			OnAnimationEnd = null;
		}
	}
}
