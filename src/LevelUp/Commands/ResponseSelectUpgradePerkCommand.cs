/*
 * Applies the server's answer to a chosen level-up perk and plays the resulting board changes in
 * order. On a failed response it logs the status, resets the camera, shows the main UI and
 * resolves the caller's promise. On success it updates the score and target building level at
 * once, then uses Promise.Sequence so each step starts only after the previous one resolves:
 * camera reset, building upgrade animation, board expansion, quests, crane expansions, final model
 * updates and resource animation. All steps read the response and perks cached in fields by
 * Execute, and the callback promise is resolved whether the chain succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GameCamera;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Layouts;
using BoardKings.LevelUp.Communication;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using strange.extensions.command.impl;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Logs;
using RSG;
using BoardKings.Police;

namespace BoardKings.LevelUp.Commands
{
    /// <summary>
    /// Handles the server response to the select perk reward.
    /// </summary>
    public class ResponseSelectUpgradePerkCommand : Command
    {
        private const string SERVER_RESPONSE_ERROR_FORMAT = "Select perk request has failed, error: {0}";
        /// <summary>
        /// Added once per quick expansion quest, so crane signals are staggered at cumulative
        /// delays of 0.6, 1.2, 1.8 and so on.
        /// </summary>
        private const float EXPANSION_CRANE_DELAY = 0.6f;

        [Inject] public SelectUpgradePerkContext SelectUpgradePerkContext { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public ILayoutQuestServiceUpdator LayoutQuestServiceUpdator { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IBoardExpansionService BoardExpansionService { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject] public IGameCameraService CameraService { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }

        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        [Inject] public IMultiplierService MultiplierService { get; private set; }

        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject] public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTilesSignal { get; private set; }
        [Inject] public QuickExpansionAvailableSignal QuickExpansionAvailableSignal { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }
        [Inject] public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; private set; }
        [Inject] public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }
        [Inject] public ILocalPlayerPoliceModel PoliceModel { get; private set; }

        /// <summary>
        /// Filled at the start of Execute; every step method reads it, so none may run before
        /// Execute.
        /// </summary>
        private ServerResponseSelectUpgradePerk _paramServerResponseSelectPerk;

        private PerkData _selectedPerk;
        /// <summary>
        /// The perk the player did not pick, kept only to report both choices to analytics.
        /// </summary>
        private PerkData _otherPerk;

        public override void Execute()
        {
            _selectedPerk = SelectUpgradePerkContext.SelectedPerk;
            _otherPerk = SelectUpgradePerkContext.OtherPerk;
            _paramServerResponseSelectPerk = SelectUpgradePerkContext.ParamServerResponseSelectPerk;

            // Any status other than OK skips every model update, so local state stays as it was
            // before the selection.
            if (_paramServerResponseSelectPerk.Result != ServerResponseStatusType.OK)
            {
                JalsaVio.Log(string.Format(SERVER_RESPONSE_ERROR_FORMAT, _paramServerResponseSelectPerk.Result), LogLevelType.Error);

                // The callback is resolved in Finally so the waiting level-up flow continues even
                // if the camera or UI step rejects.
                ZoomOutToDefaultView().Then(() =>
                {
                    SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
                })
                .Finally(() =>
                {
                    SelectUpgradePerkContext.CallbackPromise.Resolve();
                });

                return;
            }

            // Runs before the sequence, so the score indication appears while the camera steps are
            // still playing.
            SetPlayerScore();
            BoardModel.SetTargetBuildingLevel(_paramServerResponseSelectPerk.TargetLevel);

            // Method groups are passed, not invoked, so each step's checks read the models only
            // once earlier steps have finished.
            Promise.Sequence(
                RevertCameraZoom, SyncLevelUpDependency, SyncBoardExpansion, SyncNewQuests,
                SyncBoardExpansionNewBuildings, SyncFinalizeUpgrade, AnimateResourcesGained)
            .Finally(() =>
            {
                SelectUpgradePerkContext.CallbackPromise.Resolve();
            });
        }

        private IPromise RevertCameraZoom()
        {
            // Because && binds tighter than ||, this skips the zoom when the response expands the
            // board for a perk other than NewLayout, or when a building was upgraded;
            // SyncBoardExpansion and SyncLevelUpDependency then drive the camera themselves.
            if (_paramServerResponseSelectPerk.BoardExpansionState != null &&
                _selectedPerk.PerkType != UpgradePerkType.NewLayout ||
                _paramServerResponseSelectPerk.UpgradedBuildingIndex.HasValue)
                return Promise.Resolved();

            var revertPromise = ZoomOutToDefaultView();
            return revertPromise;
        }

        private IPromise AnimateResourcesGained()
        {
            // The server's totals replace the local ones for every perk type; only the animation
            // depends on the perk.
            ResourcesModel.SetPlayerResources(_paramServerResponseSelectPerk.CurrentResources);

            if (_selectedPerk.PerkType == UpgradePerkType.OneTimeResources)
            {
                var townHallData = BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
                // Starts at the town hall; keys are not animated toward the UI, while every other
                // item type is.
                ResourcesIndicationService.IndicateResources(
                    BKResourceUtils.GetPurchasedItemResources(_selectedPerk.ItemType, _selectedPerk.Amount),
                    new ResourceIndicationContext
                    {
                        AnimateToUI = _selectedPerk.ItemType != PurchaseItemType.Keys,
                        WorldPosition = townHallData.Position
                    });
            }

            return Promise.Resolved();
        }

        private IPromise SyncLevelUpDependency()
        {
            // Both the new building data and its index are needed; if either is missing no
            // building animation is played.
            if (_paramServerResponseSelectPerk.NewBuildingData == null || !_paramServerResponseSelectPerk.UpgradedBuildingIndex.HasValue)
                return Promise.Resolved();

            int buildingIndex = _paramServerResponseSelectPerk.UpgradedBuildingIndex.Value;
            BuildingData buildingData = BoardModel.GetBuildingById(buildingIndex);
            // Only level, logical level and damage state are copied into the board model's
            // building; the dispatch below makes the views react to them.
            buildingData.Level = _paramServerResponseSelectPerk.NewBuildingData.Level;
            buildingData.LogicalLevel = _paramServerResponseSelectPerk.NewBuildingData.LogicalLevel;
            buildingData.IsDamaged = _paramServerResponseSelectPerk.NewBuildingData.IsDamaged;

            var buildingTile = BoardModel.GetBuildingTileByBuildingId(buildingIndex);

            // The camera is reset first so the pan starts from the default view, and the upgrade
            // is dispatched only once the camera has stopped.
            return ZoomOutToDefaultView()
            .Then(() => PanToBuilding(buildingTile))
            .Then(() => UpgradeBuilding(buildingIndex));
        }

        private RSG.Promise PanToBuilding(BuildingTileData buildingTile)
        {
            var promise = new RSG.Promise();
            // The listener is attached before the pan is dispatched, so a stop event raised during
            // the dispatch still resolves the promise; AddOnce drops it after that first event.
            CameraService.CameraFollowingStopped.AddOnce(promise.Resolve);
            var buildingPosition = buildingTile.Position;
            CameraService.PanCameraToPosition.Dispatch(buildingPosition);
            return promise;
        }

        private RSG.Promise UpgradeBuilding(int buildingIndex)
        {
            var promise = new RSG.Promise();
            // The returned promise stays pending until the upgrade animation reports completion,
            // which holds back the rest of the sequence.
            UpgradeAnimationCompleteSignal.AddOnce(promise.Resolve);
            BuildingDataChangedSignal.Dispatch(buildingIndex);
            return promise;
        }

        private RSG.Promise ZoomOutToDefaultView()
        {
            var promise = new RSG.Promise();
            // Same pattern as PanToBuilding: subscribe once, then dispatch, and resolve when the
            // reset finishes.
            CameraService.ResetCameraToDefaultFinished.AddOnce(promise.Resolve);
            CameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            SFXManager.Play("ZoomInOutVending");
            return promise;
        }

        private IPromise SyncBoardExpansion()
        {
            if (_paramServerResponseSelectPerk.BoardExpansionState == null)
            {
                return Promise.Resolved();
            }

            // For a NewLayout perk the expansion state is not applied here, so the board is left
            // for the layout flow.
            if (_selectedPerk.PerkType == UpgradePerkType.NewLayout)
            {
                return Promise.Resolved();
            }

            // The board and the player's new tile are applied together; the sequence waits for the
            // expansion service's promise.
            return BoardExpansionService.ExpandBoard(
                _paramServerResponseSelectPerk.BoardExpansionState,
                _paramServerResponseSelectPerk.NewPlayerTilePosition
            );
        }

        private IPromise SyncNewQuests()
        {
            // Copied into an array so filtering below does not change the response's own list.
            var quests = _paramServerResponseSelectPerk.NewQuests?.ToArray();

            // remove any quick expansion quests
            if (quests != null && _paramServerResponseSelectPerk.BoardExpansionState != null)
            {
                // Quick expansion quests are left out here because SetUpCraneInDelay adds each one
                // to the quest model only when its crane finishes.
                quests = quests
                    .Where(quest => quest.QuestType != QuestType.QuickExpansion)
                    .ToArray();
            }


            // Quest item tiles are applied even when the response carries no quests.
            if (_paramServerResponseSelectPerk.LocalQuestItemTiles != null)
                LayoutQuestServiceUpdator.SetQuestItems(_paramServerResponseSelectPerk.LocalQuestItemTiles);

            if (quests == null)
                return Promise.Resolved();

            QuestModel.SetBuildingUpgradeData(quests);

            // May be null when no NewLayout quest is present; that null is passed on as is.
            var layoutQuest = quests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
            LayoutQuestServiceUpdator.SetLayoutQuest(layoutQuest);

            return Promise.Resolved();
        }

        private IPromise SyncBoardExpansionNewBuildings()
        {
            if (_paramServerResponseSelectPerk.BoardExpansionState == null)
                return Promise.Resolved();

            // Both gates must pass: an expansion happened and at least one quick expansion quest
            // came back.
            if (_paramServerResponseSelectPerk.NewQuests == null || !ContainsQuickExpansionQuests(_paramServerResponseSelectPerk.NewQuests))
                return Promise.Resolved();

            var orderedQuickExpansionQuests = GetOrderedExpansionQuests();

            float craneDelay = 0;
            var expansionPromises = new List<IPromise>();

            // Example: three quests get delays of 0.6, 1.2 and 1.8, so cranes appear one after
            // another in tile order.
            for (int i = 0; i < orderedQuickExpansionQuests.Count; i++)
            {
                var quest = orderedQuickExpansionQuests[i];

                craneDelay += EXPANSION_CRANE_DELAY;

                var expansionData = CreateBuildingExpansionData(quest);

                expansionPromises.Add(SetUpCraneInDelay(expansionData, quest, craneDelay));
            }

            // Resolves only after every crane has invoked its callback; with no quests it resolves
            // at once.
            return Promise.All(expansionPromises);
        }

        private IPromise SetUpCraneInDelay(BuildingQuickExpansionData expansionData,
            BuildingUpgradeData quest,
            float craneDelay)
        {

            var cranePromise = new Promise();

            // The signal handler must invoke Callback; until it does, the quest is not added and
            // the returned promise stays pending.
            expansionData.Callback = () =>
            {
                QuestModel.AddBuildingUpdateData(quest);
                cranePromise.Resolve();
            };

            // Only the signal is delayed; the promise is created and returned immediately.
            DelayedDispatcher.DelayedPromise(craneDelay).Then(() =>
            {
                QuickExpansionAvailableSignal.Dispatch(expansionData);
            });


            return cranePromise;
        }

        private BuildingQuickExpansionData CreateBuildingExpansionData(BuildingUpgradeData quest)
        {
            // The crane level is taken from the quest's quick recovery target level.
            var expansionData = new BuildingQuickExpansionData()
            {
                BuildingIndex = quest.BuildingIndexToUpgrade,
                CraneLevel = quest.QuickRecoveryTargetLevel
            };

            return expansionData;
        }

        private List<BuildingUpgradeData> GetOrderedExpansionQuests()
        {
            // Ordered by board tile index so cranes appear along the board's path rather than in
            // server order; OrderBy keeps server order for equal indices.
            var orderedQuickExpansionQuests = _paramServerResponseSelectPerk.NewQuests
                .Where(quest => quest.QuestType == QuestType.QuickExpansion)
                .OrderBy(quest => BoardModel.GetTileIndexByBuildingId(quest.BuildingIndexToUpgrade))
                .ToList();

            return orderedQuickExpansionQuests;
        }

        private bool ContainsQuickExpansionQuests(List<BuildingUpgradeData> newQuests)
        {
            return newQuests != null && newQuests.Any(quest => quest.QuestType == QuestType.QuickExpansion);
        }

        private IPromise SyncFinalizeUpgrade()
        {
            // These updates only write models and dispatch signals, so the step resolves
            // immediately.
            CheckNewCops();
            CheckEnergyUpdate();
            CheckCapacityUpdate();
            CheckNewPlayerPosition();
            UpdatePoliceRefreshOfferPrice();

            // NewBuildingData may be null here; the report then carries no building type.
            ReportAnalyticsLevelUp(_paramServerResponseSelectPerk.NewBuildingData, SelectUpgradePerkContext.UpgradeData);

            // Restores the main UI after the camera sequences; the failure path does the same.
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));

            return Promise.Resolved();
        }

        private void UpdatePoliceRefreshOfferPrice()
        {
            if (_paramServerResponseSelectPerk.CopOfferPrice.HasValue)
            {
                PoliceModel.PoliceRefreshOfferPrice = _paramServerResponseSelectPerk.CopOfferPrice.Value;
            }
        }

        private void SetPlayerScore()
        {
            var buildingTile = GetRelevantBuilding();
            var worldPosition = buildingTile.Position;

            var resourceIndicationContext = new ResourceIndicationContext
            {
                ResourceType = ResourceType.Population,
                ResourceAmount = _paramServerResponseSelectPerk.Score - PlayerModel.Score,
                WorldPosition = worldPosition
            };

            PlayerModel.Score = _paramServerResponseSelectPerk.Score;

            PlayerDataChangedSignal.Dispatch();

            ResourcesIndicationService.IndicateResources(resourceIndicationContext);
        }

        private BuildingTileData GetRelevantBuilding()
        {
            // Falls back to the town hall when the response names no upgraded building.
            if (_paramServerResponseSelectPerk.UpgradedBuildingIndex.HasValue)
            {
                return BoardModel.GetBuildingTileByBuildingId(_paramServerResponseSelectPerk.UpgradedBuildingIndex.Value);
            }

            return BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
        }

        private void CheckNewCops()
        {
            var newCopPositions = _paramServerResponseSelectPerk.NewCopPositions;
            if (newCopPositions != null)
            {
                DispatchMultiplePoliceToTilesSignal.Dispatch(newCopPositions);
            }
        }

        private void CheckEnergyUpdate()
        {
            // Skipped during the tutorial and when the value matches, so the data-changed signal
            // only fires on a real change.
            if (!PlayerModel.IsOnTutorial && _paramServerResponseSelectPerk.MaxEnergy != null && _paramServerResponseSelectPerk.MaxEnergy != PlayerModel.BaseMaxEnergy)
            {
                PlayerModel.BaseMaxEnergy = (int)_paramServerResponseSelectPerk.MaxEnergy;
                PlayerDataChangedSignal.Dispatch();
            }
        }

        private void CheckCapacityUpdate()
        {
            if (_paramServerResponseSelectPerk.CopCapacity.HasValue)
            {
                BoardModel.CopCapacity = _paramServerResponseSelectPerk.CopCapacity.Value;
            }

            if (_paramServerResponseSelectPerk.TownHallGemsCapacity.HasValue)
            {
                BoardModel.TownhallGemCapacity = _paramServerResponseSelectPerk.TownHallGemsCapacity.Value;
            }
        }

        private void CheckNewPlayerPosition()
        {
            if (_paramServerResponseSelectPerk.NewPlayerTilePosition.HasValue)
            {
                PlayerModel.CurrentOnBoardIndex = _paramServerResponseSelectPerk.NewPlayerTilePosition.Value;
                PlayerHardMovedSignal.Dispatch();
            }
        }

        private void ReportAnalyticsLevelUp(BuildingData buildingData, BuildingUpgradeRequestData upgradeData)
        {
            // Prices stay 0 when no upgrade request data was passed in.
            long regularPrice = 0;
            long visualPrice = 0;
            int visualPricePremium = 0;

            if (upgradeData != null)
            {
                regularPrice = upgradeData.BuildingUpgradeData.Price.Keys;
                visualPrice = upgradeData.VisualPrice.Keys;
                visualPricePremium = upgradeData.VisualPrice.PremiumCurrency;
            }

            BuildingType? type = buildingData?.Type;

            // True only when the maximum multiplier unlocks exactly at the player's own
            // progression level.
            bool maxMultiplier = MultiplierService.MaxMultiplierAvailable.UnlockLevel == BoardModel.OwnProgressionLevel;

            BKAnalyticsEventLevelUp analyticsSignal = new BKAnalyticsEventLevelUp(type, _selectedPerk, _otherPerk, maxMultiplier, regularPrice, visualPrice, visualPricePremium);
            BKAnalyticsManager.SendSessionEvent(analyticsSignal);
        }
    }
}
