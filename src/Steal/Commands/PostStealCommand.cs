/*
 * Ends a steal by reading the server result stored in StealContext and adding the gained
 * resources. It shows them at the player's current board tile and updates the king model. It then
 * signals that the steal flow ended and sends the steal-end analytics event.
 * StealContext.ServerResponseSteal must be set beforehand.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.ResourcesIndication;
using BoardKings.Steal.Context;
using BoardKings.Steal.Signals;
using BK.FriendConnector;
using strange.extensions.command.impl;

namespace BoardKings.Steal.Commands
{
    public class PostStealCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }

        public override void Execute()
        {
            var serverResponseSteal = StealContext.ServerResponseSteal;
            ResourcesModel.ModifyResources(serverResponseSteal.GainedResources);

            var boardIndex = PlayerModel.CurrentOnBoardIndex;
            var pathTile = BoardModel.GetPathTile(boardIndex);
            // The resources are shown in the world at the tile's position without animating toward
            // the UI.
            var context = new ResourceIndicationContext
            {
                WorldPosition = pathTile.Position,
                AnimateToUI = false
            };
            ResourcesIndicationService.IndicateResources(serverResponseSteal.GainedResources, context);
            
            // The king and the roll count come straight from the response; each update dispatches
            // the model's own signal.
            KingStealModel.UpdateKing(serverResponseSteal.CarrotKingPlayer);
            KingStealModel.UpdateRollsToUnlock(serverResponseSteal.RollsToUnlockKing);

            StealFlowEndedSignal.Dispatch();
            ReportAnalyticsStealEnd();
        }

        /// <summary>
        /// foundKing is true only when the response names a king index equal to the selection; for
        /// example, selected 2 with KingPlayerIndex 2 gives true, and a null king index gives
        /// false.
        /// </summary>
        private void ReportAnalyticsStealEnd()
        {
            var selectedIndex = StealContext.SelectedIndex;
            var foundKing = false;
            if (StealContext.ServerResponseSteal.KingPlayerIndex != null)
            {
                foundKing = StealContext.ServerResponseSteal.KingPlayerIndex.Value == selectedIndex;
            }

            // The victim is the entry at the selected index. The travel type is Friend when the
            // friends service lists that player, otherwise Random.
            var steelingPlayer = StealContext.ServerResponseSteal.VictimsPlayers[selectedIndex];
            var gainedResources = StealContext.ServerResponseSteal.GainedResources;
            var travelType = FriendsManagementService.IsFriend(steelingPlayer) ? TravelType.Friend : TravelType.Random;
            var eventStealEnd = new BKAnalyticsEventStealEnd(StealContext.StealId, selectedIndex, foundKing, gainedResources, steelingPlayer, travelType);
            BKAnalyticsManager.SendSessionEvent(eventStealEnd);
            // Raising the session steal count here is what gives the next steal a higher StealId
            // in PreStealCommand.
            if (BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.SessionStatistics.IncrementStealCount();
            }
        }
    }
}
