/*
 * The Unity view for the quick-recovery quest bubble. It keeps a state (Initial, InProgress or
 * ReadyToRebuild) that chooses the icons, colors, animations and which button is shown. Button
 * handlers and bubble closing raise the four public signals that the mediator listens to, and the
 * mediator calls back through OnTimerStart, UpdateTimer, UpdateGemsPrice and OnTimerEnd. A fresh
 * start plays the rebuild animation and swaps to the gem button only when that animation's
 * behaviour exits, while a resumed start swaps at once. Once ReadyToRebuild is reached, opening
 * the bubble ends the quest instead of opening it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BoardKings.GUI.MainPanel;
using BoardKings.Utils;
using BoardKings.Building;
using strange.extensions.signal.impl;
using BoardKings.Scriptables;

namespace BoardKings.Quests
{
    public class QuickRecoveryBuildingQuestView : BaseBuildingQuestView
    {
        private const string START_QUEST = "GO";
        /// <summary>
        /// Fill values below this are ignored, so the icon keeps its earlier fill.
        /// </summary>
        private const float TIMER_LOADING_FILL_MIN_VALUE = 0.03f;
        /// <summary>
        /// Formats hours, minutes and seconds as two digits each. The hours include whole days, as
        /// UpdateTimer folds them in.
        /// </summary>
        private const string TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";

        private static readonly int AnimationRebuildTrigger = Animator.StringToHash("rebuild");
        private static readonly int AnimationOpenRebuildTrigger = Animator.StringToHash("openrebuild");
        private static readonly int AnimationPostRebuildClosedState = Animator.StringToHash("Closed Rebuild");

        [SerializeField]
        private QuestViewColorData _readyToRebuildColors;

        [SerializeField]
        private Text _timer;

        [SerializeField]
        private Text _gemsPrice;

        [SerializeField]
        private GameObject _buyWithGemsButton;

        [SerializeField]
        private GameObject _startQuestButton;

        [SerializeField]
        private GameObject _plusIcon;

        [SerializeField]
        private GameObject _coinIcon;

        [SerializeField]
        private GameObject _timerIcon;

        [SerializeField]
        private GameObject _animatedTimerIconRoot;

        [SerializeField]
        private Color _normalPriceColor;

        [SerializeField]
        private Image _timerFill;

        public Signal StartQuestClickedSignal = new Signal();
        public Signal EndQuestClickedSignal = new Signal();
        public Signal TryPurchaseWithGems = new Signal();
        public Signal ReadyForCraneSignal = new Signal();

        /// <summary>
        /// Changed only by OnTimerStart, OnTimerEnd and OnRebuildAnimationExit.
        /// </summary>
        private RebuildQuestStateType _currentState;

        /// <summary>
        /// False from the start click until OnTimerStart, so the bubble stays open while the server
        /// request is pending.
        /// </summary>
        private bool _canCloseBubble = true;

        protected override void ApplyQuestIcon()
        {
            // All four icons are cleared first, so only the set for the current state ends up
            // active.
            if (_plusIcon.activeSelf)
            {
                _plusIcon.SetActive(false);
            }
            if (_animatedTimerIconRoot.activeSelf)
            {
                _animatedTimerIconRoot.SetActive(false);
            }
            if (_timerIcon.activeSelf)
            {
                _timerIcon.SetActive(false);
            }
            if (_coinIcon.activeSelf)
            {
                _coinIcon.SetActive(false);
            }

            switch(_currentState)
            {
                case RebuildQuestStateType.InProgress:
                    _timerIcon.SetActive(true);
                    break;
                case RebuildQuestStateType.ReadyToRebuild:
                    _coinIcon.SetActive(true);
                    break;
                default:
                    _plusIcon.SetActive(true);
                    _animatedTimerIconRoot.SetActive(true);
                    break;
            }
        }

        protected override void ApplyQuestText()
        {
            // The button text is the same in every state.
            _buyButtonText.text = START_QUEST;
        }

        protected override void ApplyColors(bool isEnabled)
        {
            // The ready-to-rebuild colors take priority over the enabled flag. A disabled view
            // that isn't ready keeps its current colors.
            if(_currentState == RebuildQuestStateType.ReadyToRebuild)
            {
                ApplyEndQuestColors();
            }
            else if (isEnabled)
            {
                ApplyStartQuestColors();
            }
        }

        /// <summary>
        /// Left empty because the price color is set by UpdateGemsPrice instead.
        /// </summary>
        public override void UpdateAvailableFunds(Economy.BKResource availableFunds, int currentScore = 0)
        {
        }

        public override void OpenBubble()
        {
            // Once the timer has finished, tapping the bubble asks the mediator to rebuild for
            // free instead of opening it.
            if (_currentState == RebuildQuestStateType.ReadyToRebuild)
            {
                EndQuestClickedSignal.Dispatch();
            }
            else
            {
                base.OpenBubble();
            }
        }

        public override void CloseBubble()
        {
            if(_canCloseBubble)
            {
                base.CloseBubble();
                // While recovery runs, closing the bubble tells the mediator that the crane can
                // appear.
                if(_currentState == RebuildQuestStateType.InProgress)
                {
                    ReadyForCraneSignal.Dispatch();
                }
            }
        }

        protected override void ShowClosedState()
        {
            if(_currentState == RebuildQuestStateType.Initial)
            {
                base.ShowClosedState();
            }
            else
            {
                if(_currentState == RebuildQuestStateType.InProgress)
                {
                    ReadyForCraneSignal.Dispatch();
                }
                // Layer -1 with normalized time 1 jumps straight to the end of the post-rebuild
                // closed state.
                _questAnimator.Play(AnimationPostRebuildClosedState, -1, 1f);
            }
        }

        protected override void ApplyDefaultAnimatorState()
        {
        }

        protected override void UpdateAnimationBigQuestState()
        {

        }

        protected override void UpdateAnimationHoveringState()
        {

        }

        protected override void TriggerOpenAnimation()
        {
            // The Initial state uses the base open animation, and every other state uses the
            // rebuild open trigger.
            int triggerAnimationId = _currentState == RebuildQuestStateType.Initial ? BaseQuestView.AnimationOpenTrigger : AnimationOpenRebuildTrigger;
            _questAnimator.SetTrigger(triggerAnimationId);
        }

        public void OnStartQuestClicked()
        {
            // Blocks CloseBubble until OnTimerStart re-enables it.
            _canCloseBubble = false;
            StartQuestClickedSignal.Dispatch();
        }

        public void OnPurchaseWithGems()
        {
            TryPurchaseWithGems.Dispatch();
        }

        public void UpdateTimer(TimeSpan timeLeft, float progressPercentage)
        {
            // Days are folded into hours, so 1 day, 2 h, 3 m and 4 s shows as "26:03:04".
            _timer.text = string.Format(TICKER_TEXT_FORMAT, timeLeft.Hours + timeLeft.Days * 24, timeLeft.Minutes, timeLeft.Seconds);
            SetTimerIconFill(progressPercentage);
        }

        public void UpdateGemsPrice(int price, bool canAfford)
        {
            _gemsPrice.text = StringFormattingUtils.GetCommaCurrency(price);
            // Shows the price in the normal color if the player can afford it, otherwise in the
            // not-enough-resources color.
            _gemsPrice.color = canAfford ? _normalPriceColor : BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
        }

        public void OnTimerStart(bool inProgress)
        {
            if(!inProgress)
            {
                RebuildAnimationStateMachineBehaviour rebuildAnimationBehaviour = _questAnimator.GetBehaviour<RebuildAnimationStateMachineBehaviour>();
                // AddOnce means this handler runs only for the exit of this single animation.
                rebuildAnimationBehaviour.ExitSignal.AddOnce(OnRebuildAnimationExit);
                _questAnimator.SetTrigger(AnimationRebuildTrigger);
            }
            else
            {
                _plusIcon.SetActive(false);
                _timerIcon.SetActive(true);
                _animatedTimerIconRoot.SetActive(false);
                ApplyBuyWithGemsButton();
            }
            // Set straight away in both paths, so CloseBubble and ShowClosedState treat the quest
            // as InProgress even before the animation ends.
            _currentState = RebuildQuestStateType.InProgress;
            _canCloseBubble = true;
        }

        public void OnTimerEnd()
        {
            _currentState = RebuildQuestStateType.ReadyToRebuild;
            ApplyQuestIcon();
            ApplyEndQuestColors();
            // The state is already ReadyToRebuild here, so this close does not dispatch
            // ReadyForCraneSignal.
            CloseBubble();
        }

        private void ApplyEndQuestColors()
        {
            _buyButtonText.color = _readyToRebuildColors.ButtonTextColor;
            _questFill.color = _readyToRebuildColors.QuestFillColor;
            _questPointerFill.color = _readyToRebuildColors.QuestFillColor;
        }

        private void ApplyStartQuestColors()
        {
            _buyButtonText.color = _enabledColors.ButtonTextColor;
            _questFill.color = _enabledColors.QuestFillColor;
            _questPointerFill.color = _enabledColors.QuestFillColor;
        }

        private void SetTimerIconFill(float normalizedValue)
        {
            if(normalizedValue < TIMER_LOADING_FILL_MIN_VALUE)
            {
                return;
            }
            _timerFill.fillAmount = normalizedValue;
        }

        private void ApplyBuyWithGemsButton()
        {
            _buyWithGemsButton.SetActive(true);
            _startQuestButton.SetActive(false);
        }

        public void ApplyStartQuestButton()
        {
            _buyWithGemsButton.SetActive(false);
            _startQuestButton.SetActive(true);
        }

        /// <summary>
        /// Its parameters match ExitSignal. It runs once the rebuild animation's state machine
        /// exits.
        /// </summary>
        private void OnRebuildAnimationExit(Animator animator, AnimatorStateInfo state, int layer)
        {
            ApplyBuyWithGemsButton();
            _currentState = RebuildQuestStateType.InProgress;
            ApplyQuestIcon();
        }
    }
}
