/*
 * Drives the finished tournament's prize page on top of the shared trial prize collect mediator.
 * Enabling the page resets the collecting flag, announces the page, routes back to collecting, and
 * loads the completed leaderboard to find the local player's position and prize. Confirm and back
 * run a single collection: the button is disabled and the service collects. Finish then
 * unregisters back and dispatches the closed signal. With a prize it runs after the prize effects,
 * with no prize it runs at once, and on failure it runs before an error popup.
 */
using BoardKings.Challenge.Data;
using BoardKings.GUI.Challenge;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Trial.Tournament.Signals;
using BoardKings.PlayerTrial.Data;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication.Signals;
using MideRel.Extensions;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Shows the finished tournament's result when its page opens, and collects the prize on confirm (or back);
    /// the page is done once the prize effects have played.
    /// </summary>
    public class TournamentPrizeCollectMediator : BaseTrialPrizeCollectMediator
    {
        [Inject] public TournamentPrizeCollectView TournamentPrizeMediatedView { get; private set; }
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public TournamentPrizeCollectOpenedSignal TournamentPrizeCollectOpenedSignal { get; private set; }
        [Inject] public TournamentPrizeCollectClosedSignal TournamentPrizeCollectClosedSignal { get; private set; }

        /// <summary>
        /// Set when a collection starts and cleared only in OnEnabled. While the page stays shown,
        /// any further confirm or back press is ignored, even after a failure.
        /// </summary>
        private bool _isCollecting;

        public override BaseTrialPrizeCollectView PrizeCollectMediatedView
        {
            get { return TournamentPrizeMediatedView; }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            TournamentPrizeMediatedView.CollectPrizeSignal.AddListener(OnCollectPrizeRequested);
            if (TournamentCampaignService.TrialVisualConfiguration != null)
            {
                TournamentPrizeMediatedView.Initialize(TournamentCampaignService.TrialVisualConfiguration);
            }
        }

        public override void OnRemove()
        {
            TournamentPrizeMediatedView.CollectPrizeSignal.RemoveListener(OnCollectPrizeRequested);
            base.OnRemove();
        }

        public override void OnEnabled()
        {
            base.OnEnabled();
            _isCollecting = false;
            TournamentPrizeCollectOpenedSignal.Dispatch();
            // Back goes to the same handler as confirm, so leaving the page also collects the
            // prize.
            BackManager.RegisterBack(TournamentPrizeMediatedView, OnCollectPrizeRequested, true);
            SetUpPrizeView();
        }

        private void SetUpPrizeView()
        {
            var completedTournament = TournamentCampaignService.CompletedTournamentService;
            // With no completed tournament the view isn't set up and the loading indicator is left
            // as it was.
            if (completedTournament == null)
            {
                return;
            }
            TournamentPrizeMediatedView.SetLoadingIndicator(true);
            completedTournament.GetLeaderboard(true).Then(() =>
            {
                TournamentPrizeMediatedView.SetLoadingIndicator(false);
                // If the leaderboard is reported null or empty, the player is null. A null player
                // gives a null prize, and SetUpView receives both nulls.
                var player = completedTournament.Leaderboard.IsNullOrEmpty()
                    ? null
                    : completedTournament.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
                // The service's prize for the player's position goes through the base
                // GetPrizeByPosition before reaching the view.
                var prize = player != null ? GetPrizeByPosition(completedTournament.GetPrizeByPosition(player.Position)) : null;
                TournamentPrizeMediatedView.SetUpView(player, prize, ProfilePictureProvider);
            });
        }

        private void OnCollectPrizeRequested()
        {
            var completedTournament = TournamentCampaignService.CompletedTournamentService;
            // If there is no completed tournament the flag stays unset, so a later press can try
            // again.
            if (_isCollecting || completedTournament == null)
            {
                return;
            }
            _isCollecting = true;
            SFXManager.Play("TapClick");
            // The button is disabled before the request, so a tap during it cannot start a second
            // collection. It is not re-enabled in this class.
            TournamentPrizeMediatedView.SetConfirmButtonInteractable(false);
            completedTournament.CollectTrialPrize()
                .Then(prize =>
                {
                    // A null prize means there is nothing to report or animate, so the page
                    // finishes at once.
                    if (prize == null)
                    {
                        Finish();
                        return;
                    }
                    ReportPrizeCollect(completedTournament, TrialTypes.Tournament);
                    // Finish waits on the effects promise, so the closed signal fires only after
                    // the prize effects complete.
                    SpawnMultiplePrizeFX(prize).Then(() => Finish());
                })
                .Catch(exception =>
                {
                    // Finish runs before the popup is dispatched, so the page is reported closed
                    // first.
                    Finish();
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
                });
        }

        private void Finish()
        {
            // Undoes the RegisterBack made in OnEnabled.
            BackManager.UnregisterBack(TournamentPrizeMediatedView);
            TournamentPrizeCollectClosedSignal.Dispatch();
        }
    }
}
