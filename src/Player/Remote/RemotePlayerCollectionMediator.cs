/*
 * Turns real-time messages about other players on the current board into avatar views, per-player
 * queued animations and board-state changes. OnRegister subscribes the handlers to the remote
 * event service, the view and several signals, and OnRemove drops them again. Every message
 * handler first calls ValidateAndPreProcessMessage, which filters stale or foreign messages and
 * stores the sender's player data in _basePlayerByPublicId; OnPlayerViewCreated later reads that
 * data to attach an info panel. Moves and their effects are queued on the view per sender, so
 * damage, jailing, score and income changes play in order after the avatar walks. Some other
 * effects are applied as soon as the message arrives. Board creation wipes the collection,
 * registers for the new board's events and repopulates it; a transition start only wipes it.
 */
using BoardKings.Avatars;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication.Fake;
using BoardKings.Game.Session;
using BoardKings.Gatcha.Signals;
using BoardKings.GameCamera;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.UICanvas;
using BoardKings.Inventory;
using BoardKings.Landmarks;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Logs;
using BoardKings.Path;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Base;
using BoardKings.Player.Helpers;
using BoardKings.Player.Profile;
using BoardKings.Player.Remote.ActionQueue;
using BoardKings.Player.Remote.Signals;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.RemoteEventService;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.Messages.Players.Common;
using BoardKings.Mingleboard.Data;
using BoardKings.Police;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Extensions;
using MideRel.Logs;
using BoardKings.ResourcesIndication;
using BoardKings.Steal;
using BoardKings.Police.Signals;
using BoardKings.Player.Miscousy;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Themes;
using UnityEngine;
using System;

namespace BoardKings.Player.Remote
{
    /// <summary>
    /// Mediator for RemotePlayerCollectionView and the service passed as `this` to queued actions
    /// such as score, resource, jail and movement actions, so those actions can call back into it
    /// when the view's queue runs them.
    /// </summary>
    public class RemotePlayerCollectionMediator : strange.extensions.mediation.impl.Mediator, IQueuedActionService
    {
        /// <summary>
        /// Prefix for the logger that Initialize hands to the view.
        /// </summary>
        private const string LOGGING_PREFIX = "RemotePlayerCollection";
        /// <summary>
        /// Landing actions that hold the sender's action queue. OnRemotePlayerMove requests the
        /// lock and stops board-hash sending for them. When the player actually moved,
        /// GetPostMovementActions queues the release as the first post-movement action. Hash
        /// sending resumes only when the view reports that all locks have cleared.
        /// </summary>
        private static readonly HashSet<RealTimeLandingActionType> _lockingActionTypes = new HashSet<RealTimeLandingActionType> {
            RealTimeLandingActionType.Damage,
            RealTimeLandingActionType.Destroy,
            RealTimeLandingActionType.EnterJail,
            RealTimeLandingActionType.Occupy,
            RealTimeLandingActionType.IssueCop
        };

        /// <summary>
        /// Supplies the player key that RegisterToBoardEvents sends together with the player and
        /// board ids.
        /// </summary>
        [Inject]
        public ISessionModel SessionModel { get; private set; }

        /// <summary>
        /// Its ShouldSendBoardHash flag is turned off while a locking action is pending and turned
        /// back on in OnAllLocksCleared.
        /// </summary>
        [Inject]
        public IFullStateRequestHasher RequestHasher { get; private set; }

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public IPathTileStackManager PathTileStackManager { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IKingStealModel StealModel { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }

        [Inject]
        public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTilesSignal { get; private set; }

        [Inject]
        public GatchaStateChanged GatchaStateChanged { get; private set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

        [Inject]
        public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        /// <summary>
        /// Source of every remote player message handled here. It also receives the
        /// RemotePlayerCreated and RemotePlayerDisposed notifications and the board event
        /// registration.
        /// </summary>
        [Inject]
        public IBKRemoteEventService BKRemoteEventService { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }

        [Inject]
        public RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; private set; }

        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; private set; }

        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }

        [Inject]
        public BuildingDamagedSignal BuildingDamagedSignal { get; private set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IRootCameraController RootCameraController { get; private set; }

        [Inject]
        public ModifyCurrentBoardOwnerResourcesSignal ModifyCurrentBoardOwnerResourcesSignal { get; private set; }

        [Inject]
        public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; private set; }

        [Inject]
        public IAvatarInfoPanelManager AvatarInfoPanelManager { get; private set; }

        /// <summary>
        /// Shows an invisible overlay while an avatar is focused. Its hide token is kept in
        /// _overlayHideToken.
        /// </summary>
        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ILocalPlayerPoliceModel PoliceModel { get; private set; }

        [Inject]
        public IMiscousyController MiscousyController { get; private set; }

        /// <summary>
        /// The view that owns the remote avatar objects and the per-player action queues that most
        /// handlers feed.
        /// </summary>
        [Inject]
        public RemotePlayerCollectionView MediatedRemotePlayerCollectionView { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public PoliceRefreshOfferPurchasedSignal PoliceRefreshOfferPurchasedSignal { get; private set; }

        /// <summary>
        /// Player data by public id, written by ValidateAndPreProcessMessage and
        /// PopulatePlayersOnNewBoard. OnPlayerViewCreated indexes it directly, so an entry must
        /// exist before the view raises PlayerViewCreated for that id. Entries are removed when a
        /// view is disposed. The map is cleared on CleanUp and set to null in OnRemove.
        /// </summary>
        private Dictionary<string, BasePlayer> _basePlayerByPublicId;
        /// <summary>
        /// Token returned by the overlay Show call in OnAvatarPanelClick. It must be passed back to
        /// Hide and is reset to null afterwards.
        /// </summary>
        private string _overlayHideToken;
        private BoardData _previousBoardData;

        /// <summary>
        /// Runs once injection has filled the properties and gives the view a logger tagged with
        /// LOGGING_PREFIX.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedRemotePlayerCollectionView.Initialize(BKLoggingService.GetLogger(LOGGING_PREFIX));
        }

        public override void OnRegister()
        {
            base.OnRegister();
            // Created fresh on every registration, so no player data carries over from an earlier
            // registration.
            _basePlayerByPublicId = new Dictionary<string, BasePlayer>();
            BKRemoteEventService.RemotePlayerMoved.AddListener(OnRemotePlayerMove);
            BKRemoteEventService.BoardOwnerBuiltBuilding.AddListener(OnRemoteOwnerBuiltBuilding);
            BKRemoteEventService.BoardOwnerIssuedCop.AddListener(OnRemoteOwnerIssuedCop);
            BKRemoteEventService.RemotePlayerLeftJail.AddListener(OnRemotePlayerLeaveJail);
            BKRemoteEventService.RemotePlayerPaidJailFine.AddListener(OnRemotePlayerPaidJailFine);
            BKRemoteEventService.RemotePlayerStoleFromPiggyBank.AddListener(OnRemotePlayerStoleFromPiggyBank);
            BKRemoteEventService.RemotePlayerStoleCarrotKing.AddListener(OnRemotePlayerStoleCarrotKing);
            BKRemoteEventService.RemotePlayerPoliceRefresh.AddListener(OnRemotePlayerPoliceRefresh);
            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            MediatedRemotePlayerCollectionView.PlayerViewCreated += OnPlayerViewCreated;
            MediatedRemotePlayerCollectionView.DisposingPlayerView += OnPlayerViewDisposed;
            // The info panel manager positions panels with this camera. The CameraPositionUpdated
            // listener added below repositions every panel whenever the camera moves.
            AvatarInfoPanelManager.MainCamera = RootCameraController.MainCamera;
            AvatarInfoPanelManager.AvatarPanelClicked += OnAvatarPanelClick;
            GatchaStateChanged.AddListener(OnGatchaStateChanged);
            // Counterpart of the lock taken in OnRemotePlayerMove: this event turns board-hash
            // sending back on.
            MediatedRemotePlayerCollectionView.AllLocksCleared += OnAllLocksCleared;
            GameCameraService.CameraPositionUpdated.AddListener(AvatarInfoPanelManager.UpdateAllPositions);
            MediatedRemotePlayerCollectionView.SteppedOnAnotherAvatar += OnPlayerSteppedOnAnotherPlayer;
            TransitionHasBegunSignal.AddListener(OnTransitionStart);
        }

        /// <summary>
        /// Mirrors OnRegister. Per-view PlayerViewAnimated handlers are removed one by one in
        /// OnPlayerViewDisposed; DetachAll then removes any panels still attached here.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            GameCameraService.CameraPositionUpdated.RemoveListener(AvatarInfoPanelManager.UpdateAllPositions);
            MediatedRemotePlayerCollectionView.PlayerViewCreated -= OnPlayerViewCreated;
            MediatedRemotePlayerCollectionView.DisposingPlayerView -= OnPlayerViewDisposed;
            MediatedRemotePlayerCollectionView.SteppedOnAnotherAvatar -= OnPlayerSteppedOnAnotherPlayer;
            MediatedRemotePlayerCollectionView.AllLocksCleared -= OnAllLocksCleared;
            GatchaStateChanged.RemoveListener(OnGatchaStateChanged);
            BKRemoteEventService.RemotePlayerMoved.RemoveListener(OnRemotePlayerMove);
            BKRemoteEventService.BoardOwnerBuiltBuilding.RemoveListener(OnRemoteOwnerBuiltBuilding);
            BKRemoteEventService.BoardOwnerIssuedCop.RemoveListener(OnRemoteOwnerIssuedCop);
            BKRemoteEventService.RemotePlayerLeftJail.RemoveListener(OnRemotePlayerLeaveJail);
            BKRemoteEventService.RemotePlayerPaidJailFine.RemoveListener(OnRemotePlayerPaidJailFine);
            BKRemoteEventService.RemotePlayerStoleFromPiggyBank.RemoveListener(OnRemotePlayerStoleFromPiggyBank);
            BKRemoteEventService.RemotePlayerStoleCarrotKing.RemoveListener(OnRemotePlayerStoleCarrotKing);
            BKRemoteEventService.RemotePlayerPoliceRefresh.RemoveListener(OnRemotePlayerPoliceRefresh);
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
            TransitionHasBegunSignal.RemoveListener(OnTransitionStart);
            AvatarInfoPanelManager.DetachAll();
            // Any handler that still runs after removal would fail on this null map, so every
            // subscription above is removed before it.
            _basePlayerByPublicId = null;
        }

        /// <summary>
        /// Raised by the view when a walking avatar steps onto a tile occupied by another avatar.
        /// </summary>
        private void OnPlayerSteppedOnAnotherPlayer(BasePlayerView basePlayerView)
        {
            MiscousyController.SayMiscousy(basePlayerView);
        }

        private void OnAllLocksCleared()
        {
            // Board-hash sending resumes on the next request once no player queue is locked.
            BKLoggingService.Log("All locks were cleared, will send board hash to server on next request.", LogLevelType.Log);
            RequestHasher.ShouldSendBoardHash = true;
        }

        /// <summary>
        /// While the gatcha is shown, both the info panels and the remote avatars are hidden; they
        /// come back when it closes.
        /// </summary>
        private void OnGatchaStateChanged(bool gatchaShown)
        {
            AvatarInfoPanelManager.SetVisibilityToAll(!gatchaShown);
            MediatedRemotePlayerCollectionView.SetRemotePlayerVisibility(!gatchaShown);
        }

        /// <summary>
        /// Focuses the clicked avatar and covers the screen with an invisible overlay.
        /// RevertAvatarFocus is passed as the overlay's callback, and the hide token is stored for
        /// it.
        /// </summary>
        private void OnAvatarPanelClick(IAvatarInfoPanelHolder holder)
        {
            AvatarInfoPanelManager.FocusAvatarOfHodler(holder);
            LoadingOverlayManager.Show(OverlayType.Invisible, out _overlayHideToken, RevertAvatarFocus, true);
        }

        /// <summary>
        /// Called through the overlay callback and also from OnPlayerViewDisposed when the focused
        /// avatar's view goes away. Either way, it unfocuses every avatar and hides the overlay
        /// with the stored token.
        /// </summary>
        private void RevertAvatarFocus()
        {
            AvatarInfoPanelManager.UnfocusAllAvatars();
            LoadingOverlayManager.Hide(_overlayHideToken);
            _overlayHideToken = null;
        }

        /// <summary>
        /// Indexes the map directly, so a view created for an id with no stored player data throws
        /// KeyNotFoundException. After that, the info panel is attached above the avatar and
        /// follows it on every animation step. Finally, other listeners are told the avatar's
        /// transform exists.
        /// </summary>
        private void OnPlayerViewCreated(string publicId, RemotePlayerView playerView)
        {
            BasePlayer basePlayer = _basePlayerByPublicId[publicId];
            AvatarInfoPanelManager.Attach(playerView, MainUICanvas, basePlayer, ProfilePictureProvider);
            playerView.SetAvatarPanelPivot(AvatarPanelAnchorType.Top);
            playerView.PlayerViewAnimated += AvatarInfoPanelManager.GetPositionUpdateCallback(playerView);
            BKRemoteEventService.RemotePlayerCreated.Dispatch(publicId, playerView.gameObject.transform);
        }

        private void OnPlayerViewDisposed(string publicId, RemotePlayerView playerView)
        {
            // The focused avatar is unfocused first, so the overlay does not stay open for a view
            // that no longer exists.
            if (AvatarInfoPanelManager.IsFocusedAvatar(playerView))
            {
                RevertAvatarFocus();
            }
            _basePlayerByPublicId.Remove(publicId);
            // The unsubscribe works only if the manager returns a delegate equal to the one added
            // in OnPlayerViewCreated.
            playerView.PlayerViewAnimated -= AvatarInfoPanelManager.GetPositionUpdateCallback(playerView);
            AvatarInfoPanelManager.Detach(playerView);
            BKRemoteEventService.RemotePlayerDisposed.Dispatch(publicId, playerView.gameObject.transform);
        }

        /// <summary>
        /// Checks run in this order: mid-transition, wrong board, sent by the local player, then a
        /// missing player payload, which throws instead of returning false. Example: while on board
        /// B1, a message for board B2 fails the second check; VerifyMessageValidForCurrentBoard
        /// then also disposes the sender's avatar. On success, the sender's player data is stored
        /// or replaced.
        /// </summary>
        private bool ValidateAndPreProcessMessage(BaseRemotePlayerMessage message)
        {
            if (PlayerModel.IsInTransition)
            {
                BKLoggingService.Log("Ignoring remote message since player is mid transition", LogLevelType.Warn);
                return false;
            }
            if (!VerifyMessageValidForCurrentBoard(message))
            {
                BKLoggingService.Log("Discarding event message due to wrong board id. Current board: " +
                                     BoardModel.PublicBoardId + " message for board: " + message.TargetPublicBoardId,
                    LogLevelType.Warn);
                return false;
            }
            if (message.SenderPublicPlayerId == PlayerModel.PublicPlayerId)
            {
                BKLoggingService.Log("Ignoring remote message with local player's public Id", LogLevelType.Warn);
                return false;
            }
            if (message.Player == null)
            {
                throw new NotSupportedException("Got message with null player: " + message.SenderPublicPlayerId);
            }
            // Kept up to date so that a view created later for this sender, and its info panel,
            // use the newest player data.
            _basePlayerByPublicId[message.SenderPublicPlayerId] = message.Player;
            return true;
        }

        /// <summary>
        /// Subscribes the local player, identified by public id and session key, to events for the
        /// given board.
        /// </summary>
        private void RegisterToBoardEvents(BoardData data)
        {
            BKRemoteEventService.RegisterToBoardEvents(PlayerModel.PublicPlayerId, SessionModel.PlayerKey, data.PublicBoardId);
        }

        /// <summary>
        /// Runs InitPlayers as a coroutine because it has to wait a frame between cleanup and
        /// repopulation.
        /// </summary>
        private void OnBoardCreationFinished()
        {
            StartCoroutine(InitPlayers());
        }

        private IEnumerator InitPlayers()
        {
            // The old board's avatars and panels are removed before the wait, so none of them
            // survive into the new board even if a transition aborts the rest.
            CleanUp();
            yield return new WaitForFrame();
            // A transition that began during the wait means this board is being left, so no
            // registration or population happens.
            if (PlayerModel.IsInTransition)
            {
                yield break;
            }
            RegisterToBoardEvents(BoardModel.BoardData);
            PopulatePlayersOnNewBoard(BoardModel.BoardData);
            // Sent after every avatar is placed, so listeners see the full set.
            PlayerHardMovedSignal.Dispatch();
        }

        /// <summary>
        /// Builds an avatar for each listed remote player at its current tile. A null player list
        /// creates nothing, and entries with a null id or the local player's id are skipped. Jailed
        /// players are placed in jail without animation.
        /// </summary>
        private void PopulatePlayersOnNewBoard(BoardData data)
        {
            if (data.Players == null)
            {
                return;
            }
            foreach (RemotePlayerData remotePlayerData in data.Players)
            {
                if (remotePlayerData.PublicPlayerId == null)
                {
                    BKLoggingService.Log("Remote player id is null, skipping", LogLevelType.Warn);
                    continue;
                }
                if (remotePlayerData.PublicPlayerId == PlayerModel.PublicPlayerId)
                {
                    continue;
                }
                // Stored before RegisterRemotePlayer, so the data is already there if the view
                // raises PlayerViewCreated during that call.
                _basePlayerByPublicId[remotePlayerData.PublicPlayerId] = remotePlayerData;
                MediatedRemotePlayerCollectionView.RegisterRemotePlayer(remotePlayerData.PublicPlayerId,
                    remotePlayerData.CurrentTile, BoardModel.GetPathTile(remotePlayerData.CurrentTile),
                    AvatarsResourceProvider, remotePlayerData.Avatar, remotePlayerData.AvatarType,
                    remotePlayerData.AvatarSize, PathTileStackManager, ThemeAssetsProvider,
                    InventoryModel.InventoryData);
                if (remotePlayerData.IsInJail)
                {
                    MediatedRemotePlayerCollectionView.SetPlayerJailedImmediate(remotePlayerData.PublicPlayerId);
                }
            }
        }

        private void OnTransitionStart()
        {
            CleanUp();
        }

        /// <summary>
        /// Shared by board creation and transition start. It unfocuses avatars, disposes every
        /// remote view and empties the player map. Clear runs last, so any entries not removed
        /// through view disposal are dropped as well.
        /// </summary>
        private void CleanUp()
        {
            AvatarInfoPanelManager.UnfocusAllAvatars();
            MediatedRemotePlayerCollectionView.DisposeAll();
            _basePlayerByPublicId.Clear();
        }

        /// <summary>
        /// Applied as soon as the message arrives, not queued behind any avatar movement, using the
        /// cop type carried by the message.
        /// </summary>
        private void OnRemoteOwnerIssuedCop(IssueCopMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }
            DispatchPoliceToTileSignalContext dispatchPoliceToTileSignalContext = new DispatchPoliceToTileSignalContext
            {
                PathTileIndex = message.TileIndex,
                CopType = message.CopType
            };
            DispatchPoliceToTileSignal.Dispatch(dispatchPoliceToTileSignalContext);
        }

        /// <summary>
        /// Applies the board owner's build at once. When the message carries a full new board
        /// state, the board is reinitialised from it. Otherwise, only level, logical level, damage
        /// and landmark are copied onto the building at BuildingIndex. In both cases the score
        /// change, building change and police refresh are dispatched afterwards.
        /// </summary>
        private void OnRemoteOwnerBuiltBuilding(OwnerBuiltBuildingMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            // A null tile distribution leaves the current mingle tile types unchanged.
            if (message.RemoteBoardTileData != null)
            {
                BoardModel.CurrenMingleTileTypeDistribution = message.RemoteBoardTileData;
            }

            if (message.NewCopPositions != null)
            {
                DispatchMultiplePoliceToTilesSignal.Dispatch(message.NewCopPositions);
            }

            var isValidBoardState = message.NewBoardState != null;
            if (isValidBoardState)
            {
                // Board initialisation is kicked off before the data-loaded signal is dispatched
                // with the new state.
                KickOffInitializeBoardSignal.Dispatch(message.NewBoardState);
                BoardDataLoadedSignal.Dispatch(message.NewBoardState, true);
            }
            else
            {
                BuildingData buildingData = BoardModel.GetBuildingById(message.BuildingIndex);

                buildingData.Level = message.NewBuildingData.Level;
                buildingData.LogicalLevel = message.NewBuildingData.LogicalLevel;
                buildingData.IsDamaged = message.NewBuildingData.IsDamaged;
                buildingData.LandmarkId = message.NewBuildingData.LandmarkId;
            }

            ModifyCurrentBoardOwnerScoreSignal.Dispatch(message.BoardOwnerScoreDelta);
            BuildingDataChangedSignal.Dispatch(message.BuildingIndex);
            RefreshPoliceCarsSignal.Dispatch();
        }

        /// <summary>
        /// Accepts messages for the current board id or for the literal "MockBoardId". Any other
        /// target means the sender is no longer on this board, so its avatar is disposed at once,
        /// without queuing.
        /// </summary>
        private bool VerifyMessageValidForCurrentBoard(BaseRemotePlayerMessage message)
        {
            if (message.TargetPublicBoardId != BoardModel.PublicBoardId && message.TargetPublicBoardId != "MockBoardId")
            {
                MediatedRemotePlayerCollectionView.DisposeRemotePlayerImmediately(message.SenderPublicPlayerId);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queues three steps behind the sender's pending actions: the piggy bank attack, the
        /// owner's resource change, and the owner's score change, which is skipped when its delta
        /// is zero.
        /// </summary>
        private void OnRemotePlayerStoleFromPiggyBank(RemotePlayerStealPiggyBankMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }
            string remotePlayerId = message.SenderPublicPlayerId;
            QueueAttackPiggyAction(remotePlayerId);
            QueueOwnerResourceChangeAction(message);
            QueueBoardOwnerScoreChange(message);
        }

        /// <summary>
        /// The queued action gets the board model and the attack signal so it can raise the attack
        /// when the queue reaches it.
        /// </summary>
        private void QueueAttackPiggyAction(string playerId)
        {
            AttackPiggyQueueAction queuedAction = new AttackPiggyQueueAction(BoardModel, PiggyBankAttackedSignal);
            MediatedRemotePlayerCollectionView.QueueAction(playerId, queuedAction);
        }

        /// <summary>
        /// The resource delta is applied to the board owner through this service when the action
        /// runs, after the sender's earlier queued actions.
        /// </summary>
        private void QueueOwnerResourceChangeAction(BaseResourcesTransferMessage message)
        {
            BoardOwnerResourceChangeQueueAction boardOwnerInkStolenQueueAction =
                new BoardOwnerResourceChangeQueueAction(this, message.TargetPlayerResourcesDelta);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId,
                boardOwnerInkStolenQueueAction);
        }

        /// <summary>
        /// A zero score delta queues nothing. Any other value, positive or negative, is queued for
        /// the sender.
        /// </summary>
        private void QueueBoardOwnerScoreChange(BaseRemotePlayerMessage message)
        {
            if (message.BoardOwnerScoreDelta == 0)
            {
                return;
            }

            BoardOwnerScoreChangeQueueAction boardOwnerScoreChangeQueueAction =
                new BoardOwnerScoreChangeQueueAction(this, message.BoardOwnerScoreDelta);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId,
                boardOwnerScoreChangeQueueAction);
        }

        /// <summary>
        /// Defers the income update until the sender's earlier queued actions, including the move,
        /// have run; the lambda captures the message's round and max round income.
        /// </summary>
        private void QueueBoardIncomeChange(RemotePlayerMoveMessage message)
        {
            SimpleQueueAction boardOwnerScoreChangeQueueAction = new SimpleQueueAction(
                () =>
                {
                    ResourcesModel.UpdateIncome(message.RoundIncome, message.MaxRoundIncome);
                });
            
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId,
                boardOwnerScoreChangeQueueAction);
        }

        /// <summary>
        /// Applied at once, without queuing behind the sender's movement.
        /// </summary>
        private void OnRemotePlayerStoleCarrotKing(RemotePlayerStealCarrotKingMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }
            ModifyCurrentBoardOwnerResourcesSignal.Dispatch(message.TargetPlayerResourcesDelta);
        }

        /// <summary>
        /// Cop positions from the message are dispatched at once through the refresh-offer signal.
        /// </summary>
        private void OnRemotePlayerPoliceRefresh(PoliceRefreshMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }
            PoliceRefreshOfferPurchasedSignal.Dispatch(message.CopsPositions);
        }

        /// <summary>
        /// Leaving jail and paying the fine are handled the same way here: an unjail action is
        /// queued, then the score change if its delta is not zero.
        /// </summary>
        private void OnRemotePlayerLeaveJail(RemotePlayerLeaveJailMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }
            UnjailRemotePlayerQueueAction remotePlayerUnjailQueuedAction =
                new UnjailRemotePlayerQueueAction(this);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId,
                remotePlayerUnjailQueuedAction);
            QueueBoardOwnerScoreChange(message);
        }

        private void OnRemotePlayerPaidJailFine(RemotePlayerPayJailFineMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }
            UnjailRemotePlayerQueueAction remotePlayerUnjailQueuedAction =
                new UnjailRemotePlayerQueueAction(this);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId,
                remotePlayerUnjailQueuedAction);
            QueueBoardOwnerScoreChange(message);
        }

        /// <summary>
        /// Only applies on a board the local player does not own; on the own board the new
        /// distribution is ignored. Otherwise, it stores the distribution and replays the current
        /// board data through initialisation and the data-loaded signal so the tiles are rebuilt.
        /// </summary>
        private void ApplyMingleTileRegeneration(List<RemotePathTileData> newMingleTileData)
        {
            var notOwnBoard = BoardModel.IsOwnBoard == false;
            if (!notOwnBoard)
            {
                return;
            }

            BoardModel.CurrenMingleTileTypeDistribution = newMingleTileData;
            KickOffInitializeBoardSignal.Dispatch(BoardModel.BoardData);
            BoardDataLoadedSignal.Dispatch(BoardModel.BoardData, true);
        }


        /// <summary>
        /// Handles one remote move in three cases. Zero steps with an airport exit queues the
        /// avatar's removal. Zero steps otherwise places or updates the avatar at once on the start
        /// tile. One or more steps queues the walk, then the landing effects, the score change and
        /// the income update, all in that order. A lock is requested before any of these when the
        /// action type locks.
        /// </summary>
        private void OnRemotePlayerMove(RemotePlayerMoveMessage message)
        {
            if (!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            bool didLock = _lockingActionTypes.Contains(message.ActionType);

            // Mingle tile changes are applied before the lock and the movement are queued, so they
            // take effect at once.
            if (message.RemoteBoardTileData != null)
            {
                ApplyMingleTileRegeneration(message.RemoteBoardTileData);
            }

            if (didLock)
            {
                MediatedRemotePlayerCollectionView.RequestQueueLock(message.SenderPublicPlayerId);
                // Board hashes stay off while this move's effects are pending; OnAllLocksCleared
                // turns them back on.
                RequestHasher.ShouldSendBoardHash = false;
            }

            byte startTile = message.StartTile;
            byte stepCount = message.StepCount;
            // Built from the start tile and step count; for example, StartTile 10 with StepCount 3
            // gives the steps of a three-tile walk from tile 10. The last step later supplies the
            // landing tile.
            PlayerMoveData playerMoveData = PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, startTile, stepCount);
            bool didMove = message.StepCount > 0;
            // Queued rather than immediate, so the avatar is removed only after its earlier queued
            // actions.
            if (!didMove && message.ActionType == RealTimeLandingActionType.DidLeaveThroughAirPort)
            {
                SimpleQueueAction queuedAction = new SimpleQueueAction(
                () =>
                {
                    MediatedRemotePlayerCollectionView.DisposeRemotePlayerImmediately(message.SenderPublicPlayerId);
                });
                MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, queuedAction);
            }
            else if (!didMove)
            {
                MediatedRemotePlayerCollectionView.RegisterRemotePlayer(message.SenderPublicPlayerId, message.StartTile,
                    BoardModel.GetPathTile(message.StartTile), AvatarsResourceProvider, message.Player.Avatar,
                    message.Player.AvatarType, message.Player.AvatarSize, PathTileStackManager, ThemeAssetsProvider, InventoryModel.InventoryData);
            }
            else
            {
                // Shared context that the queued walk uses to move along the path, update tile
                // stacks and consult the steal model.
                TileMovementContext tileMovementContext = new TileMovementContext
                {
                    PlayerMoveData = playerMoveData,
                    BoardModel = BoardModel,
                    PathTileStackManager = PathTileStackManager,
                    StealModel = StealModel
                };
                MediatedRemotePlayerCollectionView.QueueMoveRemotePlayer(this, message.SenderPublicPlayerId, 
                    tileMovementContext, message.StartTile,
                    BoardModel.GetPathTile(message.StartTile), AvatarsResourceProvider, message.Player.Avatar,
                    message.Player.AvatarType, message.Player.AvatarSize, PathTileStackManager, ThemeAssetsProvider, InventoryModel.InventoryData);
                // Queued right after the walk, so every landing effect plays once the avatar
                // arrives.
                List<BaseQueueAction> postMovementActions = GetPostMovementActions(didLock, message, playerMoveData);
                foreach (BaseQueueAction postMovementAction in postMovementActions)
                {
                    MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, postMovementAction);
                }
                QueueBoardOwnerScoreChange(message);
                QueueBoardIncomeChange(message);
            }
        }

        /// <summary>
        /// Builds the actions that follow a walk, in queue order: the lock release if one was
        /// taken, the effect for the landing action type, the quest update and the landmark update.
        /// The landing tile is the path tile of the last move step. The police offer price is not
        /// queued; it is set while the list is built.
        /// </summary>
        private List<BaseQueueAction> GetPostMovementActions(bool didLock,
            RemotePlayerMoveMessage message, PlayerMoveData playerMoveData)
        {
            List<BaseQueueAction> result = new List<BaseQueueAction>();
            PlayerStepMoveData lastPlayerStepMoveData = playerMoveData.Steps.Last();
            int landedPathTileIndex = lastPlayerStepMoveData.PathTileIndex;
            if (didLock)
            {
                SimpleQueueAction releaseSyncLockQueuedAction = new SimpleQueueAction(
                    ()
                        => MediatedRemotePlayerCollectionView.RequestQueueRelease(message.SenderPublicPlayerId));
                result.Add(releaseSyncLockQueuedAction);
            }

            switch (message.ActionType)
            {
                // A plain move has no landing effect.
                case RealTimeLandingActionType.None:
                    break;
                // The avatar is removed after reaching the airport tile.
                case RealTimeLandingActionType.DidLeaveThroughAirPort:
                    BaseQueueAction disposePlayerQueueAction = new SimpleQueueAction(
                        ()
                            => MediatedRemotePlayerCollectionView.DisposeRemotePlayerImmediately(message.SenderPublicPlayerId));
                    result.Add(disposePlayerQueueAction);
                    break;
                // The jail action receives the final step so it can place the avatar for that
                // tile.
                case RealTimeLandingActionType.EnterJail:
                    disposePlayerQueueAction =
                        new JailRemotePlayerQueueAction(this, playerMoveData.Steps.Last());
                    result.Add(disposePlayerQueueAction);
                    break;
                // The moving player becomes the occupant of the house on the landing tile.
                case RealTimeLandingActionType.Occupy:
                    disposePlayerQueueAction = new SimpleQueueAction(
                        () =>
                            { Process3rdPartyOccupySequence(message.Player, landedPathTileIndex); });
                    result.Add(disposePlayerQueueAction);
                    break;
                case RealTimeLandingActionType.Destroy:
                    disposePlayerQueueAction = new SimpleQueueAction(
                        () =>
                            { Process3rdPartyDestroySequence(landedPathTileIndex); });
                    result.Add(disposePlayerQueueAction);
                    break;
                case RealTimeLandingActionType.Damage:
                    disposePlayerQueueAction = new SimpleQueueAction(
                        () =>
                            { Process3rdPartyDamageSequence(landedPathTileIndex); });
                    result.Add(disposePlayerQueueAction);
                    break;
                // When no cop list is sent, one regular cop goes to NewCopPosition. Otherwise,
                // every tile in the list gets a cop.
                case RealTimeLandingActionType.IssueCop:
                    disposePlayerQueueAction = new SimpleQueueAction(
                        () =>
                        {
                            if (message.NewCopPositions.IsNullOrEmpty())
                            {
                                DispatchPoliceToTile(message.NewCopPosition.Value);
                            }
                            else
                            {
                                DispatchMultiplePoliceToTile(message.NewCopPositions);
                            }
                        });
                    result.Add(disposePlayerQueueAction);
                    break;
                case RealTimeLandingActionType.ReleaseBuilding:
                    disposePlayerQueueAction = new SimpleQueueAction(
                        () =>
                            { Process3rdPartyTakeBackSequence(landedPathTileIndex); });
                    result.Add(disposePlayerQueueAction);
                    break;
                // Unknown action types add nothing and only log a warning; any lock release queued
                // above still runs.
                default:
                    BKLoggingService.Log("Don't know how to handle remote move action: " + message.ActionType,
                        LogLevelType.Warn);
                    break;
            }

            // Quest data is replaced only on the local player's own board, and only after the move
            // plays.
            if (message.NewQuests != null && BoardModel.IsOwnBoard)
            {
                BaseQueueAction getBuildingUpgradesQueueAction = new SimpleQueueAction(
                    () =>
                    {
                        QuestModel.SetBuildingUpgradeData(message.NewQuests.ToArray(), false);
                        QuestDataChangedSignal.Dispatch();
                    });
                result.Add(getBuildingUpgradesQueueAction);
            }

            // Skipped when the landmark id is unknown. Otherwise, the next collection time and the
            // interval are both copied from the message, and quest listeners are notified.
            if (message.NextCollectionUnixTimestamp != null)
            {
                BaseQueueAction collectLandmarkQueueAction = new SimpleQueueAction(
                    () =>
                    {
                        Landmark landmark = LandmarkService.GetLandmarkData(message.LandmarkId);
                        if (landmark == null)
                        {
                            return;
                        }
                        landmark.Data.NextCollectionUnixTimestamp = message.NextCollectionUnixTimestamp;
                        landmark.Data.CollectionIntervalInSeconds = message.CollectionIntervalInSeconds;
                        QuestDataChangedSignal.Dispatch();
                    });
                result.Add(collectLandmarkQueueAction);
            }

            // Set at once, before any queued action runs.
            if (message.CopOfferPrice.HasValue)
            {
                PoliceModel.PoliceRefreshOfferPrice = message.CopOfferPrice.Value;
            }

            return result;
        }

        /// <summary>
        /// Cops placed through this path are always regular cops.
        /// </summary>
        private void DispatchPoliceToTile(int pathTileIndex)
        {
            DispatchPoliceToTileSignalContext dispatchPoliceToTileSignalContext = new DispatchPoliceToTileSignalContext
            {
                PathTileIndex = pathTileIndex,
                CopType = CopType.RegularCop
            };
            DispatchPoliceToTileSignal.Dispatch(dispatchPoliceToTileSignalContext);
        }

        private void DispatchMultiplePoliceToTile(List<byte> policeTiles)
        {
            DispatchMultiplePoliceToTilesSignal.Dispatch(policeTiles);
        }


        /// <summary>
        /// Marks the landed house as occupied by the moving player and raises the takeover signal
        /// with false. Quest listeners are refreshed only on the own board.
        /// </summary>
        private void Process3rdPartyOccupySequence(BasePlayer player, int eventPathTileIndex)
        {
            Action<int, BuildingData> startMiniGameAction = (buildingIndex, buildingData) =>
            {
                buildingData.OccupiedBy = player;
                BuildingTakenOverDuringAttackSignal.Dispatch(buildingIndex, false);
                if (BoardModel.IsOwnBoard)
                {
                    QuestDataChangedSignal.Dispatch();
                }
            };
            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGameAction);
        }

        /// <summary>
        /// The previous occupant is read before OccupiedBy is cleared, so the take-back signal can
        /// report whom the building came back from.
        /// </summary>
        private void Process3rdPartyTakeBackSequence(int eventPathTileIndex)
        {
            Action<int, BuildingData> startMiniGameAction = (buildingIndex, buildingData) =>
            {
                BasePlayer originalOwner = buildingData.OccupiedBy;
                buildingData.OccupiedBy = null;
                BuildingTakenBackSignal.Dispatch(buildingIndex, originalOwner);
            };
            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGameAction);
        }

        /// <summary>
        /// A destroy marks the building damaged and resets its level to 0 before raising the
        /// signal. The building is fetched again through GetAttachedBuilding for the event tile.
        /// </summary>
        private void Process3rdPartyDestroySequence(int eventPathTileIndex)
        {
            Action<int, BuildingData> startMiniGameAction = (buildingIndex, buildingData) =>
            {
                BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(eventPathTileIndex);
                buildingTileData.BuildingData.IsDamaged = true;
                buildingTileData.BuildingData.Level = 0;
                BuildingDestroyedSignal.Dispatch(buildingIndex, false);
            };
            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGameAction);
        }

        /// <summary>
        /// Unlike destroy, damage keeps the building's level and only sets the damaged flag.
        /// </summary>
        private void Process3rdPartyDamageSequence(int eventPathTileIndex)
        {
            Action<int, BuildingData> startMiniGameAction = (buildingIndex, buildingData) =>
            {
                BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(eventPathTileIndex);
                buildingTileData.BuildingData.IsDamaged = true;
                BuildingDamagedSignal.Dispatch(buildingIndex);
            };
            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGameAction);
        }

        /// <summary>
        /// Shared gate for occupy, take-back, destroy and damage. The building attached to the
        /// landing tile is looked up, and the action runs only when that building exists and is a
        /// house. A missing or non-house building logs a warning and nothing changes.
        /// </summary>
        private void Process3rdPartyBuildingMiniGameSequence(int eventPathTileIndex,
            Action<int, BuildingData> startMiniGameAction)
        {
            int attachedBuildingId = BoardModel.GetAttachedBuildingId(eventPathTileIndex);
            BuildingData buildingById = BoardModel.GetBuildingById(attachedBuildingId);
            bool isHouse = buildingById != null && BuildingUtils.IsHouse(buildingById.Type);
            if (isHouse)
            {
                startMiniGameAction.Invoke(attachedBuildingId, buildingById);
            }
            else
            {
                BKLoggingService.Log("Cannot play mini game sequence on non-house building at tile: " + eventPathTileIndex,
                    LogLevelType.Warn);
            }
        }
    }
}
