/*
 * Drives the global challenge leaderboard panel from the challenge service. Open and close
 * requests arrive through the view's signals. Opening activates the view, enables its close button
 * and calls SetLeaderboardInfo; closing deactivates the view and sends a panel-close analytics
 * event. Leaderboard data is fetched asynchronously, and TryShowLeaderboard then builds the list
 * and decides whether the current player also appears in a separate info spot. A tier whose
 * GiftValuablesAmount is null counts as the no-reward tier: it is reported as invalid for the
 * list, and a player inside it, or a player who isn't eligible, is shown in the info spot instead.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Challenge;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Player;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using System.Linq;
using Utils.GUI;

namespace BoardKings.GUI.Trial.GlobalChallenge
{
    public class GlobalChallengeLeaderboardMediator : BaseTrialLeaderboardMediator<GlobalChallengeLeaderboardView>
    {
        #region Dependencies
        [Inject]
        public IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        /// <summary>
        /// The challenge service serves the base class both as the trial service and as the trial
        /// data.
        /// </summary>
        public override IPlayerTrialService TrialService
        {
            get { return ChallengeService; }
        }

        public override IPlayerTrialData TrialData
        {
            get { return ChallengeService; }
        }
        #endregion        

        #region Mediator Lifecycle
        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OpenRequestedSignal.AddListener(OnOpen);
            MediatedView.CloseRequestedSignal.AddListener(OnClose);
            // The layout is fitted to the screen once, at registration, using the padding values
            // from CanvasScreenManager.
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);

            ChallengeService.ChallengeTimerTicked += UpdateActiveTournamentTimer;
        }

        public override void OnRemove()
        {
            MediatedView.OpenRequestedSignal.RemoveListener(OnOpen);
            MediatedView.CloseRequestedSignal.RemoveListener(OnClose);

            ChallengeService.ChallengeTimerTicked -= UpdateActiveTournamentTimer;

            base.OnRemove();
        }

        protected override void OnViewEnabled()
        {
            base.OnViewEnabled();

            DisplayView();
        }

        /// <summary>
        /// The back button takes the same path as the close button, so it plays the same sounds and
        /// sends the same analytics.
        /// </summary>
        protected override void OnBackPressed()
        {
            OnClose();
        }
        #endregion

        #region Protected Methods
        protected override void DisplayView()
        {
            base.DisplayView();
            MediatedView.ShowLeaderboard();
        }

        protected override void SetLeaderboardData()
        {
            // The list is cleared and a loading indicator is shown before the request. On success
            // TryShowLeaderboard fills the list; on failure the whole panel is closed through
            // CloseUIPanelSignal, not left empty.
            MediatedView.ClearLeaderboard();
            MediatedView.SetLoadingIndicator(true);

            ChallengeService.GetLeaderboard().Then(() =>
            {
                TryShowLeaderboard();
            }).Catch(ex =>
            {
                CloseUIPanelSignal.Dispatch(UIPanelType.GlobalChallengeUI, null);
            });
        }
        #endregion

        #region Private Methods
        protected override void TryShowLeaderboard()
        {
            SetLeaderboardView(null);

            base.TryShowLeaderboard();

            var isPlayerEligibleForTrial = ChallengeService.IsPlayerEligibleForTrial;
            var isCurrentPlayerInNoRewardsTier = IsCurrentPlayerInTier(GetNoRewardsTier());
            // Three examples: an eligible player in a reward tier gives false and appears in the
            // list only; an ineligible player gives true; an eligible player in the no-reward tier
            // also gives true.
            var shouldShowPlayerInInfoSpot = !isPlayerEligibleForTrial || isCurrentPlayerInNoRewardsTier;

            // Player Info
            if (shouldShowPlayerInInfoSpot)
            {
                // The info spot shows the current player's own leaderboard entry, looked up by
                // public player id.
                var playerData = new TournamentLeaderboardItemData()
                {
                    IsCurrentPlayer = true,
                    ItemType = TournamentLeaderboardItemType.Player,
                    PlayerData = ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId)
                };

                MediatedView.SetInfoPlayer(playerData, ProfilePictureProvider, ChallengeService);
            }

            // Visibility is set in both cases, so an info spot shown earlier is hidden again when
            // it is no longer needed.
            MediatedView.SetInfoPlayerVisibility(shouldShowPlayerInInfoSpot);
        }

        private LeaderboardPositionPrize<GiftingValuablesType> GetNoRewardsTier()
        {
            {
                // The first prize entry with a null GiftValuablesAmount is taken as the no-reward
                // tier. When there is none the result is null, and IsCurrentPlayerInTier treats
                // null as "not in tier".
                return ChallengeService.Prizes.FirstOrDefault(t => t.GiftValuablesAmount == null);
            }
        }

        private bool IsCurrentPlayerInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            if (tierData == null)
            {
                return false;
            }

            // The player is matched by PublicPlayerId among the players that GetPlayersInTier
            // returns for this tier.
            return GetPlayersInTier(tierData).Find(leaderboardPlayer => PlayerModel.PublicPlayerId == leaderboardPlayer.PublicPlayerId) != null;
        }

        protected override bool IsLeaderboardTierValidForAddition(LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            return tierData.GiftValuablesAmount != null;
        }

        protected override bool IsLeaderboardItemValidForAddition(LeaderboardPlayer leaderboardPlayer, LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            var isCurrenPlayer = PlayerModel.PublicPlayerId == leaderboardPlayer.PublicPlayerId;
            // Other players are always added. The current player is added only when the tier has a
            // reward, so in the no-reward tier they appear only in the info spot.
            return !isCurrenPlayer || tierData.GiftValuablesAmount != null;
        }

        private void OnOpen()
        {
            SFXManager.Play("OpenPopup");
            // The view is activated and its close button enabled before SetLeaderboardInfo runs.
            MediatedView.gameObject.SafeSetActive(true);
            MediatedView.SetCloseButtonInteractive(true);
            SetLeaderboardInfo();
        }

        private void OnClose()
        {
            SFXManager.Play("TapClick");
            SFXManager.Play("ClosePopup");
            // The close button stays non-interactive until OnOpen enables it again.
            MediatedView.SetCloseButtonInteractive(false);
            MediatedView.gameObject.SafeSetActive(false);

            SendPanelAnalytics();
        }

        private void SendPanelAnalytics()
        {
            // The "Challenge_Leaderboard" name identifies this panel in the close event.
            var analytics = new BKAnalyticsEventGlobalChallengePanelClose("Challenge_Leaderboard");
            BKAnalyticsManager.SendSessionEvent(analytics);
        }

        #endregion
    }
}
