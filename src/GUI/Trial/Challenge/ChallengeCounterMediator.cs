/*
 * Connects challenge service signals and timer ticks to the challenge counter view. On register it
 * subscribes to the challenge-ended, score-earned and show-timer signals, the view's trial button
 * signal and the service's ChallengeTimerTicked event, and OnRemove undoes each of these
 * subscriptions. Score signals reach the view as a total plus a delta, and timer ticks become a
 * label that never goes below zero. A press on the counter opens the global leaderboard panel, the
 * prize collection view or a cached info popup, chosen by challenge type and remaining time.
 */
using BoardKings.Analytics;
using BoardKings.Audio.SFX;
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.Challenge.Signals;
using BoardKings.GUI.Challenge;
using BoardKings.Promotion;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using System;

namespace BoardKings.GUI.Trial.Challenge
{
    public class ChallengeCounterMediator : BaseTrialCounterMediator
    {
        [Inject]
        public ChallengeCounterView MediatedChallengeCounterView { get; private set; }

        [Inject]
        public IChallengeService ChallengeService { get; private set; }
        
        [Inject]
        public IPromotionManager PromotionManager { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public ChallengeEndedSuccessfullySignal ChallengeEndedSuccessfullySignal { get; private set; }

        [Inject]
        public ChallengeScoreEarnedSignal ChallengeScoreEarnedSignal { get; private set; }

        [Inject]
        public ShowChallengeBarTimerSignal ShowChallengeBarTimerSignal { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; set; }

        private PromotionWrapper _startPopupWrapper;

        protected override BaseTrialCounterView MediatedCounterView
        {
            get { return MediatedChallengeCounterView; }
        }

        protected override UIPanelType CounterType
        {
            get { return UIPanelType.ChallengeCounterUI; }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            ChallengeEndedSuccessfullySignal.AddListener(OnChallengeEndedSuccessfully);
            ChallengeScoreEarnedSignal.AddListener(OnChallengeScoreEarned);
            ShowChallengeBarTimerSignal.AddListener(OnShowChallengeBarTimer);
            MediatedChallengeCounterView.ShowTrialButtonPressedSignal.AddListener(ShowRelevantChallengePopup);
            ChallengeService.ChallengeTimerTicked += OnChallengeTimerTicked;

            // The view is initialized only when a challenge type is running, because that is when
            // the service's visual configuration is read.
            if (ChallengeService.RunningChallengeType != null)
            {
                MediatedChallengeCounterView.Initialize(ChallengeService.TrialVisualConfiguration);
            }
        }

        public override void OnRemove()
        {
            ChallengeEndedSuccessfullySignal.RemoveListener(OnChallengeEndedSuccessfully);
            ChallengeScoreEarnedSignal.RemoveListener(OnChallengeScoreEarned);
            ShowChallengeBarTimerSignal.RemoveListener(OnShowChallengeBarTimer);
            MediatedChallengeCounterView.ShowTrialButtonPressedSignal.RemoveListener(ShowRelevantChallengePopup);
            ChallengeService.ChallengeTimerTicked -= OnChallengeTimerTicked;

            base.OnRemove();
        }

        protected override void OnOpen()
        {
            // Each open resets the view to the service's stored player score instead of replaying
            // deltas, so the counter can't drift from the service.
            MediatedChallengeCounterView.ResetPlayerScore(ChallengeService.ChallengePlayerScore);
        }

        private void OnChallengeEndedSuccessfully()
        {
            MediatedChallengeCounterView.ShowHideCounter(false);
            // The counter hides itself and then calls OnRemove, so no further score or timer
            // updates reach the hidden view. This also runs base.OnRemove and removes the listener
            // that is running right now.
            OnRemove();
        }

        private void OnChallengeScoreEarned(ChallengeScoreEarnedSignalContext signalContext)
        {
            MediatedChallengeCounterView.UpdateScore(signalContext.Score, signalContext.ScoreDelta);
        }

        private void OnShowChallengeBarTimer(TimeSpan remainingTime)
        {
            MediatedChallengeCounterView.ShowTimer(remainingTime);
            // The label is refreshed at once instead of waiting for the next ChallengeTimerTicked
            // event.
            OnChallengeTimerTicked();
        }

        private void ShowRelevantChallengePopup()
        {
            // Nothing opens when no challenge is running or when the state is NotAvailable.
            if (ChallengeService.RunningChallengeType == null ||
                ChallengeService.ChallengeState == TournamentCampaignStateType.NotAvailable)
            {
                return;
            }

            // This check comes before the type-based branch, so even a TopXPlayers challenge leads
            // to prize collection once its time is up.
            if (ChallengeService.RemainingTimeInSeconds <= 0) // Time has run out and the prize view can be collected
            {
                ChallengeService.TryDisplayPrizeCollectView();
                return;
            }

            // RunningChallengeType can't be null here, because the first check already returned on
            // null.
            ShowChallengeInfoPopup(ChallengeService.RunningChallengeType.Value);
        }

        private void ShowChallengeInfoPopup(TrialTypes challengeType)
        {
            // For Global Challenges - Open Mini Leaderboard UI
            if (challengeType == TrialTypes.TopXPlayers)
            {
                SFXManager.Play("TapClick");
                OpenUIPanelSignal.Dispatch(UIPanelType.GlobalChallengeUI, null);
                return;
            }

            // For any other regular challenge available - Open the Info Popup
            if (ChallengeService.StartPopupData == null)
            {
                return;
            }

            // The wrapper is built on the first press and reused afterwards, so later changes to
            // StartPopupData don't reach it.
            if (_startPopupWrapper == null)
            {
                _startPopupWrapper = PromotionManager.InitializeStandalonePopup(ChallengeService.StartPopupData);
            }

            SFXManager.Play("TapClick");
            // The popup is shown by its promo popup id, with ChallengeCounter as the trigger type.
            PromotionManager.ShowPromotion(_startPopupWrapper.Data.PromoPopupID, PromotionTriggerByType.ChallengeCounter);
        }

        private void OnChallengeTimerTicked()
        {
            var timeLeft = ChallengeService.TimeToEnd;

            // TimeToEnd can be negative once the challenge is over. It is clamped, so a value of
            // minus five seconds shows as 00:00:00.
            MediatedChallengeCounterView.UpdateTimerLabel(timeLeft > TimeSpan.Zero ? timeLeft : TimeSpan.Zero);
        }
    }
}
