/*
 * Animator state behaviour that reports entering and exiting through a flag, signals, and one-shot
 * promises keyed by state short-name hash. Callers ask for an enter or exit promise before the
 * transition. The matching callback resolves that promise and removes it, so a later request gets
 * a fresh promise for the next transition. LoadedPromise resolves when the behaviour is enabled.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public class BasicAnimationState : StateMachineBehaviour
    {
        public bool IsPlaying { get; private set; }
        public readonly Signal<Animator, AnimatorStateInfo, int> ExitSignal = new Signal<Animator, AnimatorStateInfo, int>();
        public readonly Signal<Animator, AnimatorStateInfo, int> EnterSignal = new Signal<Animator,AnimatorStateInfo,int>();
        public readonly IPromise LoadedPromise = new Promise();

        private readonly Dictionary<int, Promise> _onEnterPromises = new Dictionary<int, Promise>();
        private readonly Dictionary<int, Promise> _onExitPromises = new Dictionary<int, Promise>();

        [Obsolete] public event Action Exited;
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Cleared before notifying, so listeners that read IsPlaying already see the state as
            // exited.
            IsPlaying = false;

            Exited.SafeInvoke();
            ExitSignal.Dispatch(animator, stateInfo, layerIndex);
			
            if (_onExitPromises.ContainsKey(stateInfo.shortNameHash))
            {
                // Resolved and then removed; repeated requests made before the transition all
                // share this one promise.
                _onExitPromises[stateInfo.shortNameHash].Resolve();
                _onExitPromises.Remove(stateInfo.shortNameHash);
            }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            IsPlaying = true;

            EnterSignal.Dispatch(animator, stateInfo, layerIndex);
            if (_onEnterPromises.ContainsKey(stateInfo.shortNameHash))
            {
                _onEnterPromises[stateInfo.shortNameHash].Resolve();
                _onEnterPromises.Remove(stateInfo.shortNameHash);
            }
        }

        /// <summary>
        /// The key is compared with stateInfo.shortNameHash on exit, so callers must pass a
        /// short-name hash, not a full-path hash.
        /// </summary>
        public IPromise GetExitPromise(int shortNameHash)
        {
            if (_onExitPromises.ContainsKey(shortNameHash))
            {
                return _onExitPromises[shortNameHash];
            }

            _onExitPromises[shortNameHash] = new Promise();

            return _onExitPromises[shortNameHash];
        }

        /// <summary>
        /// Same pattern as GetExitPromise, but resolved by OnStateEnter.
        /// </summary>
        public IPromise GetEnterPromise(int shortNameHash)
        {
            if (_onEnterPromises.ContainsKey(shortNameHash))
            {
                return _onEnterPromises[shortNameHash];
            }

            _onEnterPromises[shortNameHash] = new Promise();

            return _onEnterPromises[shortNameHash];
        }

        private void OnEnable()
        {
            ((Promise)LoadedPromise).Resolve();
        }

    }
}
