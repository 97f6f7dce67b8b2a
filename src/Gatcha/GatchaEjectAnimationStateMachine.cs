/*
 * Animator state behaviour that raises Exited with the animator's GameObject once the state has
 * run past one full cycle.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class GatchaEjectAnimationStateMachine : StateMachineBehaviour
    {
        public event Action<GameObject> Exited;

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // OnStateUpdate runs every frame, so once normalizedTime passes 1 Exited fires on each
            // frame until the state is left; subscribers must tolerate repeats.
            if (stateInfo.normalizedTime > 1f)
            {
                Exited.SafeInvoke(animator.gameObject);
            }
        }

    }
}
