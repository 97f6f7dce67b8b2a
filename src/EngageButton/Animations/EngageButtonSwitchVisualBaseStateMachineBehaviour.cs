/*
 * Reports an animator state's progress as a 0 to 1 value on every update and fires an end signal
 * when the state exits. Progress comes from the behaviour's own elapsed time divided by the
 * state's length, not from the animator's normalized time.
 */
namespace BoardKings.EngageButton.Animations
{
	using strange.extensions.signal.impl;
	using UnityEngine;

	public abstract class EngageButtonSwitchVisualBaseStateMachineBehaviour : StateMachineBehaviour
	{
		private float _elapsedTime;

		public readonly Signal OnAnimationEnd = new Signal();
		public readonly Signal<float> OnAnimationProgress = new Signal<float>();

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// Reset on each entry, so a state that is entered again starts its progress from 0.
			_elapsedTime = 0;
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			base.OnStateUpdate(animator, stateInfo, layerIndex);
			
			_elapsedTime += Time.deltaTime;
			// A state lasting 0.5s reports 0.5 after 0.25s, and progress holds at 1 once elapsed
			// time passes the length.
			var animationProgressNormalized = Mathf.Clamp01(_elapsedTime / stateInfo.length);
			OnAnimationProgress.Dispatch(animationProgressNormalized);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			base.OnStateExit(animator, stateInfo, layerIndex);
			
			OnAnimationEnd.Dispatch();
		}
	}
}
