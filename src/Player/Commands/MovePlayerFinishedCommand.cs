/*
 * Resolves where a normal move ended on the player's own board, using the server's dice-throw
 * response. Execute clears the moving and card-move flags and records landmark analytics. It then
 * branches on the landed building type to start travel, the vending machine, the steal flow or
 * police handling. After that it takes back an occupied building, loads any new quests and finally
 * signals that the landed building's data changed. The building index comes from the path tile at
 * the player's current board index, so the player model must already hold the final position.
 */
namespace BoardKings.Player.Commands
{
    using BK.FriendConnector;
    using BoardKings.Analytics;
    using BoardKings.Analytics.Events;
    using BoardKings.Analytics.Events.Landmarks;
    using BoardKings.Board;
    using BoardKings.Building;
    using BoardKings.Building.Signals;
    using BoardKings.Cards.Context;
    using BoardKings.Economy;
    using BoardKings.Gatcha;
    using BoardKings.Gatcha.Signals;
    using BoardKings.GUI.ResourceChangeIndicator;
    using BoardKings.GUI.ResourceChangeIndicator.Signals;
    using BoardKings.Landmarks;
    using BoardKings.Mingleboard.Data;
    using BoardKings.Path.Data;
    using BoardKings.Player.Remote.Signals;
    using BoardKings.Police;
    using BoardKings.Police.Signals;
    using BoardKings.Quests;
    using BoardKings.Quests.Signals;
    using BoardKings.ResourcesIndication;
    using BoardKings.Steal.Signals;
    using BoardKings.TrainSystem.Signals;
    using MideRel.Extensions;
    using UnityEngine;
    using strange.extensions.command.impl;
    using BoardKings.Dice.Communication;

    public class MovePlayerFinishedCommand : Command
    {
        /// <summary>
        /// Sent in the police landing event when the server returned a single new cop position;
        /// otherwise null is sent.
        /// </summary>
        private const string COPS_SUMMONED_TRUE = "1";

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public CardContext CardContext { get; private set; }

        [Inject]
        public StartTravelToRemoteBoardTrainSequenceSignal StartTravelToRemoteBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }

        [Inject]
        public ShowGatchaSignal ShowGatchaSignal { get; private set; }

        [Inject]
        public StartStealFlowSignal StartStealFlowSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }

        [Inject]
        public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTilesSignal { get; private set; }

        [Inject]
        public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; set; }

        [Inject]
        public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        public override void Execute()
        {
            // Clears the flag that MovePlayerCommand sets when it dispatches the move.
            this.PlayerModel.IsMoving = false;

            // BuildingTiles is indexed by the building index linked to the player's current path
            // tile.
            byte buildingIndex = GetBuildingIndex();
            BuildingData buildingData = BoardModel.BuildingTiles[buildingIndex].BuildingData;

            // Cleared on any landing, so the card flag applies to a single move only.
            if (CardContext.IsCurrentMoveFromCard)
            {
                CardContext.IsCurrentMoveFromCard = false;  
            }

            // Landmark analytics run for any building that has a landmark id, separate from the
            // switch below.
            HandleLandingOnLandmark(buildingData);

            // Other building types only go through the shared steps after the switch.
            switch (ParamServerResponseDiceThrow.LandedBuilding)
            {
                case BuildingType.Airport:
                    // An airport landing starts the train travel sequence with the server's random
                    // destination and revenge list.
                    var data = new TravelToRemoteBoardData
                    {
                        RandomTarget = ParamServerResponseDiceThrow.RandomDestination,
                        RevengeList = ParamServerResponseDiceThrow.RevengeList,
                    };
                    StartTravelToRemoteBoardTrainSequenceSignal.Dispatch(data);
                    break;
                case BuildingType.Gatcha:
                    // The vending machine opens only when it has slots.
                    if (!VendingMachineModel.MachineSlots.IsNullOrEmpty())
                    {
                        this.StartGatcha();
                    }

                    break;
                case BuildingType.CarrotKing:
                    StartSteal();
                    break;
                case BuildingType.Police:
                    HandlePoliceLanding();
                    break;
            }

            // An occupied building is taken back on landing. The occupier is cleared before the
            // signal, and the score delta is shown as a population indicator and applied to the
            // owner's score.
            if (buildingData.OccupiedBy != null)
            {
                // The previous occupier is kept for the signal and the analytics after the field
                // is cleared.
                BasePlayer previousOccupiedBy = buildingData.OccupiedBy;
                buildingData.OccupiedBy = null;
                this.BuildingTakenBackSignal.Dispatch(buildingIndex, previousOccupiedBy);
                Vector3 pos = BoardModel.BuildingTiles[buildingIndex].Position;
                ResourceIndicationContext context = new ResourceIndicationContext
                {
                    ResourceType = ResourceType.Population,
                    ResourceAmount = ParamServerResponseDiceThrow.BoardOwnerScoreDelta,
                    WorldPosition = pos
                };

                this.ResourcesIndicationService.IndicateResources(context);

                this.ModifyCurrentBoardOwnerScoreSignal
                    .Dispatch(ParamServerResponseDiceThrow.BoardOwnerScoreDelta);

                this.ReportAnalyticsTakeBack(buildingIndex, buildingData, previousOccupiedBy);
            }

            // New quests go to the quest model only when the server sent a non-empty list.
            if (!ParamServerResponseDiceThrow.NewQuests.IsNullOrEmpty())
            {
                this.QuestModel.SetBuildingUpgradeData(ParamServerResponseDiceThrow.NewQuests, false);
            }

            // Sent for every landing, as the last step, after all the changes above.
            this.BuildingDataChangedSignal.Dispatch(buildingIndex);
        }

        private void HandleLandingOnLandmark(BuildingData buildingData)
        {
            // Returns when the building has no landmark id, and below when the service has no data
            // for that id.
            if (buildingData.LandmarkId == null)
            {
                return;
            }

            Landmark landmark = LandmarkService.GetLandmarkData((int)buildingData.LandmarkId);

            if (landmark == null)
            {
                return;
            }

            var tile = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex);
            // The event carries only the keys and energy of the landmark gain, while the session
            // statistics get the full gain.
            long coins = ParamServerResponseDiceThrow.LandmarkGainedResources.Keys;
            int energyGained = ParamServerResponseDiceThrow.LandmarkGainedResources.Energy;

            var landmarkLandAnalytics = new BKAnalyticsEventLandmarkLand(
                landmark.Data.AnalyticsName,
                landmark.Data.BonusType,
                tile.PathTileIndex,
                GetBuildingIndex(),
                coins,
                energyGained);

            BKAnalyticsManager.SendSessionEvent(landmarkLandAnalytics);
            BKAnalyticsManager.SessionStatistics.AddResourcesOnLandmarkLand(ParamServerResponseDiceThrow.LandmarkGainedResources);
        }

        private byte GetBuildingIndex()
        {
            PathTileViewData pathTileViewData = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex);
            // Returns the building index linked to the path tile, not the path tile's own index.
            return pathTileViewData.PathTile.LinkedBuildingIndex;
        }

        private void HandlePoliceLanding()
        {
            // A single cop is sent only when a single position is set and the list is empty; a
            // non-empty list always goes the multiple-cop way, and when neither is present no cop
            // is sent.
            if (ParamServerResponseDiceThrow.NewCopPosition != null && ParamServerResponseDiceThrow.NewCopPositions.IsNullOrEmpty())
            {
                var context = new DispatchPoliceToTileSignalContext
                {
                    PathTileIndex = ParamServerResponseDiceThrow.NewCopPosition.Value,
                    CopType = CopType.RegularCop,
                };
                DispatchPoliceToTileSignal.Dispatch(context);
            }
            else if (!ParamServerResponseDiceThrow.NewCopPositions.IsNullOrEmpty())
            {
                this.DispatchMultiplePoliceToTilesSignal.Dispatch(ParamServerResponseDiceThrow.NewCopPositions);
            }

            // A non-zero fine is applied, reported and shown at the first Police building's
            // position without animating to the UI.
            BKResource fineResource = ParamServerResponseDiceThrow.GainedJailFineResources;

            if (!fineResource.IsZero)
            {
                ResourcesModel.ModifyResources(ParamServerResponseDiceThrow.GainedJailFineResources);
                ReportAnalyticsCollectFine();

                var buildingTileData = BoardModel.GetFirstBuildingByType(BuildingType.Police);

                ResourceIndicationContext context = new ResourceIndicationContext
                {
                    WorldPosition = buildingTileData.Position,
                    AnimateToUI = false,
                };
                this.ResourcesIndicationService.IndicateResources(ParamServerResponseDiceThrow.GainedJailFineResources, context);
            }

            // The police landing event is sent whether or not a fine was collected.
            ReportAnalyticsPoliceLand();
        }

        private void StartSteal()
        {
            // The steal flow starts only when no rolls remain before the king unlocks and the
            // server sent skins.
            if (ParamServerResponseDiceThrow.RollsToUnlockKing > 0 || ParamServerResponseDiceThrow.CarrotKingSkins == null)
            {
                return;
            }

            StartStealFlowSignal.Dispatch(ParamServerResponseDiceThrow.CarrotKingSkins);
        }

        private void StartGatcha()
        {
            ShowGatchaSignal.Dispatch(OpenVendingMachineSourceType.Land);
        }

        private void ReportAnalyticsTakeBack(byte buildingIndex, BuildingData buildingData, BasePlayer previousOccupier)
        {
            // The path tile index for the event is looked up from the building index and narrowed
            // to a byte.
            PathTileViewData pathTile = BoardModel.GetPathTileByBuildingId(buildingIndex);

            // The takeback is tagged Friend when the previous occupier is a friend, otherwise
            // Random.
            TravelType travelType = FriendsManagementService.IsFriend(previousOccupier)
                ? TravelType.Friend
                : TravelType.Random;

            var analyticsEvent = new BKAnalyticsEventTakeBack(
                buildingData.Level,
                (byte)pathTile.PathTileIndex,
                buildingIndex,
                BuildingUtils.GetBuildingTypeForAnalytics(buildingData),
                previousOccupier.PublicPlayerId, travelType);

            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        private void ReportAnalyticsCollectFine()
        {
            var analyticsEvent = new BKAnalyticsEventCollectFine(ParamServerResponseDiceThrow.GainedJailFineResources.Keys);

            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        private void ReportAnalyticsPoliceLand()
        {
            var analyticsEvent = new BKAnalyticsEventPoliceLand(
                ParamServerResponseDiceThrow.NewCopPosition != null ? COPS_SUMMONED_TRUE : null,
                CardContext.GetAnalyticsTriggeredBy());

            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }
    }
}
