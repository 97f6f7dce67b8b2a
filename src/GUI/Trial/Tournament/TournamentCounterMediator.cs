/*
 * Drives the main-screen tournament counter from the campaign service and tournament signals. The
 * base counter mediator receives this view and panel type, and OnOpen resyncs the displayed score.
 * Score events update the counter, the ended signal hides it, and the service's timer event
 * refreshes the countdown, clamped at zero. A tap is ignored while the campaign is not available.
 * Otherwise the tap plays a click and either asks the service to display the prize collection,
 * when the active tournament's time is up, or requests the tournament UI on its Current page.
 */
using System;
using BoardKings.Audio.SFX;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Counter for the running tournament: shows the score and the countdown, and opens the tournament UI (or the
    /// prize collection once time is up) when tapped.
    /// </summary>
    public class TournamentCounterMediator : BaseTrialCounterMediator
    {
        [Inject] public TournamentCounterView MediatedTournamentCounterView { get; private set; }
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public TournamentEndedSuccessfullySignal TournamentEndedSuccessfullySignal { get; private set; }
        [Inject] public TournamentScoreEarnedSignal TournamentScoreEarnedSignal { get; private set; }
        [Inject] public ShowTournamentBarTimerSignal ShowTournamentBarTimerSignal { get; private set; }
        [Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        protected override BaseTrialCounterView MediatedCounterView
        {
            get { return MediatedTournamentCounterView; }
        }

        protected override UIPanelType CounterType
        {
            get { return UIPanelType.TournamentCounterUI; }
        }

        public override void OnRegister()
        {
            // base.OnRegister runs before these subscriptions, and base.OnRemove runs after they
            // are removed, mirroring the order.
            base.OnRegister();
            TournamentEndedSuccessfullySignal.AddListener(OnTournamentEnded);
            TournamentScoreEarnedSignal.AddListener(OnScoreEarned);
            ShowTournamentBarTimerSignal.AddListener(OnShowBarTimer);
            MediatedTournamentCounterView.ShowTrialButtonPressedSignal.AddListener(OnCounterPressed);
            // This is a C# event rather than a signal. It must be unsubscribed in OnRemove, or the
            // service keeps a reference to this mediator and keeps calling it.
            TournamentCampaignService.ActiveTournamentTimerUpdated += OnTimerUpdated;

            // Initialize is skipped when the service has no visual configuration.
            if (TournamentCampaignService.TrialVisualConfiguration != null)
            {
                MediatedTournamentCounterView.Initialize(TournamentCampaignService.TrialVisualConfiguration);
            }
        }

        public override void OnRemove()
        {
            TournamentEndedSuccessfullySignal.RemoveListener(OnTournamentEnded);
            TournamentScoreEarnedSignal.RemoveListener(OnScoreEarned);
            ShowTournamentBarTimerSignal.RemoveListener(OnShowBarTimer);
            MediatedTournamentCounterView.ShowTrialButtonPressedSignal.RemoveListener(OnCounterPressed);
            TournamentCampaignService.ActiveTournamentTimerUpdated -= OnTimerUpdated;
            base.OnRemove();
        }

        /// <summary>
        /// Each time the counter opens, the shown score is reset to the service's current value, so
        /// score events that arrived while it was closed don't matter.
        /// </summary>
        protected override void OnOpen()
        {
            MediatedTournamentCounterView.ResetPlayerScore(TournamentCampaignService.ActiveTournamentPlayerScore);
        }

        private void OnTournamentEnded()
        {
            MediatedTournamentCounterView.ShowHideCounter(false);
        }

        private void OnScoreEarned(TournamentScoreEarnedSignalContext context)
        {
            // Passes both the new total and the delta. For example, Score 1200 with ScoreDelta 200
            // means 200 was just added to 1000.
            MediatedTournamentCounterView.UpdateScore(context.Score, context.ScoreDelta);
        }

        private void OnShowBarTimer(TimeSpan remainingTime)
        {
            MediatedTournamentCounterView.ShowTimer(remainingTime);
            // Updates the label right away instead of waiting for the next timer event.
            OnTimerUpdated();
        }

        private void OnCounterPressed()
        {
            // When the campaign is NotAvailable a tap does nothing, not even the click sound.
            if (TournamentCampaignService.TournamentCampaignState == TournamentCampaignStateType.NotAvailable)
            {
                return;
            }
            SFXManager.Play("TapClick");
            var activeTournament = TournamentCampaignService.ActiveTournamentService;
            // When the active tournament's time is up, for example RemainingTimeInSeconds of 0 or
            // -3, the tap opens the prize collection instead of the tournament UI. A null active
            // tournament falls through to opening the UI.
            if (activeTournament != null && activeTournament.RemainingTimeInSeconds <= 0)
            {
                TournamentCampaignService.TryDisplayPrizeCollectView();
                return;
            }
            OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
        }

        private void OnTimerUpdated()
        {
            var activeTournament = TournamentCampaignService.ActiveTournamentService;
            // With no active tournament the label keeps its last value.
            if (activeTournament == null)
            {
                return;
            }
            var timeLeft = activeTournament.TimeToEnd;
            // Negative remaining time is shown as zero. For example, five seconds past the end
            // shows 00:00:00.
            MediatedTournamentCounterView.UpdateTimerLabel(timeLeft > TimeSpan.Zero ? timeLeft : TimeSpan.Zero);
        }
    }
}
