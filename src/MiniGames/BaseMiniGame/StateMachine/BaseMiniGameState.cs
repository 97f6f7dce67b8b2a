/*
 * Animator state behaviour that passes Unity's enter, exit and update callbacks for its state on
 * to C# events. Plain code can then react to animator state changes without writing a subclass for
 * each state.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.MiniGames.BaseMiniGame.StateMachine {
	public abstract class BaseMiniGameState : StateMachineBehaviour {
		public event Action OnExit;
		public event Action OnEnter;
		public event Action OnUpdate;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			OnEnter.SafeInvoke();
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			OnExit.SafeInvoke();
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			OnUpdate.SafeInvoke();
			base.OnStateUpdate(animator, stateInfo, layerIndex);
		}
	}
}
