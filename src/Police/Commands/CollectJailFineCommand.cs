/*
 * Collects the jail fines the player has earned by asking the server, then applies the reply. It
 * sets the player's resources from the server's totals, clears the pending fine amount, shows the
 * gain at the police station tile, records analytics and announces the collection. Retain and
 * Release keep the command alive until the request settles.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Communication;
using BoardKings.Police.Signals;
using BoardKings.ResourcesIndication;
using strange.extensions.command.impl;

namespace BoardKings.Police.Commands
{
    public class CollectJailFineCommand : Command
    {
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public JailFineCollectedSignal JailFineCollectedSignal { get; private set; }

        public override void Execute()
        {
            Retain();

            // Release runs in Finally, so the command is freed whether the request succeeds or
            // fails; the handler runs only on success.
            GameServerMediatorService
                .RequestCollectJailFine()
                .Then(OnJailFineCollected)
                .Finally(Release);

        }

        private void OnJailFineCollected(ServerResponseCollectJailFine serverResponseCollectJailFine)
        {
            // Overwrites local resources with the server's current totals instead of adding the
            // gain.
            ResourcesModel.SetPlayerResources(serverResponseCollectJailFine.CurrentResources);
            
            // Pending fines are zeroed before the data-changed signal, so listeners see the
            // cleared value.
            PlayerModel.JailFinesReceived = BKResource.Zero;
            PlayerDataChangedSignal.Dispatch();

            // The gain is shown in the world at the first police building and is not animated to
            // the UI.
            BuildingTileData policeStationTile = BoardModel.GetFirstBuildingByType(BuildingType.Police);
            var resourcesIndicationContext = new ResourceIndicationContext()
            {
                WorldPosition = policeStationTile.Position,
                AnimateToUI = false
            };

            ResourcesIndicationService.IndicateResources(serverResponseCollectJailFine.GainedJailFineResources,
                resourcesIndicationContext);

            ReportToAnalytics(serverResponseCollectJailFine);

            JailFineCollectedSignal.Dispatch();
        }

        private void ReportToAnalytics(ServerResponseCollectJailFine serverResponseCollectJailFine)
        {
            long gainedJailFineResourceTypes =
                serverResponseCollectJailFine.GainedJailFineResources.Keys;
            var analyticsEvent = new BKAnalyticsEventCollectFine(gainedJailFineResourceTypes);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);

            // The gained resources are also added to this session's earnings.
            BKAnalyticsManager.SessionStatistics.AddEarnings(serverResponseCollectJailFine.GainedJailFineResources);
        }
    }
}
