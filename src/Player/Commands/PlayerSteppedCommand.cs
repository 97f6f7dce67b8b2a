/*
 * Applies one step of a player's walk: it credits the resources earned on the step and records the
 * new path tile index on the player model. Then, only on the player's own board and during an
 * analytics session, it reports what was earned on piggy bank and town hall tiles. Each handler
 * splits on whether the step ends the walk. A landing adds to the land total and sends a session
 * event tagged with the card context's trigger. A pass only adds to the pass total.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using strange.extensions.command.impl;

namespace BoardKings.Player.Commands
{
    /// <summary>
    /// Handles a player arrived a tile.
    /// </summary>
    public class PlayerSteppedCommand : Command
    {
        #region Properties

        [Inject] public IPlayerModel PlayerModel { get; private set; }

        [Inject] public IResourcesModel ResourcesModel { get; private set; }

        [Inject] public IBoardModel BoardModel { get; private set; }

        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject] public Cards.Context.CardContext CardContext { get; private set; }

        /// <summary>
        /// The step being processed; its ResourceEarned, PathTileIndex, BuildingType and IsLastStep
        /// drive every action below.
        /// </summary>
        [Inject]
        public PlayerStepMoveData ParamPlayerStepMoveData { get; private set; }

        #endregion

        public override void Execute()
        {
            // Resources and position are updated before the board and session check, so they apply
            // on any board and outside a session; only the analytics is gated.
            ResourcesModel.ModifyResources(ParamPlayerStepMoveData.ResourceEarned);
            PlayerModel.CurrentOnBoardIndex = ParamPlayerStepMoveData.PathTileIndex;
            
            if (!BoardModel.IsOwnBoard || !BKAnalyticsManager.IsInSession)
            {
                return;
            }

            // Any building type other than these two sends no analytics.
            switch (ParamPlayerStepMoveData.BuildingType)
            {
                case BuildingType.PiggyBank:
                    HandlePiggyBankStepping();
                    break;
                case BuildingType.TownHall:
                    HandleTownHallStepping();
                    break;
            }
        }

        private void HandleTownHallStepping()
        {
            int gemsEarned = ParamPlayerStepMoveData.ResourceEarned.PremiumCurrency;

            // Only the final step of a move counts as landing; every earlier step over a town hall
            // counts as a pass.
            if (ParamPlayerStepMoveData.IsLastStep)
            {
                BKAnalyticsManager.SessionStatistics.IncrementTotalGemsEarnedTownHallLand(gemsEarned);
                var complexEvent = new BKAnalyticsEventTownHallLand(gemsEarned, CardContext.GetAnalyticsTriggeredBy());
                BKAnalyticsManager.SendSessionEvent(complexEvent);
            }
            else
            {
                BKAnalyticsManager.SessionStatistics.IncrementTotalGemsEarnedTownHallPass(gemsEarned);
            }
        }

        private void HandlePiggyBankStepping()
        {
            // Piggy bank earnings are read from the resource's Keys field and reported as coins.
            long coinsEarned = ParamPlayerStepMoveData.ResourceEarned.Keys;

            if (ParamPlayerStepMoveData.IsLastStep)
            {
                BKAnalyticsManager.SessionStatistics.IncrementTotalCoinsEarnedPiggyBankLand(coinsEarned);
                var complexEvent = new BKAnalyticsEventPiggyBankLand(coinsEarned, CardContext.GetAnalyticsTriggeredBy());
                BKAnalyticsManager.SendSessionEvent(complexEvent);
            }
            else
            {
                BKAnalyticsManager.SessionStatistics.IncrementTotalCoinsEarnedPiggyBankPass(coinsEarned);
            }
        }
    }
}
