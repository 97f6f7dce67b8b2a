/*
 * Pooled view that places a jail at a given position and rotation and shows or hides it with
 * Animator triggers. ToggleJail picks the enter or exit trigger and passes HandleJailAnimation the
 * behaviour type whose ExitSignal marks completion. When the animation is skipped, the completion
 * runs at once instead. Finishing the exit deactivates the GameObject, and a later show
 * reactivates it before triggering. _isShowing is reset to false whenever the pool instantiates or
 * releases the view.
 */
using System;
using BoardKings.GameCamera;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.Utils.Animation;
using BoardKings.Jail.Animations;

namespace BoardKings.Jail
{
    public class JailAnimationView : View, IFastPoolItem
    {
        private const string JAIL_ENTER_TRIGGER_HANDLE = "JailEnter";
        private const string JAIL_EXIT_TRIGGER_HANDLE = "JailExit";

        [SerializeField] private Animator _jailAnimator;
        [SerializeField] private CameraShakeData[] _actionShakes;

        /// <summary>
        /// Set by ToggleJail as soon as the animation is requested, not when it completes.
        /// </summary>
        private bool _isShowing;

        //Public Operators
        //-------------------------------------------------------------
        public CameraShakeData[] ActionShakes => _actionShakes;

        public bool IsJailShowing => _isShowing;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }

        //Jail Pre DropMidGame
        //-------------------------------------------------------------
        public void ToggleJail(Vector3 position, Quaternion rotation, bool isShowJail, bool skipAnimation = false, Action onEnd = null)
        {
            transform.position = position;
            transform.rotation = rotation;
            
            if (isShowJail)
            {
                // A repeated show request, including one made during the enter animation, does
                // nothing.
                if (IsJailShowing == false)
                {
                    // Must be active before the trigger fires, since a hidden jail was deactivated
                    // by OnJailExitComplete.
                    gameObject.SetActive(true);
                    Action callback = () =>
                    {
                        OnJailEnterComplete();
                        onEnd.SafeInvoke();
                    };
                    HandleJailAnimation<JailEnterAnimationCompleteStateMachineBehaviour>(JAIL_ENTER_TRIGGER_HANDLE, callback, skipAnimation);
                }
            }
            else
            {
                // Hiding has no such guard and always plays the exit.
                Action callback = () =>
                {
                    OnJailExitComplete();
                    onEnd.SafeInvoke();
                };
                HandleJailAnimation<JailExitAnimationCompleteStateMachineBehaviour>(JAIL_EXIT_TRIGGER_HANDLE, callback, skipAnimation);
            }

            // With skipAnimation, the callbacks above have already run by this point.
            _isShowing = isShowJail;
        }

        //Helper Functions
        //-------------------------------------------------------------
        private void HandleJailAnimation<T>(string triggerHandle, Action callbackFunction, bool skipAnimation) where T : BasicAnimationState
        {
            if (skipAnimation == false)
            {
                _jailAnimator.SetTrigger(triggerHandle);
                T animationComplete = _jailAnimator.GetBehaviour<T>();
                // The one-shot listener waits for the state that owns behaviour T to exit; its
                // Animator arguments are ignored.
                animationComplete.ExitSignal.AddOnce((Animator animator, AnimatorStateInfo state, int layer) => { callbackFunction.Invoke(); });
            }
            else
            {
                // Skipping runs the completion synchronously, inside ToggleJail.
                callbackFunction.Invoke();
            }
        }

        public void OnJailEnterComplete()
        {
        }

        public void OnJailExitComplete()
        {
            gameObject.SetActive(false);
        }

        public void OnFastInstantiate()
        {
            _isShowing = false;
        }

        public void OnFastDestroy()
        {
            _isShowing = false;
        }
    }
}
