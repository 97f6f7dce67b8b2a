/*
 * Animator state behaviour that raises Exited, passing the animator's GameObject, after the
 * state's normalized time exceeds one.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class GatchaExitStateMachine : StateMachineBehaviour
    {
        public event Action<GameObject> Exited;

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.normalizedTime > 1f)
            {
                Exited.SafeInvoke(animator.gameObject);
            }
        }
    }
}
