/*
 * Sends one analytics session event for a police quest. The event combines the board's cop
 * capacity with the purchase outcome and the gem price from the injected parameters.
 */
namespace BoardKings.Quests.Commands
{
    using BoardKings.Analytics;
    using BoardKings.Analytics.Events;
    using BoardKings.Board;
    using strange.extensions.command.impl;

    public class SendPoliceQuestAnalyticCommand : Command
    {
        #region Injectors
        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public PoliceQuestAnalyticParams PoliceQuestAnalyticParams { get; set; }
        #endregion

        #region Core
        public override void Execute()
        {
            // Cop capacity is read from the board model at execution time, not taken from the
            // parameters.
            var policeQuestEvent = new BKAnalyticsEventPoliceQuest(BoardModel.CopCapacity, PoliceQuestAnalyticParams.DidPurchaseSuccess, PoliceQuestAnalyticParams.PriceInGems);
            BKAnalyticsManager.SendSessionEvent(policeQuestEvent);
        }
        #endregion
    }
}
