/*
 * Delays the end of the destroy drop. When the tween ends it plays the dropped animation and
 * raises OnDropFinished, and the game finishes only when the MiniGameStateMachineDisappear state
 * exits.
 */
using System;
using BoardKings.MiniGames.BaseDropMiniGame;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.MiniGames.Destroy {
	public class MiniGameDestroyView : BaseDropMiniGameView {
		public event Action OnDropFinished;

		private static readonly int DroppedAnimationTrigger = Animator.StringToHash("dropped");

		private MiniGameStateMachineDisappear _disappearStateMachine;

		protected override void OnDropTweenComplete() {
			_disappearStateMachine = _actionElementAnimator.GetBehaviour<MiniGameStateMachineDisappear>();
			_disappearStateMachine.Exited += OnDisappearFinished;
			_actionElementAnimator.SetTrigger(DroppedAnimationTrigger);
			OnDropFinished.SafeInvoke();
		}

		private void OnDisappearFinished() {
			// Unsubscribed first, so a later exit of that state cannot finish the game a second
			// time.
			_disappearStateMachine.Exited -= OnDisappearFinished;
			FinishMiniGame();
		}
	}
}
