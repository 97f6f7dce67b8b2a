/*
 * Runs the lifecycle of the current board's layout mini game. On board load it disposes any
 * previous game and picks the asset matching the server's game id from the current layout. It then
 * either initializes that asset through the borrowed displayers or shows its not-available state.
 * When a dice move finishes with a layout game operation, it starts that operation on the
 * displayer; the game's result requests go to the game server, and each response is stored and
 * written into the MiniGameDataValues returned at initialization. The view's reward signals drive
 * a camera move and a timed reward animation that grants the resources. After the operation, a
 * completed non-replayable game is torn down and its not-available state is shown, deferred while
 * a reward is still animating.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Logs;
using BoardKings.Player.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Utils.DelayDispatch;
using MideRel;
using MideRel.Extensions;
using MideRel.Logs;
using MiniGames;
using RSG;
using System;
using System.Text;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class LayoutGameService : IDisplayBorrower, ILayoutGameService, ILayoutGameCommunicator
    {

        /// <summary>
        /// Argument {0} is the server's aggregated id, and {1} is the supported games as
        /// newline-separated name_variation entries.
        /// </summary>
        private const string WRONG_ID_ERROR_FORMAT = "LayoutGame: Server Expects Game Id {0}, Current Layout Supports {1}";
        private const string MISSING_SERVER_RESPONSE = "LayoutGame: Missing Server Response";
        private const float A_TO_B_INTER_TIME = 0.5f;
        private const float A_TO_B_DELAY_TIME = 2.25f;
        private const float DELAY_TILL_CAMERA_RESET = 0.5f;

        [Inject]
        public BoardDataLoadedSignal BoardLoaded { get; private set; }

        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; set; }

        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }

        /// <summary>
        /// _initialized is checked first, so this never touches _gameData after AssureGameDisposed
        /// has nulled it.
        /// </summary>
        public bool IsActive { get { return _initialized && _gameData.IsActive; } }

        private LayoutGameData _gameData;

        private bool _initialized = false;
        private bool _notAvailable = false;
        /// <summary>
        /// Set for the span of an animated ProduceReward; while it is set, HandleEndGame raises
        /// _shouldSetUpNotAvailableAfterReward instead of showing the not-available state at once.
        /// </summary>
        private bool _producingReward = false;
        private bool _shouldSetUpNotAvailableAfterReward = false;

        private MiniGameDataValues _layoutGameValues;
        private MiniGameExportData _layoutGameAsset;

        /// <summary>
        /// Holds the latest server response for PrepareForReward, ProduceReward and HandleEndGame;
        /// it is cleared after each end of game and on dispose.
        /// </summary>
        private ServerResponseLayoutGameOperation _lastResponse = null;
        /// <summary>
        /// Holds the progression from before the latest response; ReportGameEndAnalytics compares
        /// against it before HandleGameOperationRequest replaces it.
        /// </summary>
        private LayoutGameProgression _latestProgression;

        private DateTime _gameStartTime;

        [PostConstruct]
        public void PostConstruct()
        {
            BoardLoaded.AddListener(OnBoardLoaded);
            TransitionHasBegunSignal.AddListener(AssureGameDisposed);
            MovePlayerFinishedSignal.AddListener(OnMovePlayerFinished);
        }

        private void OnBoardLoaded(BoardData boardData, bool isReload)
        {
            // Disposing first means a reload, or a board without a layout game, never keeps the
            // previous game's instance or listeners.
            AssureGameDisposed();

            if (boardData.LayoutGameData == null) return;

            LayoutProvider.GetCurrentBoardLayout().Then((layout) =>
            {
                MiniGameExportData gameAsset = TryGetLayoutGameFromLayout(layout, boardData.LayoutGameData);
                // TryGetLayoutGameFromLayout falls back to layout.LayoutGame, so this is reached
                // only when that default is null too.
                if (gameAsset.IsNull())
                {
                    StringBuilder support = new StringBuilder();
                    foreach (MiniGameExportData supported in layout.SupportedLayoutGames)
                    {
                        if (!supported.IsNull())
                        {
                            support.Append(supported.name);
                            support.Append("_");
                            support.Append(supported.Variation);
                            support.AppendLine();
                        }
                    }

                    BKLoggingService.Log(WRONG_ID_ERROR_FORMAT, LogLevelType.Error, boardData.LayoutGameData.AggregatedId, support.ToString());
                    return;
                }

                if (boardData.LayoutGameData.IsActive)
                {
                    Initialize(boardData.LayoutGameData, gameAsset);
                }
                else if (!boardData.LayoutGameData.IsActive)
                {
                    SetupNotAvailableState(gameAsset);
                }
            });

        }

        /// <summary>
        /// A null or empty supported list returns the default at once. Otherwise the first non-null
        /// entry wins if its name equals the aggregated id, or if its name equals Id and its
        /// Variation matches. So an entry named like Id with the same Variation matches even when
        /// the aggregated id differs.
        /// </summary>
        private MiniGameExportData TryGetLayoutGameFromLayout(SO_LayoutConnections layout, LayoutGameData serverData)
        {
            if (layout.SupportedLayoutGames.IsNullOrEmpty())
            {
                return layout.LayoutGame;
            }

            for (int i = 0, length = layout.SupportedLayoutGames.Count; i < length; i++)
            {
                MiniGameExportData gameAsset = layout.SupportedLayoutGames[i];
                if (gameAsset.IsNull()) continue;

                if (gameAsset.name == serverData.AggregatedId ||
                    (gameAsset.name == serverData.Id && gameAsset.Variation == serverData.Variation))
                {
                    return gameAsset;
                }
            }

            // When nothing matches, the layout's default game is used rather than null.
            return layout.LayoutGame;
        }

        public void Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset)
        {
            _latestProgression = data.LayoutGameProgression;

            _gameData = data;
            _layoutGameAsset = layoutGameAsset;

            // The game displayer is borrowed inside the UI displayer's callback, so both are in
            // hand together. _initialized is set only in the innermost callback, so IsActive stays
            // false until both callbacks have run.
            DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (uiDisplayer) =>
            {
                DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (gameDisplayer) =>
                {
                    gameDisplayer.OnGameFinishedReward.AddListener(ProduceReward);
                    gameDisplayer.OnPrepareForReward.AddListener(PrepareForReward);
                    uiDisplayer.FirstTime = data.FirstExperience;

                    // The server progression and timer are written into the asset's Values before
                    // the view clones the asset; the Values returned by the view are the object
                    // that later conversions update.
                    ServerDataToLayoutDataConversion(data, layoutGameAsset.Values);
                    _layoutGameValues = gameDisplayer.Initialize(data, layoutGameAsset, uiDisplayer, BoardModel.IsOwnBoard);

                    _initialized = true;
                });
            });
        }

        public void SetupNotAvailableState(MiniGameExportData layoutGameAsset)
        {
            // With no asset or no not-available prefab this returns quietly, and _notAvailable
            // stays false, so AssureGameDisposed takes neither branch.
            if (layoutGameAsset.IsNull() || layoutGameAsset.NotAvailableState.IsNull()) return;

            DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (gameDisplayer) =>
            {
                gameDisplayer.SetUpNotAvailableState(layoutGameAsset);
                _notAvailable = true;
            });
        }

        public void StartLayoutGameOperation(LayoutGameOperation operation, int numberOfGamesCompleted)
        {
            if (!IsActive) return;

            SomethingBigHappenedService.OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.MiniGame);

            // The hit target and speed are written into _layoutGameValues before the view starts,
            // so the game reads this operation's values.
            ServerOperationToLayoutDataConversion(operation, _layoutGameValues);

            DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (displayer) =>
             {
                 // HandleEndGame runs when the mediator's promise resolves, after the UI has been
                 // switched back.
                 displayer.StartGameOperation().Then(HandleEndGame);
             });

            // ReportGameEndAnalytics measures play time from this local-clock timestamp.
            _gameStartTime = DateTime.Now;
            ReportGameStartAnalytics(numberOfGamesCompleted);
        }

        public void RequestHitOrMissOperationResult(float hitPosition, Action<ServerResponseLayoutGameOperation> callback)
        {
            HandleGameOperationRequest(callback, LayoutGameType.HitOrMiss, null, hitPosition);
        }

        public void RequestChooseOneOperationResult(int? selectionIndex, Action<ServerResponseLayoutGameOperation> callback)
        {
            HandleGameOperationRequest(callback, LayoutGameType.ChooseOne, selectionIndex, null);
        }

        private void HandleGameOperationRequest(Action<ServerResponseLayoutGameOperation> callback, LayoutGameType gameType, int? selectedIndex, float? hitPosition)
        {
            // Being offline only raises a critical popup; the request below is made either way.
            if (!ConnectivityService.IsInternetReachable)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
            }

            GameServerMediatorService.RequestLayoutGameOperation(gameType, selectedIndex, hitPosition)
                .Then(response =>
                {
                    // Order matters here. The response is stored for the reward handlers and end
                    // of game, and the values are updated for the view. Analytics are reported
                    // while _latestProgression still holds the previous progression, which is only
                    // then replaced before the caller's callback runs.
                    _lastResponse = response;
                    ServerOperationToLayoutGameDataConversion(response, _layoutGameValues);
                    ReportGameEndAnalytics(response);
                    _latestProgression = response.Progression;
                    callback.SafeInvoke(response);
                });
        }

        private void HandleEndGame()
        {
            if (_lastResponse == null)
            {
                BKLoggingService.Log(MISSING_SERVER_RESPONSE, LogLevelType.Error);
                return;
            }

            // Unfinished or replayable games stay active and keep their instance; only a completed
            // non-replayable game is torn down.
            if (_lastResponse.LayoutGameCompleted && !_lastResponse.LayoutGameReplayable)
            {
                // _gameData is the same object the board data supplied, so that object itself is
                // marked inactive.
                _gameData.IsActive = false;
                AssureGameDisposed();

                if (_producingReward)
                {
                    _shouldSetUpNotAvailableAfterReward = true;
                }
                else
                {
                    SetupNotAvailableState(_layoutGameAsset);
                }
            }

            // Clearing the response means reward signals arriving after this point log a missing
            // response instead of reusing an old prize.
            _lastResponse = null;
        }

        private void OnMovePlayerFinished(ServerResponseDiceThrow diceThrow)
        {
            if (IsActive && diceThrow.LayoutGameOperation != null)
            {
                StartLayoutGameOperation(diceThrow.LayoutGameOperation, diceThrow.NumberOfCompletedMiniGames);
            }
        }

        /// <summary>
        /// The two branches exclude each other. An initialized game unhooks its reward listeners,
        /// disposes the view and clears its state, while a not-available display only disposes the
        /// view. The first branch keeps _layoutGameAsset, which HandleEndGame and the delayed
        /// reward callback pass to SetupNotAvailableState after disposal.
        /// </summary>
        private void AssureGameDisposed()
        {
            if (_initialized)
            {
                DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (uiDisplayer) => uiDisplayer.Hide());

                DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (gameDisplayer) =>
                {
                    gameDisplayer.OnGameFinishedReward.RemoveListener(ProduceReward);
                    gameDisplayer.OnPrepareForReward.RemoveListener(PrepareForReward);
                    gameDisplayer.Dispose();
                });

                _initialized = false;
                _lastResponse = null;
                _latestProgression = null;
                _layoutGameValues = null;
                _gameData = null;
            }
            else if (_notAvailable)
            {
                _notAvailable = false;
                _layoutGameAsset = null;

                DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (gameDisplayer) =>
                {
                    gameDisplayer.Dispose();
                });
            }
        }

        /// <summary>
        /// The camera is placed at the anchor, looking along anchor.forward, with a 0.01 second
        /// move. It is not released when the move finishes, so it stays there until ProduceReward's
        /// delayed reset; a missing or zero prize, or a null anchor, leaves it untouched.
        /// </summary>
        private void PrepareForReward(Transform anchor)
        {
            if (_lastResponse == null)
            {
                BKLoggingService.Log(MISSING_SERVER_RESPONSE, LogLevelType.Error);
                return;
            }

            if (_lastResponse.Prize == null
                || _lastResponse.Prize.Prize == null
                || _lastResponse.Prize.Prize.Value.IsZero
                || anchor == null)
            {
                return;
            }

            GameCameraService.MoveCameraToPosition.Dispatch(
                new MoveCameraData {
                    WorldPosition = anchor.position,
                    LookAt = anchor.position + anchor.forward,
                    Immediate = false,
                    ReleaseCameraOnFinish = false,
                    Duration = 0.01f
                });
        }

        private void ProduceReward(Transform anchor)
        {
            if (_lastResponse == null)
            {
                BKLoggingService.Log(MISSING_SERVER_RESPONSE, LogLevelType.Error);
                return;
            }

            if (_lastResponse.Prize == null
                || _lastResponse.Prize.Prize == null
                || _lastResponse.Prize.Prize.Value.IsZero)
            {
                return;
            }

            // Without an anchor the prize is granted at once, with no animation, no flag and no
            // camera reset.
            if (anchor == null)
            {
                ResourcesModel.ModifyResources(_lastResponse.Prize.Prize.Value);
                return;
            }

            _producingReward = true;

            // The prize and position are copied into locals, so the delayed callbacks use them
            // even after _lastResponse is cleared.
            BKResource prize = _lastResponse.Prize.Prize.Value;
            Vector3 position = anchor.position;

            // Each resource type with a positive amount adds 0.5 s. For example, a prize with keys
            // and energy but no premium currency gives 1.0 s.
            float timeInBetweenResources = 0;

            if (prize.Keys > 0) timeInBetweenResources += A_TO_B_INTER_TIME;
            if (prize.PremiumCurrency > 0) timeInBetweenResources += A_TO_B_INTER_TIME;
            if (prize.Energy > 0) timeInBetweenResources += A_TO_B_INTER_TIME;

            // The timeline: the prize is shown at once at the world position without flying to the
            // UI. After timeInBetweenResources it starts flying to the UI without an indication.
            // 2.25 s after that the resources are granted and any pending not-available state is
            // set up, and 0.5 s later the camera resets. With the 1.0 s example, the grant comes
            // at 3.25 s and the reset at 3.75 s.
            DelayedDispatcher.Dispatch(() =>
            {
                DelayedDispatcher.Dispatch(() =>
                {
                    _producingReward = false;
                    ResourcesModel.ModifyResources(prize);

                    if (_shouldSetUpNotAvailableAfterReward)
                    {
                        _shouldSetUpNotAvailableAfterReward = false;
                        SetupNotAvailableState(_layoutGameAsset);
                    }

                    DelayedDispatcher.Dispatch(() =>
                    {
                        GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
                    }, DELAY_TILL_CAMERA_RESET);
                }, A_TO_B_DELAY_TIME);

                ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext
                {
                    WorldPosition = position,
                    ShowIndication = false,
                });
            }, timeInBetweenResources);

            ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext
            {
                WorldPosition = position,
                AnimateToUI = false
            });
        }

        #region DataConversions
        /// <summary>
        /// The reward is always overwritten, with Zero when there is no prize, so an earlier
        /// operation's prize never carries over.
        /// </summary>
        private void ServerOperationToLayoutGameDataConversion(ServerResponseLayoutGameOperation serverOperation, MiniGameDataValues layougGameData)
        {
            if (serverOperation.Prize != null)
            {
                if (serverOperation.Prize.Prize.HasValue)
                {
                    layougGameData.Reward = serverOperation.Prize.Prize.Value;
                }
                else
                {
                    layougGameData.Reward = BKResource.Zero;
                }
            }
            else
            {
                layougGameData.Reward = BKResource.Zero;
            }

            int damage = 0;
            // The delta goes to HighDamage or LowDamage by IsHigh; when the delta is null, damage
            // stays 0 and CurrValue equals CurrentPoints.
            if (serverOperation.PointsDelta != null)
            {
                damage = serverOperation.PointsDelta.Value;

                if (serverOperation.IsHigh)
                {
                    layougGameData.TargetData.EnemyData.DamageData.HighDamage = damage;
                }
                else
                {
                    layougGameData.TargetData.EnemyData.DamageData.LowDamage = damage;
                }
            }

            if (serverOperation.Progression != null)
            {
                // The damage is undone on CurrentPoints: non-reverse with CurrentPoints 70 and a
                // delta of 20 gives 50, and reverse gives 90.
                int current = layougGameData.TargetData.EnemyData.ProgressionData.IsReverse
                    ? serverOperation.Progression.CurrentPoints + damage
                    : serverOperation.Progression.CurrentPoints - damage;

                layougGameData.TargetData.EnemyData.ProgressionData.CurrValue = current;
                layougGameData.TargetData.EnemyData.ProgressionData.StartValue = serverOperation.Progression.StartPoints;
                layougGameData.TargetData.EnemyData.ProgressionData.TargetValue = serverOperation.Progression.EndPoints;

                ServerTimerToLayoutTimerConversion(serverOperation.Progression, layougGameData);
            }
        }

        private void ServerOperationToLayoutDataConversion(LayoutGameOperation serverData, MiniGameDataValues layoutGameData)
        {
            // Only hit-or-miss state is carried over; other operations leave the values untouched.
            if (serverData.HitOrMissState != null)
            {
                layoutGameData.UiData.IndicatorData.TargetPointPosition = serverData.HitOrMissState.HitPosition;
                layoutGameData.UiData.DifficultyData.Speed = serverData.HitOrMissState.Speed;
            }
        }

        private void ServerDataToLayoutDataConversion(LayoutGameData serverData, MiniGameDataValues layoutData)
        {
            LayoutGameProgression progression = serverData.LayoutGameProgression;
            // Without progression, the asset's values and timer keep whatever they held.
            if (progression == null) return;

            layoutData.TargetData.EnemyData.ProgressionData.StartValue = progression.StartPoints;
            layoutData.TargetData.EnemyData.ProgressionData.TargetValue = progression.EndPoints;
            layoutData.TargetData.EnemyData.ProgressionData.CurrValue = progression.CurrentPoints;

            ServerTimerToLayoutTimerConversion(serverData.LayoutGameProgression, layoutData);
        }

        private void ServerTimerToLayoutTimerConversion(LayoutGameProgression progression, MiniGameDataValues layoutData)
        {
            UiTimerData timerData = layoutData.TargetData.EnemyData.UiData.TimerData;
            // HaveTimer is set before the early return, so a missing refresh timestamp turns the
            // timer off.
            timerData.HaveTimer = progression.RefreshTimestamp.HasValue;
            if (!progression.RefreshTimestamp.HasValue) return;


            TimeSpan difference = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(ServerTimeTranslator, progression.RefreshTimestamp.Value);

            // The seconds are truncated, and the total falls back to the remaining seconds when
            // the server sends no total.
            timerData.SecondsTillRefresh = (int)difference.TotalSeconds;
            timerData.SecondsRefreshTotal = !progression.TotalRefreshTime.HasValue
                ? timerData.SecondsTillRefresh : progression.TotalRefreshTime.Value;

            // Without PointsRefresh, the whole distance between start and end is used: start 100
            // and end 0 give 100.
            timerData.RefreshPoints =
                progression.PointsRefresh.HasValue ? progression.PointsRefresh.Value :
                Mathf.Abs(progression.StartPoints - progression.EndPoints);
        }
        #endregion
        #region Analytics

        private void ReportGameStartAnalytics(int numberOfGamesCompleted)
        {
            BKAnalyticsEventLayoutGameStart gameStartEvent;

            if (_latestProgression != null)
            {
                // Reverse means start above end. Start 0, end 100, current 30 reports 70 of 100;
                // start 100, end 0, current 30 reports 30 of 100.
                bool isReverse = _latestProgression.StartPoints > _latestProgression.EndPoints;
                gameStartEvent = new BKAnalyticsEventLayoutGameStart(
                    isReverse ? _latestProgression.CurrentPoints
                              : _latestProgression.EndPoints - _latestProgression.CurrentPoints,
                    isReverse ? _latestProgression.StartPoints : _latestProgression.EndPoints,
                    numberOfGamesCompleted,
                    _gameData.AggregatedId
                );
            }
            else
            {
                gameStartEvent = new BKAnalyticsEventLayoutGameStart(
                    0,
                    0,
                    numberOfGamesCompleted,
                    _gameData.AggregatedId
                );
            }

            AnalyticsManager.SendSessionEvent(gameStartEvent);
        }

        private void ReportGameEndAnalytics(ServerResponseLayoutGameOperation response)
        {
            LayoutGameProgression progression = response.Progression;
            BKAnalyticsEventLayoutGameEnd gameEndEvent;
            BKResource? rewards = null;

            // The seconds are truncated and use the local clock, matching _gameStartTime.
            int seconds = (int)(DateTime.Now - _gameStartTime).TotalSeconds;

            if (response.Prize != null)
            {
                rewards = response.Prize.Prize;
            }

            if (progression != null)
            {
                bool isReverse = progression.StartPoints > progression.EndPoints;

                gameEndEvent = new BKAnalyticsEventLayoutGameEnd(
                    rewards,
                    seconds,
                    isReverse ? progression.CurrentPoints
                              : progression.EndPoints - progression.CurrentPoints,
                    isReverse ? progression.StartPoints : progression.EndPoints,
                    response.NumberOfCompletedMiniGames,
                    _gameData.AggregatedId,
                    _latestProgression != null ? Math.Abs(progression.CurrentPoints - _latestProgression.CurrentPoints) : 0,
                    BKAnalyticsEventLayoutGameEnd.LayoutGameTrigger.Rolls
                );
            }
            else
            {
                gameEndEvent = new BKAnalyticsEventLayoutGameEnd(
                    rewards,
                    seconds,
                    0,
                    0,
                    response.NumberOfCompletedMiniGames,
                    _gameData.AggregatedId,
                    0,
                    BKAnalyticsEventLayoutGameEnd.LayoutGameTrigger.Rolls
                );
            }

            AnalyticsManager.SendSessionEvent(gameEndEvent);

            if(rewards != null)
            {
                BKResource prize = rewards.Value;
                AnalyticsManager.SessionStatistics.AddLayoutGameEarnedPrize(prize.Keys, prize.PremiumCurrency, prize.Energy);
            }
            // The completion flag is passed so session totals can tell finished games from
            // unfinished ones.
            AnalyticsManager.SessionStatistics.AddToTotalLayoutGames(response.LayoutGameCompleted);
        }
        #endregion
    }
}
