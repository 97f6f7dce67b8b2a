using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Avatars;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.EngageButton;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Inventory;
using BoardKings.LayoutTransition.Data;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Player.Base;
using MideRel.Logs;
using BoardKings.Player.Helpers;
using BoardKings.Player.Miscousy;
using BoardKings.Player.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Themes.Signals;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Player
{
    public partial class PlayerViewMediator : strange.extensions.mediation.impl.Mediator, BoardKings.Game.DisplayManager.IDisplayer, IMainPlayerDisplayer
    {
        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public BoardKings.Board.IBoardModel  BoardModel { get; private set; }

        [Inject]
		public BoardKings.Steal.IKingStealModel StealModel { get; private set; }

        [Inject]
        public BoardKings.Game.DisplayManager.IDisplayManager DisplayManager { get; private set; }
		
		[Inject]
        public BoardKings.Avatars.IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public BoardKings.Path.IPathTileStackManager PathTileStackManager { get; private set; }

        [Inject]
        public BoardKings.Audio.SFX.ISFXManager SFXManager { get; private set; }
		
        [Inject]
        public BoardKings.EngageButton.IEngageButtonService EngageButtonService { get; private set; }

        [Inject]
        public BoardKings.Inventory.IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public BoardKings.ResourcesIndication.IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
		
		[Inject]
        public BoardKings.Board.Signals.BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
		
        [Inject]
        public BoardKings.GameCamera.IGameCameraService GameCameraService { get; private set; }
		
        [Inject]
        public BoardKings.Board.Signals.BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
        
        [Inject]
        public BoardKings.Player.Signals.PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }
        
        [Inject]
        public BoardKings.Player.Signals.ShowPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.ShowTransitionPlayerMoveSignal ShowTransitionPlayerMoveSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.JailPlayerInstantSignal JailPlayerInstantSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.JailPlayerSignal JailPlayerSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.UnJailPlayerAndStaySignal UnJailPlayerAndStaySignal { get; private set; }
        
        [Inject]
        public BoardKings.Player.Signals.UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; private set; }

        [Inject]
        public BoardKings.Gatcha.Signals.VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }

        [Inject]
        public BoardKings.Gatcha.Signals.HideGatchaSignal HideGatchaSignal { get; private set; }

        [Inject]
        public BoardKings.Gatcha.Signals.GatchaFullyHiddenSignal GatchaFullyHiddenSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.SelfFocusPlayerSignal SelfFocusPlayerSignal { get; private set; }
		
        [Inject]
        public BoardKings.Player.Signals.PlayerSteppedSignal PlayerSteppedSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.TransitionPlayerSteppedSignal TransitionPlayerSteppedSignal { get; private set; }
		
		[Inject]
        public PlayerView MediatedPlayerView { get; private set; }

        [Inject]
        public BoardKings.Game.StartupSequence.Signals.StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }
        
        
        [Inject]
        public BoardKings.Player.Signals.AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }

        
        [Inject]
        public BoardKings.Player.Signals.TransitionMovePlayerFinishedSignal TransitionMovePlayerFinishedSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.MovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.AttackMovePlayerSignal AttackMovePlayerSignal { get; private set; }


        [Inject]
        public BoardKings.Player.Signals.TransitionMovePlayerSignal TransitionMovePlayerSignal { get; private set; }

        [Inject]
        public AvatarChangeAppearanceSignal ChangeAppearanceSignal { get; private set; }

        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public TransitionBoardHasMovedSignal TransitionBoardHasMovedSignal { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        [Inject]
        public IMiscousyController MiscousyController { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        
        #region Unity lifecycle

        /// <inheritdoc />
        [PostConstruct]
        public void Initialize()
        {
            // The mediator registers with the display manager under IMainPlayerDisplayer, so Hide
            // and Show can be driven from there as well as by the gatcha signals.
            DisplayManager.RegisterDisplayer(this as IMainPlayerDisplayer);
        }
        
        /// <inheritdoc />
        public override void OnRegister()
        {
            base.OnRegister();
            
            LocalPlayerService.JumpToPathTile.AddListener(OnRequestJumpToPathTile);
            LocalPlayerService.JumpFromToWorldPositionSignal.AddListener(OnRequestJumpFromToWorldPosition);
            LocalPlayerService.JumpToWorldPositionSignal.AddListener(OnRequestJumpToWorldPosition);

            BoardCreationFinishedSignal.AddListener(OnBoardInitialized);
            ShowPlayerMoveSignal.AddListener(MovePlayerOnBoard);
            ShowTransitionPlayerMoveSignal.AddListener(MovePlayerByWorld);
            PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
            ChangeAppearanceSignal.AddListener(ReplaceAvatar);
            PlayerHardMovedSignal.AddListener(OnPlayerHardMoved);
            StartupSequenceCompleteSignal.AddListener(OnStartupAnimation);
            
            MovePlayerSignal.AddListener(OnPlayerMoveStart);
            AttackMovePlayerSignal.AddListener(OnPlayerAttackMoveStart);
            TransitionMovePlayerSignal.AddListener(OnPlayerTransitionMoveStart);
            MovePlayerFinishedSignal.AddListener(OnPlayerMoveFinished);
            AttackMovePlayerFinishedSignal.AddListener(OnPlayerAttackMoveFinished);
            TransitionMovePlayerFinishedSignal.AddListener(OnPlayerTransitionMoveFinished);
            
            SelfFocusPlayerSignal.AddListener(OnPlayerSelfFocusRequest);
            
            JailPlayerSignal.AddListener(OnShowJail);
            JailPlayerInstantSignal.AddListener(OnShowJailInstant);
            
            UnJailPlayerToHomeSignal.AddListener(HideJailAndGoHome);
            // The view's own HideJail is bound directly, so staying in place after release needs
            // no camera or travel step.
            UnJailPlayerAndStaySignal.AddListener(MediatedPlayerView.HideJail);

            VendingMachineEnterAnimationStartedSignal.AddListener(OnGatchaEnterAnimationStarted);
            HideGatchaSignal.AddListener(OnGatchaHide);
            GatchaFullyHiddenSignal.AddListener(OnGatchaHidden);
            
            MediatedPlayerView.FinishedMoveSignal.AddListener(OnFinishedPlayerMove);
            MediatedPlayerView.PlayerSteppedSignal.AddListener(OnPlayerStepped);
            MediatedPlayerView.PlayerSteppedWorldSignal.AddListener(OnPlayerSteppedWorld);
            MediatedPlayerView.PoolAvatar.AddListener(OnAvatarToPool);
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            
            TransitionBoardHasMovedSignal.AddListener(OnBoardMoved);

            MediatedPlayerView.PlayerStepAnimationFinished += OnPlayerStepAnimationFinished;

            MediatedPlayerView.SteppedOnAnotherAvatarSignal.AddListener(OnPlayerSteppedOnAnotherPlayer);
        }
        /// <inheritdoc />
        public override void OnRemove()
        {
            base.OnRemove();

            LocalPlayerService.JumpToPathTile.RemoveListener(OnRequestJumpToPathTile);
            LocalPlayerService.JumpFromToWorldPositionSignal.RemoveListener(OnRequestJumpFromToWorldPosition);
            LocalPlayerService.JumpToWorldPositionSignal.RemoveListener(OnRequestJumpToWorldPosition);

            BoardCreationFinishedSignal.RemoveListener(OnBoardInitialized);
            ShowPlayerMoveSignal.RemoveListener(MovePlayerOnBoard);
            ShowTransitionPlayerMoveSignal.RemoveListener(MovePlayerByWorld);
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
            ChangeAppearanceSignal.RemoveListener(ReplaceAvatar);
            PlayerHardMovedSignal.RemoveListener(OnPlayerHardMoved);
            StartupSequenceCompleteSignal.RemoveListener(OnStartupAnimation);
            
            MovePlayerSignal.RemoveListener(OnPlayerMoveStart);
            AttackMovePlayerSignal.RemoveListener(OnPlayerAttackMoveStart);
            TransitionMovePlayerSignal.RemoveListener(OnPlayerTransitionMoveStart);
            MovePlayerFinishedSignal.RemoveListener(OnPlayerMoveFinished);
            AttackMovePlayerFinishedSignal.RemoveListener(OnPlayerAttackMoveFinished);
            TransitionMovePlayerFinishedSignal.RemoveListener(OnPlayerTransitionMoveFinished);
            
            SelfFocusPlayerSignal.RemoveListener(OnPlayerSelfFocusRequest);
            
            JailPlayerInstantSignal.RemoveListener(OnShowJailInstant);
            JailPlayerSignal.RemoveListener(OnShowJail);
            UnJailPlayerAndStaySignal.RemoveListener(MediatedPlayerView.HideJail);
            
            UnJailPlayerToHomeSignal.RemoveListener(HideJailAndGoHome);

            VendingMachineEnterAnimationStartedSignal.RemoveListener(OnGatchaEnterAnimationStarted);
            HideGatchaSignal.RemoveListener(OnGatchaHide);
            GatchaFullyHiddenSignal.RemoveListener(OnGatchaHidden);
            
            MediatedPlayerView.FinishedMoveSignal.RemoveListener(OnFinishedPlayerMove);
            MediatedPlayerView.PlayerSteppedSignal.RemoveListener(OnPlayerStepped);
            MediatedPlayerView.PoolAvatar.RemoveListener(OnAvatarToPool);
            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
            
            TransitionBoardHasMovedSignal.RemoveListener(OnBoardMoved);

            MediatedPlayerView.PlayerStepAnimationFinished -= OnPlayerStepAnimationFinished;

            MediatedPlayerView.SteppedOnAnotherAvatarSignal.RemoveListener(OnPlayerSteppedOnAnotherPlayer);
        }

        #endregion

        #region Player step

        private void OnPlayerSteppedOnAnotherPlayer(BasePlayerView basePlayerView)
        {
            MiscousyController.SayMiscousy(basePlayerView);
        }

        #endregion    

        #region Player data change related
        
        /// <summary>
        /// Handle PlayerAnimationState when player is moved
        /// by jump
        /// </summary>
        private void OnRequestJumpToWorldPosition(PlayerJumpToPositionData playerJumpToPositionData)
        {
            // The start point is captured at request time from the piece's current transform. Any
            // motion after this is not reflected in the jump.
            var jumpData = new PlayerJumpFromPositionToPositionData
            {
                ToPosition = playerJumpToPositionData.ToPosition,
                FromPosition = MediatedPlayerView.transform.position,
                TargetScale = playerJumpToPositionData.TargetScale,
                Forward = playerJumpToPositionData.Forward
            };

            // No completion callback is passed, so callers of this path are not notified when the
            // jump ends.
            OnRequestJumpFromToWorldPosition(jumpData, null);
        }
        
        /// <summary>
        /// Handle PlayerAnimationState when player is moved
        /// by jump
        /// </summary>
        private void OnRequestJumpToPathTile(byte pathTileIndex, Action onEnd)
        {
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
            // The jump always targets the path tile of the first airport building, whatever
            // pathTileIndex is passed. The board must contain an airport, or the lookup result is
            // dereferenced unguarded.
            var airportBuilding = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
            PathTileViewData pathTileData = BoardModel.GetPathTileByBuildingId(airportBuilding.BuildingIndex);
            // The tile index is narrowed to a byte for step generation, so it must be within 0 to
            // 255.
            var path = (byte) pathTileData.PathTileIndex;
            var stepData = PlayerMovementHelper.GenerateStepData(BoardModel, path, true);
            // The jump starts from where the piece stands now and ends at full scale. onEnd runs
            // once the jump promise resolves.
            MediatedPlayerView.JumpFromWorldToTile(MediatedPlayerView.transform.position, stepData, PathTileStackManager, Vector3.one)
                .Then(onEnd);
        }
        
        /// <summary>
        /// Handle step animation finished with bump HID landing (Body Slam)
        /// </summary>
        /// <param name="stepAnimationData"></param>
        private void OnPlayerStepAnimationFinished(PlayerStepAnimationData stepAnimationData)
        {
            // Camera shake only happens for steps that ask for it; other step endings are ignored.
            if (!stepAnimationData.UseCameraShake) 
                return;

            GameCameraService.ShakeCamera.Dispatch(stepAnimationData.ShakeCameraOnLanding);
        }

        /// <summary>
        /// Handle signal for regular move to set if the character shoudl be movable
        /// </summary>
        /// <param name="serverResponseDiceThrow">Server response which also helps us with the which abilities should be available</param>
        /// <param name="promise"></param>
        private void OnPlayerMoveStart(ServerResponseDiceThrow serverResponseDiceThrow, strange.extensions.promise.api.IPromise promise)
        {
            // Static is set as soon as a move starts, so idle animations do not play during the
            // move. The finished handlers choose the state afterwards.
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
        }

        /// <summary>
        /// Handle signal for attack move to set if the character shoudl be movable
        /// </summary>
        /// <param name="serverResponseAttackThrowDice"></param>
        /// <param name="promise"></param>
        private void OnPlayerAttackMoveStart(ServerResponseAttackThrowDice serverResponseAttackThrowDice, strange.extensions.promise.api.IPromise promise)
        {
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
        }

        /// <summary>
        /// Handle signal for transition move to set if the character shoudl be movable
        /// </summary>
        /// <param name="serverResponseDiceThrow">Server response which also helps us with the which abilities should be available</param>
        /// <param name="promise"></param>
        private void OnPlayerTransitionMoveStart(TransitionThrowDiceResponse throwDiceResponse, strange.extensions.promise.api.IPromise promise)
        {
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
            
        }

        /// <summary>
        /// When player hides his gatcha with purchase or no purcahse, item was bought or not.
        /// </summary>
        /// <param name="wasPurchaseMade"></param>
        private void OnGatchaHidden(bool wasPurchaseMade)
        {
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
        }

        /// <summary>
        /// When player finishes moving with server response
        /// </summary>
        /// <param name="serverResponseDiceThrow">Server response which also helps us with the which abilities should be available</param>
        private void OnPlayerMoveFinished(ServerResponseDiceThrow serverResponseDiceThrow)
        {
            
            // Airport and Gatcha leave the piece Static because a follow-up sequence takes over.
            // Building types not listed keep the current state, which stays Static from the move
            // start.
            switch (serverResponseDiceThrow.LandedBuilding)
            {
                case BuildingType.Regular:
                case BuildingType.PiggyBank:
                case BuildingType.Police:
                case BuildingType.TownHall:
                case BuildingType.CarrotKing:
                case BuildingType.Empty:
                    MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
                    break;
                case BuildingType.Card:
                    MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Card;
                    break;
                case BuildingType.Airport: 
                case BuildingType.Gatcha: 
                    MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
                    break;
            }
            // Completion is signalled for every landing type, including those not listed in the
            // switch.
            LocalPlayerService.PlayerMovementCompleteSignal.Dispatch();
        }

        /// <summary>
        /// When player finishes moving with attack move server response
        /// </summary>
        /// <param name="serverResponseDiceThrow">Server response which also helps us with the which abilities should be available</param>
        private void OnPlayerAttackMoveFinished(ServerResponseAttackThrowDice serverResponseAttackThrowDice)
        {
            // Piggy bank, cop and train station landings stay Static for the follow-up. Unlisted
            // tile types also stay Static from the move start.
            switch (serverResponseAttackThrowDice.LandedTileType)
            {
                case MingleTileType.Damage:
                case MingleTileType.Destroy:
                case MingleTileType.Occupy:
                case MingleTileType.Key:
                case MingleTileType.Cash:
                case MingleTileType.Empty: 
                    MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
                    break;
                case MingleTileType.PiggyBank:
                case MingleTileType.Cop:
                case MingleTileType.TrainStation: 
                    MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
                    break;
            }
            LocalPlayerService.PlayerMovementCompleteSignal.Dispatch();


        }

        /// <summary>
        /// When player finishes moving transition
        /// </summary>
        private void OnPlayerTransitionMoveFinished()
        {
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
            LocalPlayerService.PlayerMovementCompleteSignal.Dispatch();
        }

        /// <summary>
        /// When board data is initialzied we should deinit all tile stacks which hold info about Path tile scales
        /// Usually board data can be loaded when we travel to our board or to orther player board
        /// </summary>
        /// <param name="boardData">Loaded board data</param>
        private void OnBoardDataLoaded(BoardData boardData, bool isReload)
        {
            // Stacks hold per-tile scale state for the current board. Clearing them on every load,
            // including reloads, keeps scales from one board out of the next.
            PathTileStackManager.DeinitializeTileStacks();
        }

        /// <summary>
        /// When board is trasitioned to a different posititon
        /// Reset our player offset and sub position to the new position
        /// </summary>
        /// <param name="newPlayerPosition">New player position</param>
        private void OnBoardMoved(Vector3 newPlayerPosition)
        {
            // The position is reset in world space rather than by tile, since the board itself has
            // moved under the piece.
            MediatedPlayerView.SetupPositionInWorld(newPlayerPosition);
        }
        
        /// <summary>
        /// When player requests self focus on the game camera
        /// </summary>
        private void OnPlayerSelfFocusRequest()
        {
            // Following continues until a move finishes, because OnFinishedPlayerMove is where
            // StopCameraFollow is sent.
            GameCameraService.StartCameraFollow.Dispatch(MediatedPlayerView.transform);
        }

        /// <summary>
        /// When game is set up for login sequence or is moved to other board we will request HardPlacePosition
        /// Which will move the player to the location the server claims he is
        /// </summary>
        private void OnPlayerHardMoved()
        {
            HardPlacePosition();
        }

        /// <summary>
        /// When gatcha is being hidden, show the player again.
        /// </summary>
        private void OnGatchaHide()
        {
            // Showing happens when hiding of the prize machine starts, while Idle is only restored
            // in OnGatchaHidden once it is fully hidden.
            Show();
        }
        
        /// <summary>
        /// When player opens gatcha by star. Hide player from the room to not break the immersion.
        /// </summary>
        private void OnGatchaEnterAnimationStarted()
        {
            Hide();
        }
        
        /// <summary>
        /// When avatarId is changed, or properties of it within player model.
        /// 
        /// For our game this requires a change of the character (avatar)
        /// </summary>
        private void OnPlayerDataChanged()
        {
            ReplaceAvatar();
        }

        /// <summary>
        /// Holds reference to current avatar id
        /// </summary>
        private int? _currentAvatar;

        /// <summary>
        /// Holds reference to current avatar type
        /// </summary>
        private AvatarType _currentAvatarType;

        /// <summary>
        /// Holds reference to current avatar size
        /// </summary>
        private AvatarSizeType _currentAvatarSize;

        /// <summary>
        /// Replaces the avatar 
        /// </summary>
        private void ReplaceAvatar()
        {
            // The cached id, type and size must all match the model to skip the swap. A change in
            // any one of the three rebuilds the avatar. While _currentAvatar is null, as before
            // the first apply, the check is false and the avatar is always applied.
            bool isSameAvatar = _currentAvatar.HasValue && _currentAvatar.Value == PlayerModel.AvatarId
                && _currentAvatarType == PlayerModel.AvatarType &&
                _currentAvatarSize == PlayerModel.AvatarSize;
            
            if (isSameAvatar)
                return;
            
            // The avatar change is only reported once login has finished and outside the tutorial,
            // so the first apply during startup is not counted as a change.
            if (LoginContext.LoginSequenceFinished && !PlayerModel.IsOnTutorial)
            {
                ReportAnalytics();
            }

            var avatarModel = AvatarsResourceProvider.GetAvatar(PlayerModel.AvatarId, PlayerModel.AvatarType,
                PlayerModel.AvatarSize);

            MediatedPlayerView.ApplyAvatar(avatarModel);

            // The cache is written only after ApplyAvatar, so the pooling handler and the next
            // sameness check see the avatar that is actually shown.
            _currentAvatar = PlayerModel.AvatarId;
            _currentAvatarType = PlayerModel.AvatarType;
            _currentAvatarSize = PlayerModel.AvatarSize;
        }
        
        private void ReportAnalytics()
        {
            var avatarChangeAnalyticEvent = new BKAnalyticsAvatarChangeEvent();

            BKAnalyticsManager.SendAnonymousEvent(avatarChangeAnalyticEvent);

            IInventoryData inventoryData = InventoryModel.InventoryData;
            var avatarData = inventoryData.GetAvatarById(PlayerModel.AvatarId);
            
            InventoryModel.RegisterAvatarDataToPeopleUpdate(PlayerModel.AvatarId);
        }

        /// <summary>
        /// When player view mediator is requested to pool an avatar
        /// </summary>
        /// <param name="avatarModel">The model to push to pool</param>
        private void OnAvatarToPool(GameObject avatarModel)
        {
            // Nothing is pooled until an avatar has been applied once, because the pool is keyed
            // by _currentAvatar. A null model is ignored as well.
            if (!_currentAvatar.HasValue || avatarModel == null)
                return;

            // The model is returned under the id cached at apply time, not the model's current id.
            // If PlayerModel has already changed, the old model still goes back to its own pool
            // slot.
            AvatarsResourceProvider.ReturnAvatar(_currentAvatar.Value, avatarModel);
        }

        #endregion

        #region Placement and movement

        /// <summary>
        /// Updates the game state with the new current tile index
        /// Then calls PlacePlayer which places the player on the path tile
        /// </summary>
        private void HardPlacePosition()
        {
            // This takes the server-side index as given and snaps the piece there without
            // animation. It also overwrites the tile used for the last-step sound.
            _currentTileIndex = PlayerModel.CurrentOnBoardIndex;
            PlacePlayer(_currentTileIndex.Value);
        }
        
        /// <summary>
        /// Sends signal to display resource earned during these steps
        /// </summary>
        private void SendResourceIndicatorSignal(PlayerStepMoveData stepData)
        {
            Vector3 tilePosition = stepData.Tile.Position;
            var indicationDelay = 0f;
            bool animateToUI = false;

            float indicationScale = 1f;
            
            // GetAttachedBuilding is dereferenced without a null check here and in
            // OnPlayerStepped, so every path tile stepped on must return building data.
            BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(stepData.PathTileIndex);

            // Only a built town hall gets special treatment: a 0.25 second delay, a hidden icon
            // and a flight to the UI. A landing gets a 2x scale and a 2 unit lift, and a pass-by
            // gets a 2.7 unit lift at normal scale.
            if(IsValidTownHall(buildingTileData.BuildingData))
            {
                indicationDelay = GO_TILE_POPUP_DELAY;                
                animateToUI = true;

                if (stepData.IsLastStep)
                {
                    indicationScale = GO_TILE_LAND_SCALE;
                    tilePosition.y += GO_TILE_LAND_POPUP_OFFSET;
                }
                else
                {
                    tilePosition.y += GO_TILE_PASSBY_POPUP_OFFSET;
                }
            }
            
            ResourceIndicationContext contextRooted = new ResourceIndicationContext
            {
                WorldPosition = tilePosition,
                Delay = indicationDelay,
                HideResourceIcon = animateToUI,
                AnimateToUI = animateToUI,
                Scale = indicationScale
            };

            List<ResourceIndicationContext> resources = ResourceIndicationContext.FromBKResource(stepData.ResourceEarned, contextRooted);

            // Layout items are added as their own entry that always flies to the UI, even on
            // ordinary tiles. It copies the rooted context, so it shares the position, delay and
            // scale worked out above.
            if (stepData.LayoutItemsCollected != 0)
            {
                resources.Add(new ResourceIndicationContext(contextRooted)
                {
                    ResourceType = ResourceType.LayoutItem,
                    ResourceAmount = stepData.LayoutItemsCollected,
                    AnimateToUI = true
                });
            }

            ResourcesIndicationService.IndicateResources(resources);
        }

        /// <summary>
        /// Sends signal to display resource earned during these steps
        /// </summary>
        private void SendResourceIndicatorSignal(PlayerWorldPositionStepMoveData stepData)
        {
            BKResource resourceEarned = stepData.ResourcesEarned;
            
            // Transition steps that earn nothing show no indicator at all. Resources only fly to
            // the UI on the last step; earlier steps show the popup in the world.
            if(resourceEarned.IsZero)
                return;

            // The popup sits at the step point plus the step's offset, for example a step at (4,
            // 0, 2) with offset (0, 1.5, 0) shows at (4, 1.5, 2).
            Vector3 position = stepData.StepPosition + stepData.PositionOffset;
            var indicationScale = 1f;

            var contextRooted = new ResourceIndicationContext
            {
                WorldPosition = position,
                AnimateToUI = stepData.IsLastStep,
                ShowIndication = true,
                Scale = indicationScale,
                ResourceType = resourceEarned.GetResourceChangeType()
            };

            List<ResourceIndicationContext> resources = ResourceIndicationContext.FromBKResource(resourceEarned, contextRooted);

            ResourcesIndicationService.IndicateResources(resources);
        }
        
        /// <summary>
        /// Handle player landing on a tile and trigger abilities aswell as play Step audio
        /// </summary>
        /// <param name="stepData">Information regarded the tile that the player stepped on</param>
        private void OnPlayerStepped(PlayerStepMoveData stepData)
        {
            // The index is stored before anything else, so the last-step sound in
            // OnFinishedPlayerMove uses the tile of the final step.
            _currentTileIndex = stepData.PathTileIndex;

            SendResourceIndicatorSignal(stepData);
            BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(stepData.PathTileIndex);
            
            // The round-complete sound and the analytics event only happen on a built town hall on
            // the player's own board. On another player's board the town hall gets the ordinary
            // step sound.
            if (IsValidTownHall(buildingTileData.BuildingData) && BoardModel.IsOwnBoard)
            {
                SFXManager.Play("StepOnGo");
                
                var roundCompleteLand = new BKRoundCompleteEvent();
                BKAnalyticsManager.SendAnonymousEvent(roundCompleteLand);
            } else
            {
                PlayStepSFX();
            }
            
            
            // The step signal is dispatched after indicators and sounds, so listeners run after
            // this step's feedback has started.
            PlayerSteppedSignal.Dispatch(stepData);
        }

        /// <summary>
        /// Handle player stepping on a tile in transition, assume transition has no abilities
        /// </summary>
        /// <param name="stepData">Information regarded the tile that the player stepped on</param>
        private void OnPlayerSteppedWorld(PlayerWorldPositionStepMoveData stepData)
        {
            SendResourceIndicatorSignal(stepData);
            PlayStepSFX();
            
            TransitionPlayerSteppedSignal.Dispatch(stepData);
        }

        private void PlayStepSFX()
        {
            SFXManager.Play("TileStep");
        }		
		
        private void OnBoardInitialized()
        {
            SetupPosition();
        }
             
        private void SetupPosition()
        {
            // If player is in transition when board is initialized
            // do not setup position, board will update our position when
            // it is settled
            if (PlayerModel.IsInTransition)
                return;
            
            // CurrentOnBoardIndex is converted with .Value right after assignment, so it is
            // expected to be non-null here.
            _currentTileIndex = PlayerModel.CurrentOnBoardIndex;
            
            PlacePlayer(_currentTileIndex.Value);
        }
        
        private void PlacePlayer(int pathTileIndex)
        {
            var pathTile = BoardModel.GetPathTile(pathTileIndex);

            // The tile stack manager is passed in so the piece gets the scale and offset of the
            // stack on that tile. Those stacks are cleared whenever board data loads.
            MediatedPlayerView.SetupPositionOnTile(pathTile.PathTileIndex, pathTile, PathTileStackManager);
        }

        /// <summary>
        /// Movement data contains data about the move that the player is expected to do, and should animate the movement of this player
        /// </summary>
        /// <param name="playerMoveData">Object for moving player promise</param>
        private void MovePlayerOnBoard(PlayerMoveData playerMoveData, strange.extensions.promise.api.IPromise finishMovePromise)
        {
            var context = new TileMovementContext ()
            {
                PathTileStackManager = PathTileStackManager,
                BoardModel = BoardModel,
                PlayerMoveData = playerMoveData,
                StealModel = StealModel
            };

            // Only one pending move promise is held. Starting a new move before the previous one
            // finishes overwrites it, so the earlier promise is never resolved here.
            _finishMovePromise = finishMovePromise;
            MediatedPlayerView.MovePlayerByTiles(context);
        }
        
        /// <summary>
        /// Movement data contains data about the move that the player is expected to do, and should animate the movement of this player
        /// </summary>
        /// <param name="playerMoveData">Object for moving player promise</param>
        private void MovePlayerByWorld(PlayerWorldPositionMoveData playerMoveData, strange.extensions.promise.api.IPromise finishMovePromise)
        {
            // This shares the single pending promise with MovePlayerOnBoard, so board and world
            // moves must not overlap.
            _finishMovePromise = finishMovePromise;
            
            MediatedPlayerView.MovePlayerByWorldPoints(playerMoveData);
        }

        /// <summary>
        /// Chooses last tile SFX based on moveData tile Id.
        /// </summary>
        /// <returns>name of sfx to be played. Null if nothing should be played</returns>
        private string ChooseSFXForLastMoveTile(int pathTileId)
        {
            // Checks run in a fixed order, and the first match wins. A tile counting as both a
            // minigame tile and a card building plays StepOnMinigame.
            PathTileViewData pathTile = BoardModel.GetPathTile(pathTileId);
            BuildingTileData buildingTile = BoardModel.GetAttachedBuilding(pathTileId);
            
            if (pathTile.MingleTileType == MingleTileType.Occupy || 
                pathTile.MingleTileType == MingleTileType.Destroy || 
                pathTile.MingleTileType == MingleTileType.Empty)            
            {
                return "StepOnMinigame";
            }
            
            // Card landings only play their sound on the player's own board. The building may be
            // null on tiles without one, so that case falls through to the key and premium checks.
            if(buildingTile != null && buildingTile.BuildingData.Type == BuildingType.Card && BoardModel.IsOwnBoard)
            {
                return "StepOnCard";
            }
            
            if (pathTile.MingleTileType == MingleTileType.Key)
            {
                return "StepOnCarrots";
            }

            if (pathTile.MingleTileType == MingleTileType.Premium)
            {
                return "StepOnCash";
            }

            // Returning null means no landing sound. The caller then plays nothing extra beyond
            // the per-step sound already heard.
            return null;
        }
        
        /// <summary>
        /// Keeps the index of the last tile the player was on. It get's updated with every PlayerStepped event.
        /// </summary>
        private int? _currentTileIndex;

        /// <summary>
        /// If the player was given a move to do, with a promise to finish that move
        /// Finish the move by resolving the given promise with finish move promise
        /// </summary>
        private void OnFinishedPlayerMove()
        {
            // A finish without a move started through MovePlayerOnBoard or MovePlayerByWorld is
            // logged and dropped: no sound plays, the camera is not stopped and no promise is
            // resolved.
            if (_finishMovePromise == null)
            {
                BKLoggingService.Log("Cannot finish player move that was never initiated", LogLevelType.Error);
                return;
            }
            
            //Play SFX for last step.
            if(_currentTileIndex.HasValue)
            {
                var sfxToPlay = ChooseSFXForLastMoveTile(_currentTileIndex.Value);
                if(sfxToPlay != null)
                {
                    SFXManager.Play(sfxToPlay);
                }
            }
            
            // Following stops before the promise resolves, so handlers that move the camera in
            // response to the finished move are not overridden by the follow.
            GameCameraService.StopCameraFollow.Dispatch();
            
            // The promise is kept after dispatch and is replaced only by the next move request.
            _finishMovePromise.Dispatch();
        }

        /// <summary>
        /// When StartupSequenceComplete Game Signal is triggered
        /// Do animation action at upon landing
        /// </summary>
        private void OnStartupAnimation()
        {
            // A jailed piece skips the startup landing action so it stays in its jail pose.
            if(!PlayerModel.IsInJail)
            {
                MediatedPlayerView.OnStartupSequenceComplete();
            }
        }
        #endregion

        #region Player view interactions

        /// <summary>
        /// When we want to jail the player
        /// </summary>
        /// <param name="pathTileIndex">the target tile index that we need to know to jail next to it</param>
        private void OnShowJail(int pathTileIndex)
        {
            CameraZoomToJail();
        }
        
        private void OnShowJailInstant()
        {
            CameraZoomToJail(true);
        }

        /// <summary>
        /// Zooms camera in to the point where Jail Camera marker is placed
        /// </summary>
        private void CameraZoomToJail(bool skipAnimation = false)
        {
            var jailCameraMarker = MediatedPlayerView.GetJailCameraMarkerTransform();
            // The camera sits at the jail marker and looks at the piece's current position, so the
            // piece must already be standing where it is jailed when this runs.
            var cameraData = new MoveCameraData
            {
                WorldPosition = jailCameraMarker.position,
                LookAt = MediatedPlayerView.transform.position
            };
            
            GameCameraService.MoveCameraToPosition.Dispatch(cameraData);

            // With skipAnimation the jail view is shown in the same call and no camera-finished
            // listener is added. Otherwise ShowJail waits for the camera move to end, so the jail
            // plays only once the camera has arrived at the marker.
            if (skipAnimation)
                ShowJail(true);
            else
                GameCameraService.MoveCameraFinished.AddListener(ShowJail);
        }
        
        /// <summary>
        /// Show Jail view so player will fill the jail slct
        /// </summary>
        private void ShowJail()
        {
            ShowJail(false);
        }

        /// <summary>
        /// Show Jail view so player will fill the jail slct
        /// </summary>
        /// <param name="skipAnimation">If the animation should be skipped</param>
        private void ShowJail(bool skipAnimation)
        {
            // The remove runs on both paths so the listener added by CameraZoomToJail fires at
            // most once per jailing, and a later unrelated camera move does not replay the jail
            // view. On the instant path nothing was added and the remove does nothing.
            GameCameraService.MoveCameraFinished.RemoveListener(ShowJail);

            MediatedPlayerView.ShowJail(skipAnimation);

            // The instant path leaves the piece in the Static state, because no jail animation
            // runs that would hand control back to it.
            if (skipAnimation)
                MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;

            // Shakes are only dispatched for the animated jailing and only when a jail animation
            // view exists; the instant path neither shakes nor needs one.
            if (!skipAnimation && MediatedPlayerView.JailAnimationView != null)
                GameCameraService.ShakeCameraArray.Dispatch(MediatedPlayerView.JailAnimationView.ActionShakes);

            SFXManager.Play("PlayerJailed");
        }
        
        /// <summary>
        /// Hides the jail animation and signals the board service to travel home
        /// </summary>
        /// <param name="boardData">The destination board</param>
        private void HideJailAndGoHome(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
        {
            // Travel home is started only from the jail-hide completion callback, so the train
            // sequence never begins while the jail is still visible.
            Action onComplete = () => StartTravelBackToOwnBoardTrainSequenceSignal.Dispatch(boardData, buildingUpgradeDatas);

            MediatedPlayerView.HideJail(onComplete);
        }
        
        /// <summary>
        /// Is building data valid for town hall
        /// </summary>
        /// <param name="buildingData">Building data</param>
        /// <returns>Is valid town hall</returns>
        private bool IsValidTownHall(BuildingData buildingData)
        {
            return buildingData.IsBuiltTownHall();
        }

        #endregion

        #region Visibility

        /// <inheritdoc />
        public void Hide()
        {
            // The animation state is set before hiding, so no idle animation runs on the hidden
            // piece.
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
            MediatedPlayerView.ShowHide(false);
        }

        /// <inheritdoc />
        public void Show()
        {
            // The piece is made visible before switching to IdleImmediate, so the idle pose
            // applies right away rather than blending in.
            MediatedPlayerView.ShowHide(true);
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.IdleImmediate;
        }

        /// <inheritdoc />
        public Transform GetPlayerTransform() => MediatedPlayerView.gameObject.transform;

        #endregion

        #region Constants

        /// <summary>
        /// Offsets are in world units above the tile position; the landing scale multiplies the
        /// normal popup size of 1.
        /// </summary>
        private const float GO_TILE_LAND_POPUP_OFFSET = 2f;
        private const float GO_TILE_PASSBY_POPUP_OFFSET = 2.7f;
        private const float GO_TILE_POPUP_DELAY = 0.25f;
        private const float GO_TILE_LAND_SCALE = 2f;

        #endregion
        
        /// <summary>
        /// Holds reference to promise that represents player finished a step
        /// </summary>
        private strange.extensions.promise.api.IPromise _finishMovePromise;
    }
}
