/*
 * Keeps the current layout quest and its quest-item tile list in step with dice-throw and
 * layout-transition server responses, and announces changes through three signals it owns.
 * Dice-throw signals and quest-model changes, hooked up in PostConstruct, feed SetLayoutQuest,
 * SetQuestItems and HandleDiceThrow, which change the quest and dispatch changed or shuffle
 * signals. A saved cutscene-seen flag decides whether a new quest is applied at once or first
 * shown through a scripted cutscene. That cutscene is deferred while the player is engaged.
 * RequestBuyQuestItems and RequestLayoutTransition call the server and apply the results to
 * resources, board, score and quests, and the transition request then runs the transition
 * sequence.
 */
#region USINGS

using System.Collections.Generic;
using System.Linq;

using BoardKings.Analytics;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Cutscenes.Action;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.LayoutTransition;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.DependencyBunnies;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.TrainSystem;

using MideRel.Extensions;
using MideRel.SaveManger;

using RSG;

using UnityEngine;

using strange.extensions.signal.impl;

#endregion USINGS

namespace BoardKings.Layouts
{
    #region CLASSES

    public class LayoutQuestService : IDisplayBorrower, ILayoutQuestService, ILayoutQuestServiceUpdator
    {
        #region CONSTANTS

        /// <summary>
        /// Storage key for the cutscene-seen flag, read as an int in PostConstruct and written as a
        /// bool by SetCutsceneSeen.
        /// </summary>
        private const string WAS_CUTSCENE_SEEN = "LayoutQuestCutsceneWasSeen";
        /// <summary>
        /// Added to a look-at point to place the camera above and to the side of it; both the mayor
        /// shot and the brick shot use it.
        /// </summary>
        private readonly Vector3 ZOOM_CAMERA_OFFSET = new Vector3(-10.0f, 10.0f, 5.0f);
        private readonly Vector3 NEW_MAYOR_OFFSET = new Vector3(-0.75f, 0, 0);
        private readonly float NEW_MAYOR_JUMP_DELAY = 0.5f;
        private readonly float NEW_MAYOR_JUMP_DURATION = 0.6f;
        private readonly float SHOW_BRICK_DELAY = 1.0f;

        #endregion CONSTANTS

        /// <summary>
        /// Created per instance; the public properties below hand out these same objects.
        /// </summary>
        private Signal _layoutQuestStartedSignal = new Signal();
        private Signal _layoutQuestItemsShuffleSignal = new Signal();
        private Signal _layoutQuestChangedSignal = new Signal();

        [Inject]
        public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }

        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public CleanQuestsSignal CleanQuestsSignal { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public ICutsceneSystem CutsceneSystem { get; private set; }

        [Inject]
        public IPlayerEngagementService EngagementService { get; private set; }

        /// <summary>
        /// Set on every SetLayoutQuest call, including calls that return early or defer the quest,
        /// so it can differ from LayoutQuest until the quest is actually applied.
        /// </summary>
        public BaseQuestData CachedLayoutQuest { get; private set; }

        /// <summary>
        /// Changed only through UpdateLayoutQuest.
        /// </summary>
        public BaseQuestData LayoutQuest
        {
            get { return _layoutQuest; }
        }

        public bool LayoutQuestEnabled
        {
            // False when no quest is set, so callers need no separate null check.
            get { return LayoutQuest != null && LayoutQuest.Enabled; }
        }

        public Signal LayoutQuestItemsShuffleSignal
        {
            get { return _layoutQuestItemsShuffleSignal; }
        }

        public Signal LayoutQuestStartedSignal
        {
            get { return _layoutQuestStartedSignal; }
        }

        public Signal LayoutQuestChangedSignal
        {
            get { return _layoutQuestChangedSignal; }
        }

        /// <summary>
        /// The getter never returns null: a missing list is replaced by a new empty one, which is
        /// kept.
        /// </summary>
        public List<int> QuestItemsDistribution
        {
            get
            {
                if (_layoutQuestTiles == null)
                {
                    _layoutQuestTiles = new List<int>();
                }
                return _layoutQuestTiles;
            }
            private set
            {
                // A null value is ignored when the current list is missing or empty; otherwise the
                // field becomes null and the next get yields a fresh empty list, so readers see an
                // empty list in both cases.
                if (value == null)
                {
                    if (_layoutQuestTiles == null || _layoutQuestTiles.Count == 0)
                    {
                        return;
                    }
                }
                _layoutQuestTiles = value;
            }
        }

        private BaseQuestData _layoutQuest;
        private List<int> _layoutQuestTiles;
        /// <summary>
        /// Mirrors the saved flag; true means the next quest is applied without a cutscene.
        /// </summary>
        private bool _wasCutsceneSeen;
        /// <summary>
        /// Set when tiles arrive while no shuffle is announced, so StartCutsceneSequence can
        /// dispatch that shuffle before the cutscene.
        /// </summary>
        private bool _questItemsAwaiting;
        /// <summary>
        /// Quest held back while the player is engaged; consumed by OnPlayerNoLongerEngaged.
        /// </summary>
        private PendingLayoutQuestData? _pendingQuest;

        [PostConstruct]
        public void PostConstruct()
        {
            AttackMovePlayerFinishedSignal.AddListener(UpdateLayoutItemsOnRemoteDiceThrow);
            MovePlayerFinishedSignal.AddListener(UpdateLayoutItemsOnLocalDiceThrow);
            QuestModel.ActiveProgressionQuestChanged.AddListener(OnActiveQuestProgressionUpdate);
            // A stored 1 means seen; any other value, including the default 0 passed here, means
            // not seen.
            _wasCutsceneSeen = LanviTor.Load(WAS_CUTSCENE_SEEN, 0) == 1;
        }

        private void OnActiveQuestProgressionUpdate()
        {
            // Only the first NewLayout quest is used; when there is none the current quest stays
            // as it is.
            BaseQuestData progressionQuest = QuestModel.GetFirstQuestByType(QuestType.NewLayout);
            if (progressionQuest != null)
            {
                UpdateLayoutQuest(progressionQuest, false);
            }
        }

        private void OnPlayerNoLongerEngaged()
        {
            // Unsubscribes when nothing is pending, so the listener does not linger.
            if (!_pendingQuest.HasValue)
            {
                EngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnPlayerNoLongerEngaged);
                return;
            }
            // When the player is not on the own board or is still engaged, the listener stays
            // subscribed and the check repeats on the next signal.
            if (BoardModel.IsOwnBoard && !EngagementService.IsPlayerEngaged)
            {
                StartCutsceneSequence(_pendingQuest.Value.LayoutQuest, _pendingQuest.Value.IsSilent);
                _pendingQuest = null;
                EngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnPlayerNoLongerEngaged);
            }
        }

        public void SetQuestItems(List<int> questTiles, bool silent)
        {
            // Assigned before the signal so shuffle listeners read the new tiles.
            QuestItemsDistribution = questTiles;
            if (!silent && LayoutQuestEnabled)
            {
                LayoutQuestItemsShuffleSignal.Dispatch();
            }
            else
            {
                // Example: a silent call with tiles [4, 9] sets the flag true; a null or empty
                // list sets it false and cancels an earlier held-back shuffle.
                _questItemsAwaiting = !questTiles.IsNullOrEmpty();
            }
        }

        public void SetLayoutQuest(BaseQuestData layoutQuest, bool silent, bool shouldPlayCutscene)
        {
            CachedLayoutQuest = layoutQuest;
            if (shouldPlayCutscene)
            {
                // A cutscene-driven call with no enabled quest resets the seen flag, so the next
                // enabled quest gets its cutscene, and leaves LayoutQuest unchanged.
                if (layoutQuest == null || !layoutQuest.Enabled)
                {
                    SetCutsceneSeen(false);
                    return;
                }
            }
            // Once the cutscene has been seen, the quest is applied directly whatever
            // shouldPlayCutscene says.
            if (_wasCutsceneSeen)
            {
                UpdateLayoutQuest(layoutQuest, silent);
            }
            else if (shouldPlayCutscene && !silent)
            {
                // Reached when the cutscene is unseen, wanted and the call is not silent: it plays
                // now or waits for engagement to end. In the remaining unseen cases the quest is
                // only cached, not applied.
                if (EngagementService.IsPlayerEngaged)
                {
                    _pendingQuest = new PendingLayoutQuestData { IsSilent = silent, LayoutQuest = layoutQuest };
                    // Removing before adding keeps a single subscription when several quests
                    // arrive while the player is engaged; the latest quest overwrites
                    // _pendingQuest.
                    EngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnPlayerNoLongerEngaged);
                    EngagementService.PlayerNoLongerEngagedSignal.AddListener(OnPlayerNoLongerEngaged);
                }
                else
                {
                    StartCutsceneSequence(layoutQuest, silent);
                }
            }
        }

        private void StartCutsceneSequence(BaseQuestData layoutQuest, bool silent)
        {
            // Releases a shuffle held back by an earlier silent SetQuestItems.
            if (_questItemsAwaiting)
            {
                LayoutQuestItemsShuffleSignal.Dispatch();
            }
            // Marked seen before playing, so calls arriving during the cutscene apply their quests
            // directly instead of starting another cutscene.
            SetCutsceneSeen(true);
            // Finally applies the quest whether the cutscene promise resolves or rejects.
            PlayQuestCutscene().Finally(() => UpdateLayoutQuest(layoutQuest, silent));
        }

        public IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems()
        {
            // Sends the quest's premium currency price. On success, resources and the item balance
            // come from the response rather than from local arithmetic.
            return GameServerMediatorService.RequestBuyQuestItems(LayoutQuest.Price.PremiumCurrency).Then((ServerResponseBuyQuestItems response) =>
            {
                ResourcesModel.SetPlayerResources(response.CurrentResources);
                LayoutQuest.QuestItemsBalance = response.NewQuestItemBalance;
                LayoutQuestChangedSignal.Dispatch();
            });
        }

        public IPromise<ServerResponseLayoutTransition> RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType sourceType)
        {
            // The returned promise follows only the server request and this callback; the
            // transition chain started below is not part of it.
            return GameServerMediatorService.RequestLayoutTransition().Then((ServerResponseLayoutTransition response) =>
            {
                BKAnalyticsEventLayoutMoved analyticsEvent = new BKAnalyticsEventLayoutMoved(sourceType);
                // Flags the event when the new progression level equals the multiplier's next
                // unlock level, for example both 5.
                if (MultiplierService.NextMultiplierUnlockLevel == response.PLevel)
                {
                    analyticsEvent.MultiplierAdded = true;
                }
                AnalyticsManager.SendSessionEvent(analyticsEvent);

                // Sets the level, then the score, then dispatches CleanQuestsSignal. The new
                // layout quest is set silently afterwards, so no started or changed signal fires
                // here.
                BoardModel.SetProgressionLevel(response.PLevel);
                SetPlayerScore(response);
                CleanQuestsSignal.Dispatch();

                if (!response.NewQuests.IsNullOrEmpty())
                {
                    // Null when the response has no NewLayout quest, which clears LayoutQuest.
                    BuildingUpgradeData progressionQuest = response.NewQuests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
                    UpdateLayoutQuest(progressionQuest, true);
                }
                // Prepare, play, then HandlePostTransition, each running after the previous
                // promise resolves.
                TransitionSequenceService.PrepareTransition(response.BoardExpansionState, response.StartLayoutAvailablePrizes, response.ThrowDiceResults, response.NewPlayerTilePosition)
                    .Then(TransitionSequenceService.PlaySequence)
                    .Then(() => HandlePostTransition(response));
            });
        }

        /// <summary>
        /// Builds the new-mayor cutscene from world anchors in the layout, using fallbacks where an
        /// anchor is missing, then hands a fixed ordered action list to CutsceneSystem.
        /// </summary>
        private IPromise PlayQuestCutscene()
        {
            Vector3 trainWarpPosition;
            Quaternion trainWarpRotation;
            // Without a train warp anchor, the first airport building supplies the position and
            // rotation.
            if (BoardModel.DefinitionLayout.Anchors.TrainWarp != null)
            {
                Transform trainWarpTransform = BoardModel.DefinitionLayout.Anchors.TrainWarp;
                trainWarpPosition = trainWarpTransform.position;
                trainWarpRotation = trainWarpTransform.rotation;
            }
            else
            {
                BuildingTileData airport = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
                Transform airportTransform = airport.BuildingDefinition.transform;
                trainWarpPosition = airportTransform.position;
                trainWarpRotation = airportTransform.rotation;
            }
            Vector3 mayorPosition;
            Quaternion mayorRotation;
            if (BoardModel.DefinitionLayout.Anchors.Mayor != null)
            {
                Transform mayorTransform = BoardModel.DefinitionLayout.Anchors.Mayor;
                mayorPosition = mayorTransform.position;
                mayorRotation = mayorTransform.rotation;
            }
            else
            {
                // Without a mayor anchor, the mayor spot is the world origin.
                mayorPosition = Vector3.zero;
                mayorRotation = Quaternion.identity;
            }
            Vector3 townhallPosition;
            Quaternion townhallRotation;
            if (BoardModel.DefinitionLayout.Anchors.TownhallDoors != null)
            {
                Transform townhallTransform = BoardModel.DefinitionLayout.Anchors.TownhallDoors;
                townhallPosition = townhallTransform.position;
                townhallRotation = townhallTransform.rotation;
            }
            else
            {
                // Without a townhall doors anchor, the first town hall building is used.
                BuildingTileData townhall = BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
                Transform townhallTransform = townhall.BuildingDefinition.transform;
                townhallPosition = townhallTransform.position;
                townhallRotation = townhallTransform.rotation;
            }
            // Example: a mayor anchor at (2, 0, 3) gives look-at (1.25, 0, 3) and camera position
            // (-8.75, 10, 8).
            MoveCameraData cameraData = new MoveCameraData
            {
                LookAt = mayorPosition + NEW_MAYOR_OFFSET,
                WorldPosition = mayorPosition + NEW_MAYOR_OFFSET + ZOOM_CAMERA_OFFSET
            };
            // FirstOrDefault gives 0 for an empty list, so tile 0 is still looked up even though
            // the brick shot is left out below.
            int questItemIndex = QuestItemsDistribution.FirstOrDefault();
            PathTileViewData questItemTileData = BoardModel.GetPathTile(questItemIndex);
            MoveCameraData brickCameraData = new MoveCameraData
            {
                LookAt = questItemTileData.Position,
                WorldPosition = questItemTileData.Position + ZOOM_CAMERA_OFFSET
            };
            // The list runs in order. The train arrives, then the new mayor spawns and jumps to
            // the mayor spot, and the train leaves. The old mayor then meets the new one, who
            // talks. The camera shows the first quest-item tile, if any, then resets, and the old
            // mayor walks to the town hall.
            List<CutsceneActionBase> actions = new List<CutsceneActionBase>
            {
                new PanCameraCutsceneAction(trainWarpPosition, true),
                new StopBunnyMovementCutsceneAction(DependencyBunnyType.Mayor),
                new TrainCutsceneAction(TrainCutsceneActionType.ArriveLocal, true, TrainDirectionType.Front, TrainSpeedType.Slow),
                new SpawnBunnyCutsceneAction(DependencyBunnyType.NewMayor, trainWarpPosition, trainWarpRotation),
                new HideShowBunnyCutsceneAction(DependencyBunnyType.NewMayor, true),
                new CameraFollowCutsceneAction(DependencyBunnyType.NewMayor, NEW_MAYOR_JUMP_DURATION),
                new MoveBunnyToLocationCutsceneAction(DependencyBunnyType.NewMayor, mayorPosition + NEW_MAYOR_OFFSET, mayorRotation, true, false, true, NEW_MAYOR_JUMP_DURATION),
                new MoveCameraCutsceneAction(cameraData, true),
                new TrainCutsceneAction(TrainCutsceneActionType.DepartLocal, false, TrainDirectionType.Front, TrainSpeedType.Slow),
                new MoveBunnyToBunnyCutsceneAction(DependencyBunnyType.Mayor, DependencyBunnyType.NewMayor),
                new AnimateBunnyCutsceneAction(DependencyBunnyType.NewMayor, BunnyAnimationType.Talk),
                new BunnyTalkCutsceneAction(DependencyBunnyType.NewMayor, MayorChatType.CurrentLayout, true),
                QuestItemsDistribution.IsNullOrEmpty() ? null : new MoveCameraCutsceneAction(brickCameraData, true),
                new DelayCutsceneAction(SHOW_BRICK_DELAY),
                new ResetCameraCutsceneAction(false, true),
                new AnimateBunnyCutsceneAction(DependencyBunnyType.NewMayor, BunnyAnimationType.Idle),
                new MoveBunnyToLocationCutsceneAction(DependencyBunnyType.Mayor, townhallPosition, townhallRotation, false, true)
            };
            return CutsceneSystem.PlayCutscene(actions);
        }

        private void HandlePostTransition(ServerResponseLayoutTransition response)
        {
            // New quests reach the quest model only after the sequence has played.
            if (response.NewQuests != null)
            {
                QuestModel.SetBuildingUpgradeData(response.NewQuests.ToArray(), false);
            }
            // Clearing the flag lets the next layout's quest play its cutscene.
            SetCutsceneSeen(false);
        }

        private void SetPlayerScore(ServerResponseLayoutTransition response)
        {
            // The population change is shown above the first town hall.
            BuildingTileData townHallTile = BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
            Vector3 boardTilePosition = townHallTile.Position;
            // The delta is taken before the score is overwritten. Example: server score 1200 with
            // local score 1000 shows +200.
            ResourceIndicationContext context = new ResourceIndicationContext
            {
                ResourceType = ResourceType.Population,
                ResourceAmount = response.Score - PlayerModel.Score,
                WorldPosition = boardTilePosition
            };
            PlayerModel.Score = response.Score;
            PlayerDataChangedSignal.Dispatch();
            ResourcesIndicationService.IndicateResources(context);
        }

        private void SetCutsceneSeen(bool seenCutscene)
        {
            // Skips the save when the value is unchanged.
            if (_wasCutsceneSeen == seenCutscene)
            {
                return;
            }
            _wasCutsceneSeen = seenCutscene;
            LanviTor.SaveBool(WAS_CUTSCENE_SEEN, seenCutscene, true);
        }

        private void UpdateLayoutQuest(BaseQuestData layoutQuest, bool silent)
        {
            // Read before the assignment so a change from disabled to enabled can be detected.
            bool questWasDisabled = !LayoutQuestEnabled;
            _layoutQuest = layoutQuest;
            // Example: with a previous quest of null, an enabled new quest and a non-silent call,
            // the started signal and appear event fire, followed by the changed signal. A silent
            // update fires neither.
            if (LayoutQuestEnabled && questWasDisabled && !silent)
            {
                LayoutQuestStartedSignal.Dispatch();
                AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestAppear());
            }
            if (!silent)
            {
                LayoutQuestChangedSignal.Dispatch();
            }
        }

        private void UpdateLayoutItemsOnRemoteDiceThrow(ServerResponseAttackThrowDice param)
        {
            // A non-null owned-board state sends the quest through SetLayoutQuest on the cutscene
            // path and stores the local tiles silently.
            if (param.OwnedBoardState != null)
            {
                BuildingUpgradeData progressionQuest = param.QuestList.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
                // A response without a NewLayout quest passes null, which resets the seen flag.
                SetLayoutQuest(progressionQuest, false, true);
                // Silent, so the shuffle is held through _questItemsAwaiting until a cutscene
                // starts.
                SetQuestItems(param.LocalQuestItemTiles, true);
            }
            else if (LayoutQuestEnabled)
            {
                // Otherwise, with an active quest, the balance and price are updated and the
                // mingle tiles are shuffled visibly.
                HandleDiceThrow(param.NewQuestItemBalance, param.EndLayoutQuestPrice);
                SetQuestItems(param.MingleQuestItemTiles, false);
            }
        }

        private void UpdateLayoutItemsOnLocalDiceThrow(ServerResponseDiceThrow param)
        {
            // Without an enabled quest the local tiles are not stored.
            if (!LayoutQuestEnabled)
            {
                return;
            }
            HandleDiceThrow(param.NewQuestItemBalance, param.EndLayoutQuestPrice);
            SetQuestItems(param.LocalQuestItemTiles, false);
        }

        private void HandleDiceThrow(int? newQuestItemBalance, BKResource? newLayoutQuestPrice)
        {
            bool dispatchSignal = false;
            // A null or unchanged balance skips both analytics and the balance update.
            if (newQuestItemBalance != null && newQuestItemBalance.Value != LayoutQuest.QuestItemsBalance)
            {
                dispatchSignal = true;

                // Example: a balance of 3 and a new value of 5 give 2 collected items.
                int collectedItemsCount = newQuestItemBalance.Value - LayoutQuest.QuestItemsBalance;
                AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutItemCollected(BoardModel.IsOwnBoard, collectedItemsCount));
                AnalyticsManager.SessionStatistics.AddLayoutItems(collectedItemsCount);

                LayoutQuest.QuestItemsBalance = newQuestItemBalance.Value;
                // The completion event fires only on exact equality with QuestItemsRequired.
                if (LayoutQuest.QuestItemsBalance == LayoutQuest.QuestItemsRequired)
                {
                    AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestCompleted(false, null));
                }
            }
            // Any price sent counts as a change, even one equal to the current price.
            if (newLayoutQuestPrice != null)
            {
                dispatchSignal = true;
                LayoutQuest.Price = newLayoutQuestPrice.Value;
            }
            // At most one changed signal fires per throw, even when both balance and price
            // changed.
            if (dispatchSignal)
            {
                LayoutQuestChangedSignal.Dispatch();
            }
        }

        /// <summary>
        /// Held in a nullable field, so HasValue marks whether a quest is pending.
        /// </summary>
        private struct PendingLayoutQuestData
        {
            public bool IsSilent { get; set; }
            public BaseQuestData LayoutQuest { get; set; }
        }
    }

    #endregion CLASSES
}
