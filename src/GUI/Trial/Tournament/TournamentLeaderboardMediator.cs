/*
 * Fits the shared trial leaderboard mediator to the tournament campaign. The trial service is the
 * campaign's active tournament, which may be null, and the trial data is the campaign service
 * itself. Every time the view is enabled, the page is displayed again. Data loading goes through
 * SetLeaderboardData, which clears the list, shows the loading indicator and fetches the
 * leaderboard before showing it. Back sends a close request for the whole tournament UI.
 */
using BoardKings.PlayerTrial;
using BoardKings.Tournament;
using BoardKings.Utils.GUI;
using Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Fills the leaderboard page from the running tournament, keeps its end timer ticking, and closes the
    /// tournament UI on back; a failed fetch closes it too.
    /// </summary>
    public class TournamentLeaderboardMediator : BaseTrialLeaderboardMediator<TournamentLeaderboardView>
    {
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }

        public override IPlayerTrialService TrialService
        {
            // The property is re-read on every access, so it follows the campaign's current active
            // tournament and returns null when there is none.
            get { return TournamentCampaignService.ActiveTournamentService; }
        }

        public override IPlayerTrialData TrialData
        {
            get { return TournamentCampaignService; }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            if (CanvasScreenManager != null)
            {
                MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            }
            TournamentCampaignService.ActiveTournamentTimerUpdated += OnTimerUpdated;
        }

        public override void OnRemove()
        {
            // Unsubscribing stops the service from calling into this mediator after removal.
            TournamentCampaignService.ActiveTournamentTimerUpdated -= OnTimerUpdated;
            base.OnRemove();
        }

        protected override void OnViewEnabled()
        {
            base.OnViewEnabled();
            DisplayView();
        }

        protected override void OnBackPressed()
        {
            CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
        }

        protected override void DisplayView()
        {
            base.DisplayView();
            MediatedView.ShowLeaderboard();
        }

        protected override void SetLeaderboardData()
        {
            // Without an active tournament nothing is fetched and the list keeps its current
            // contents.
            if (TrialService == null)
            {
                return;
            }
            MediatedView.ClearLeaderboard();
            MediatedView.SetLoadingIndicator(true);
            // On success TryShowLeaderboard runs. On failure OnBackPressed closes the whole
            // tournament UI.
            TrialService.GetLeaderboard()
                .Then(() => TryShowLeaderboard())
                .Catch(exception => OnBackPressed());
        }

        protected override void TryShowLeaderboard()
        {
            SetLeaderboardView(null);
            base.TryShowLeaderboard();
        }

        private void OnTimerUpdated()
        {
            if (TrialService != null)
            {
                // TimeToEnd is passed through unclamped, unlike the counter mediator, which clamps
                // at zero.
                MediatedView.SetEndEventTimer(TrialService.TimeToEnd);
            }
        }
    }
}
