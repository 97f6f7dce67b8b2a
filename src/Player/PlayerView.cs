/*
 * Drives the player avatar's Animator through a small state machine. Assigning a new
 * PlayerAnimationState runs its action. Static stops a running idle loop, or fires the static
 * trigger if none is tracked. IdleImmediate and Card fire their trigger at once and then switch to
 * Idle. Idle starts a coroutine that fires a random idle trigger every idle period while the state
 * stays Idle. After the startup sequence, an initial delay moves the avatar to IdleImmediate.
 * Coroutines are started and stopped by name, so those strings must match the method names.
 */
using BoardKings.Inventory;
using UnityEngine;
using System.Collections;

namespace BoardKings.Player
{
    public class PlayerView : Base.BasePlayerView
    {

        #region Serialized Members

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private float _idleAnimationPeriod = 6f;
        [SerializeField]
        private float _initialIdleDelay = 2.2f;

        #endregion ( Serialized Members )

        #region Private Members

        /// <summary>
        /// Holds the enum default until first assigned; the setter ignores assignments equal to the
        /// current value.
        /// </summary>
        private PlayerAnimationState _playerAnimationState;
        /// <summary>
        /// Tracks whether an idle loop is running, which decides what Static does.
        /// </summary>
        private Coroutine _idleCoroutine;

        #endregion ( Private Members )

        #region Public Static

        /// <summary>
        /// Hashed once, so triggers are set by id rather than by string on each call.
        /// </summary>
        public static readonly int[] IdleTriggers = { Animator.StringToHash("Idle1"), Animator.StringToHash("Idle2") };
        public static readonly int IdleStackedTrigger = Animator.StringToHash("IdleStacked");
        public static readonly int CardTrigger = Animator.StringToHash("Card");
        public static readonly int StaticTrigger = Animator.StringToHash("Static");

        #endregion ( Public Static )

        #region IPlayerAvatarProxy Implementation

        public PlayerAnimationState PlayerAnimationState
        {
            get
            {
                return _playerAnimationState;
            }
            set
            {
                // Re-assigning the current state does nothing, so an Idle loop is not restarted by
                // setting Idle again.
                if (_playerAnimationState != value)
                {
                    _playerAnimationState = value;
                    HandleAnimationState();
                }
            }
        }

        public void OnStartupSequenceComplete()
        {
            // Unity cannot start a coroutine on an inactive object, so an inactive avatar skips
            // the initial idle.
            if (!gameObject.activeSelf)
            {
                return;
            }
            StartCoroutine("InitialIdleSetup");
        }

        #endregion (IPlayerAvatarProxy Implementation)

        private IEnumerator InitialIdleSetup()
        {
            yield return new WaitForSeconds(_initialIdleDelay);
            PlayerAnimationState = PlayerAnimationState.IdleImmediate;
            yield return null;
        }

        #region Animation Control

        private void HandleAnimationState()
        {
            switch (PlayerAnimationState)
            {
                case PlayerAnimationState.Static:
                    // With an idle loop running, Static only stops it and fires no static trigger.
                    if (_idleCoroutine != null)
                    {
                        StopCoroutine("PlayIdleAfterDelay");
                        _idleCoroutine = null;
                    }
                    else
                    {
                        StopAvatarAnimation();
                    }
                    break;
                case PlayerAnimationState.IdleImmediate:
                    StopCoroutine("PlayIdleAfterDelay");
                    _idleCoroutine = null;
                    PlayRandomIdleAnimation();
                    // Assigning Idle re-enters this method and starts the loop, so the next random
                    // idle waits a full period.
                    PlayerAnimationState = PlayerAnimationState.Idle;
                    break;
                case PlayerAnimationState.Idle:
                    // Any earlier loop is stopped first, so only one idle loop runs at a time.
                    StopCoroutine("PlayIdleAfterDelay");
                    _idleCoroutine = StartCoroutine("PlayIdleAfterDelay");
                    break;
                case PlayerAnimationState.Card:
                    StopCoroutine("PlayIdleAfterDelay");
                    _idleCoroutine = null;
                    PlayCardAnimation();
                    // The card trigger has already fired, so switching to Idle resumes the timed
                    // idle loop afterwards.
                    PlayerAnimationState = PlayerAnimationState.Idle;
                    break;
            }
        }

        private IEnumerator PlayIdleAfterDelay()
        {
            // The state is tested before each wait, not after, so an idle trigger fires after
            // every completed wait while the coroutine runs.
            while (PlayerAnimationState == PlayerAnimationState.Idle)
            {
                yield return new WaitForSeconds(_idleAnimationPeriod);
                PlayRandomIdleAnimation();
            }
            // Clears the handle when the loop ends because the state left Idle without the
            // coroutine being stopped.
            _idleCoroutine = null;
            yield return null;
        }

        private void PlayRandomIdleAnimation()
        {
            // Stacked means a registered stack with more than one member; for example, two avatars
            // on one stack fire IdleStacked, while a lone member uses the normal idles.
            bool isPlayerStacked = CurrentStackToken != null && CurrentStackToken.Stack != null && CurrentStackToken.Stack.RegisteredStackMembersCount > 1;

            if (isPlayerStacked)
            {
                _animator.SetTrigger(IdleStackedTrigger);
            }
            else
            {
                // The integer Random.Range excludes the upper bound, so the index is 0 or 1.
                int trigger = IdleTriggers[Random.Range(0, IdleTriggers.Length)];
                _animator.SetTrigger(trigger);
            }
        }

        private void PlayCardAnimation()
        {
            _animator.SetTrigger(CardTrigger);
        }

        private void StopAvatarAnimation()
        {
            _animator.SetTrigger(StaticTrigger);
        }

        #endregion ( Animation Control )
    }
}
