/*
 * Drives the main HUD panel view from game signals and view button clicks, and turns board, dice,
 * jail, transition, cutscene, party, gatcha, steal and login events into show/hide calls on
 * MainPanelView and into engage-button state changes sent through EngageButtonService. It
 * registers itself as the IMainPanelDisplayer after injection, wires every listener in OnRegister
 * and unwires them in OnRemove. Shared flags for engage-button visibility, the bottom and top
 * button states and the cutscene snapshot decide what each handler restores. A dice throw holds an
 * engagement token until its status arrives or a timeout ends. Each dice flow start arms a
 * one-shot listener that shows the roll summary partway through the animation and hides it on the
 * first move-finished signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BK.FriendConnector;
using BoardKings;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Avatars;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Cutscenes.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.EngageButton;
using BoardKings.FriendConnector;
using BoardKings.FriendConnector.Signals;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.EngageButton;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Signals;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.Scripts.Utils;
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using BoardKings.MiniGames.EngageButton;
using BoardKings.MissionPanel.Signals;
using BoardKings.PartyMode.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Steal.Signals;
using BoardKings.Tutorial;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIoc;
using BoardKings.GameCamera;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.MainPanel
{
    public partial class MainPanelMediator : Mediator, IMainPanelDisplayer
    {
        /// <summary>
        /// Logged at error level by ThrowDice when the press promise has not resolved by the time
        /// its timeout Finally runs.
        /// </summary>
        private const string THROW_DICE_TIMEOUT = "Throw dice has timed out";

        /// <summary>
        /// Seconds passed to DelayedDispatcher.TimeoutPromise in ThrowDice, which bounds how long
        /// the engagement token from a throw can stay retained.
        /// </summary>
        private const float ROLL_PROMISE_TIMEOUT_DURATION = 15f;
        /// <summary>
        /// Animation progress fraction at which the dice summary appears: a report of 0.39 is
        /// ignored, and the first report of 0.4 or more shows the result once.
        /// </summary>
        private const float ANIMATION_THRESHOLD_THROW_TO_SUMMARY = 0.4f;

        /// <summary>
        /// Sections of the friends-badge hide path. GetAnimationPathSection maps StartToRightSide
        /// to the first path item and IntoSidePanel to the last.
        /// </summary>
        private enum HideBadgeAnimationPhasesEnum
        {
            StartToRightSide,

            IntoSidePanel
        }

        [Inject] public IPlayerModel PlayerModel { get; set; }

        [Inject] public IResourcesModel ResourcesModel { get; set; }

        [Inject] public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject] public IBoardModel BoardModel { get; private set; }

        [Inject] public ILoginSettingsModel LoginSettingsModel { get; set; }

        [Inject] public IDisplayManager DisplayManager { get; private set; }

        [Inject] public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        /// <summary>
        /// Used only to convert the inventory icon into a world position for a given camera
        /// distance.
        /// </summary>
        [Inject] public IMainUICanvas MainUICanvas { get; private set; }

        /// <summary>
        /// Its EngageButtonChangeStateSignal receives the previous and the new state each time this
        /// mediator replaces the engage-button state.
        /// </summary>
        [Inject] public IEngageButtonService EngageButtonService { get; private set; }

        /// <summary>
        /// Hands out tokens that mark the player as busy during throws, steals and the gatcha.
        /// IsPlayerEngaged makes ThrowDice ignore a press.
        /// </summary>
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject] public ILandmarkService LandmarkService { get; private set; }

        /// <summary>
        /// Supplies GoldenAspectRatio, the last divisor in the currency scale.
        /// </summary>
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject] public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject] public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; set; }

        /// <summary>
        /// One of the three signals that can hide the dice summary, together with
        /// MovePlayerFinishedSignal and UnJailPlayerToHomeSignal.
        /// </summary>
        [Inject] public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; set; }
        [Inject] public TransitionMovePlayerFinishedSignal TransitionMovePlayerFinishedSignal { get; set; }
        [Inject] public RequestThrowDiceSignal RequestThrowDiceSignal { get; set; }

        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject] public ToggleAdminPanelSignal ToggleAdminPanelSignal { get; private set; }

        [Inject] public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        [Inject] public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

        /// <summary>
        /// This and AttackDiceFlowEndedSignal route to FinishRoll, which detaches the dice
        /// animation listener.
        /// </summary>
        [Inject] public DiceFlowEndedSignal DiceFlowEndedSignal { get; set; }
        [Inject] public AttackDiceFlowEndedSignal AttackDiceFlowEndedSignal { get; set; }
        [Inject] public RequestAttackDiceThrowSignal RequestAttackDiceThrowSignal { get; private set; }
        [Inject] public RequestTransitionDiceThrowSignal RequestTransitionDiceThrowSignal { get; private set; }
        [Inject] public StartTransitionDiceFlowSignal StartTransitionDiceFlowSignal { get; private set; }

        [Inject] public JailPlayerSignal JailPlayerSignal { get; set; }

        [Inject] public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; set; }

        [Inject] public JailPlayerInstantSignal JailPlayerInstantSignal { get; set; }

        // Shop requirements
        [Inject] public OpenShopSignal OpenShopSignal { get; set; }

        // Inventory requirements
        [Inject] public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; private set; }

        [Inject] public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }

        // gatcha
        [Inject] public ShowGatchaSignal ShowGatchaSignal { get; private set; }

        [Inject] public GatchaFullyShownSignal GatchaFullyShownSignal { get; private set; }

        [Inject] public GatchaFullyHiddenSignal GatchaFullyHiddenSignal { get; private set; }

        // inventory
        [Inject] public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }
        // steal
        [Inject] public StartStealFlowSignal StartStealFlowSignal { get; private set; }

        [Inject] public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }

        [Inject] public MainPanelView MediatedMainPanelView { get; set; }

        /// <summary>
        /// Listened to only between a dice flow start and the first animation start that follows.
        /// </summary>
        [Inject] public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }

        /// <summary>
        /// Subscribed once per ThrowDice call. Its status decides whether the press promise
        /// resolves.
        /// </summary>
        [Inject] public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }

        [Inject] public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; set; }

        [Inject] public ShowMainMenuSignal ShowMainMenuSignal { get; private set; }

        /// <summary>
        /// Dispatched with a pair of badge locations whenever the friends badge moves between the
        /// main HUD and the side panel.
        /// </summary>
        [Inject] public CurrentFriendsBadgeChangedSignal CurrentFriendsBadgeChangedSignal { get; private set; }

        [Inject] public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }

        [Inject] public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }

        [Inject] public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }

        [Inject] public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }

        [Inject] public ILocalPlayerService LocalPlayerService { get; private set; }

        [Inject] public IUIElementAnimationService UIElementAnimator { get; private set; }

        /// <summary>
        /// Shows an invisible overlay for the length of the friends-badge hide animation.
        /// </summary>
        [Inject] public IOverlayManager OverlayManager { get; private set; }

        [Inject] public ITutorialModel TutorialModel { get; private set; }

        [Inject] public IRootCameraController RootCameraController { get; private set; }

        /// <summary>
        /// Provides the timeout wrapper that guarantees a throw's engagement token is released.
        /// </summary>
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        [Inject] public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }
        [Inject] public PartyEndedSignal PartyEndedSignal{ get; private set; }

        [Inject] public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }
        [Inject] public LandmarksButtonUnlockedSignal LandmarksButtonUnlockedSignal { get; private set; }

        /// <summary>
        /// Last engage-button state dispatched. It is passed as the previous state on the next
        /// dispatch and is null before the first one.
        /// </summary>
        private IEngageButtonState _currentEngageButtonState = null;
        /// <summary>
        /// Results from the most recent dice flow start, read when the animation progress crosses
        /// the summary threshold.
        /// </summary>
        private IDiceResultsServerResponse _latestDiceResults = null;

        /// <summary>
        /// Avatar whose sprite is on the inventory icon. It is null until the first update, so the
        /// first call always loads a sprite.
        /// </summary>
        private int? _currentAvatarId = null;

        /// <summary>
        /// When false, HandleEngageButtonSate returns without changing the engage button or the
        /// bottom buttons.
        /// </summary>
        private bool _engageButtonVisible = true;
        /// <summary>
        /// Set by DisableEnableInventoryButton. Blocks both the inventory and the landmarks button
        /// handlers but does not change the view.
        /// </summary>
        private bool _inventoryDisabled = false;
        /// <summary>
        /// Becomes true after a login response that carries ShowFriendIcon and false after the
        /// badge hide animation. It is passed to the view whenever the bottom buttons are shown or
        /// hidden.
        /// </summary>
        private bool _showFriendIcon = false;
        /// <summary>
        /// Last applied bottom-button state. It is forced to false when a show request arrives
        /// during the tutorial.
        /// </summary>
        private bool _bottomButtonsOn = false;
        /// <summary>
        /// Last requested top UI state, snapshotted when a cutscene starts.
        /// </summary>
        private bool _topButtonsOn = true;

        // Cutscene handling
        private bool _isCutscenePlaying = false;
        /// <summary>
        /// Visibility request received while a cutscene plays. Only the latest one is kept, and
        /// OnCutsceneEnded applies it.
        /// </summary>
        private SetMainUIVisibilitySignalContext _nextVisibilityContext = null;
        /// <summary>
        /// Bottom and top states captured at cutscene start, restored at cutscene end when no
        /// request was queued and no transition is running.
        /// </summary>
        private bool _bottomButtonsPreviouslyShown = false;
        private bool _topButtonsPreviouslyShown = false;

        /// <summary>
        /// One shared instance, dispatched whenever the engage button must disappear (jail, or
        /// bottom UI hidden).
        /// </summary>
        private readonly InvisibleEngageButtonState _invisibleState = new InvisibleEngageButtonState();

        /// <summary>
        /// Exposes the view's promise through the displayer interface.
        /// </summary>
        public IPromise PopulationResourceUpdated
        {
            get { return MediatedMainPanelView.PopulationResourceUpdated; }
        }
        /// <summary>
        /// Runs once after injection, so the currency scale is computed only for the aspect ratio
        /// at that moment.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IMainPanelDisplayer>(this);
            RescaleCurrencyGameObject();
        }

        /// <summary>
        /// Handlers are attached here and detached in OnRemove, so every pairing added below must
        /// also be removed there.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            BoardDataLoadedSignal.AddListener(OnBoardLoaded);
            PlayerDataChangedSignal.AddListener(SyncPanel);
            ShowGatchaSignal.AddListener(OnShowGatchaMachine);
            GatchaFullyShownSignal.AddListener(OnGatchaShown);
            TransitionHasBegunSignal.AddListener(OnTransitionStarted);
            TransitionHasEndedSignal.AddListener(OnTransitionEnded);
            StartStealFlowSignal.AddListener(OnStealStarted);
            SetMainUIVisibilitySignal.AddListener(SetUIVisibility);
            InventoryDataChangedSignal.AddListener(UpdateInventoryIcon);
            ResponseLoginSuccessSignal.AddListener(OnSuccessfulLogin);
            LandmarksButtonUnlockedSignal.AddListener(OnLandmarksUnlocked);

            MediatedMainPanelView.SecretButtonClicked.AddListener(ToggleAdminPanel);

            MediatedMainPanelView.OpenShopButtonClicked.AddListener(OpenShop);
            MediatedMainPanelView.OpenInventoryButtonClicked.AddListener(ShowInventoryPanel);
            MediatedMainPanelView.OpenQuestMenuButtonClicked.AddListener(OpenQuestMenuPanel);

            MediatedMainPanelView.OpenLandmarksButtonClicked.AddListener(ShowLandmarksPanel);

            // Only a view hint. ToggleAdminPanel checks the same flag again before dispatching.
            MediatedMainPanelView.AdminOpenable = !FeatureFlagsModel.NoAdmin;

            // All three dice flow kinds share OnStartDiceFlow, so the summary display works the
            // same for own-board, attack and transition rolls.
            StartDiceFlowSignal.AddListener(OnStartDiceFlow);
            StartAttackDiceFlowSignal.AddListener(OnStartDiceFlow);
            StartTransitionDiceFlowSignal.AddListener(OnStartDiceFlow);
            DiceFlowEndedSignal.AddListener(FinishRoll);
            AttackDiceFlowEndedSignal.AddListener(FinishRoll);

            JailPlayerSignal.AddListener(OnJailPlayer);
            JailPlayerInstantSignal.AddListener(OnJailPlayerInstant);
            UnJailPlayerToHomeSignal.AddListener(OnJailPlayerRelease);

            CutsceneHasStartPlayingSignal.AddListener(OnCutsceneBegan);
            CutsceneHasEndedSignal.AddListener(OnCutsceneEnded);

            PartyAboutToStartSignal.AddListener(OnPartyStarting);
            PartyEndedSignal.AddListener(OnPartyEnded);
        }

        /// <summary>
        /// Uses the default affectState of true, so unlike SetUIVisibility it never asks the view
        /// to save its state before hiding.
        /// </summary>
        public void ShowAll()
        {
            ShowHideAll(true);
        }

        public void HideAll()
        {
            ShowHideAll(false);
        }

        public void SetTimerActive(bool isActive)
        {
            MediatedMainPanelView.ShowHideTimer(isActive);
        }

        /// <summary>
        /// Skips the work when the cached avatar matches: cached 5 and AvatarId 5 returns at once.
        /// The cache is updated even when no sprite is found, so a missing sprite is not retried
        /// until the avatar id changes.
        /// </summary>
        public void UpdateInventoryIcon()
        {
            if (_currentAvatarId.HasValue && _currentAvatarId.Value == PlayerModel.AvatarId)
            {
                return;
            }

            Sprite newSprite = AvatarsResourceProvider.GetFlatAvatarSprite(PlayerModel.AvatarId);
            if (newSprite != null)
            {
                MediatedMainPanelView.SetInventoryIcon(newSprite);
            }

            _currentAvatarId = PlayerModel.AvatarId;
        }

        /// <summary>
        /// Shrinks the currency group only when the camera is no wider than the no-scale limit. For
        /// example, aspect 1.5, limit 2 and golden ratio 0.75 give 1.5 / 2 / 0.75 = 1.0. A wider
        /// camera leaves the view untouched.
        /// </summary>
        private void RescaleCurrencyGameObject()
        {
            float aspectRatio = RootCameraController.GetCameraAspectRatio();
            if (RootCameraController.MaxCameraNoScaleRatio >= aspectRatio)
            {
                var scale = aspectRatio / RootCameraController.MaxCameraNoScaleRatio / CanvasScreenManager.GoldenAspectRatio;
                MediatedMainPanelView.RescaleCurrencyGameObject(scale);
            }
        }

        /// <summary>
        /// A context with either flag unset is ignored entirely. During a cutscene the context is
        /// queued instead of applied, replacing any earlier queued one.
        /// </summary>
        private void SetUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            if (!signalContext.ShowBottomUI.HasValue || !signalContext.ShowTopUI.HasValue)
            {
                return;
            }

            if (_isCutscenePlaying)
            {
                _nextVisibilityContext = signalContext;
                return;
            }
            _nextVisibilityContext = null;

            SetUIVisibility(signalContext.ShowBottomUI.Value, signalContext.ShowTopUI.Value);
        }

        /// <summary>
        /// The bottom flag also drives the engage button. Showing rebuilds its state from the
        /// models, and hiding dispatches the invisible state before the panel is hidden.
        /// affectState false makes the hide path save the view state.
        /// </summary>
        private void SetUIVisibility(bool showBottomUI, bool showTopUI)
        {
            _engageButtonVisible = showBottomUI;
            if (_engageButtonVisible)
            {
                ShowHideAll(true, showTopUI, false);
                HandleEngageButtonSate(false);
            }
            else
            {
                var state = _invisibleState;
                EngageButtonService.EngageButtonChangeStateSignal.Dispatch(_currentEngageButtonState, state);
                _currentEngageButtonState = state;

                ShowHideAll(false, showTopUI, false);
            }
        }

        /// <summary>
        /// SaveState happens only on a hide with affectState false, which is the SetUIVisibility
        /// path. The timer is shown only on the player's own board, and hiding also clears any
        /// visible dice result.
        /// </summary>
        private void ShowHideAll(bool show, bool showTopButtons = true, bool affectState = true)
        {
            if (!show && !affectState)
            {
                MediatedMainPanelView.SaveState();
            }

            ShowHideBottomButtons(show);
            ShowHideTopUI(showTopButtons);

            MediatedMainPanelView.ShowHideTimer(show && BoardModel.IsOwnBoard);
            if (!show)
            {
                MediatedMainPanelView.HideDiceResult();
            }
        }

        /// <summary>
        /// Currencies stay hidden during the tutorial even when the top buttons are shown.
        /// </summary>
        private void ShowHideTopUI(bool showTopButtons)
        {
            _topButtonsOn = showTopButtons;

            var showCurrencies = !TutorialModel.IsTutorialInProgress && showTopButtons;
            MediatedMainPanelView.ShowHideTopUI(showTopButtons, showCurrencies);
        }

        /// <summary>
        /// During the tutorial a show request leaves the view untouched and records the buttons as
        /// off, while a hide request still goes through.
        /// </summary>
        public void ShowHideBottomButtons(bool show)
        {
            if (PlayerModel.IsOnTutorial && show)
            {
                _bottomButtonsOn = false;
                return;
            }
            _bottomButtonsOn = show;

            MediatedMainPanelView.ShowHideBottomButtons(show, _showFriendIcon);
        }

        public void ShowHideMenuButton(bool show)
        {
            MediatedMainPanelView.ShowHideMenuButton(show);
        }

        public void ShowHideStoreButton(bool show)
        {
            MediatedMainPanelView.ShowHideStoreButton(show);
        }

        public void ShowHideCurrencyDisplay(CurrencyDisplayType currencyDisplay, bool show)
        {
            MediatedMainPanelView.ShowHideCurrency(currencyDisplay, show);
        }

        /// <summary>
        /// Forces the engage button visible so HandleEngageButtonSate rebuilds its state from the
        /// current board and player models, and hides the menu button for the transition.
        /// </summary>
        private void OnTransitionStarted()
        {
            _engageButtonVisible = true;
            HandleEngageButtonSate(false);

            ShowHideMenuButton(false);
        }

        /// <summary>
        /// Restores the menu button and, when at least one landmark is owned, marks the landmarks
        /// button with the notification animation.
        /// </summary>
        private void OnTransitionEnded()
        {
            HandleEngageButtonSate(false);

            ShowHideMenuButton(true);
            
            var ownsLandmark = LandmarkService.NumberOfOwnedLandmarks > 0;
            if (ownsLandmark)
            {
                MediatedMainPanelView.SetLandmarksButtonActive(MainPanelView.InventoryIconAnimationType.Notification);
            }
        }

        /// <summary>
        /// The engage button and bottom buttons are hidden while the top UI stays, with the
        /// progress bar, shop and menu button turned off. OnPartyEnded reverses each of these.
        /// </summary>
        private void OnPartyStarting()
        {
            SetUIVisibility(false, true);
            MediatedMainPanelView.ShowHideCurrency(CurrencyDisplayType.ProgressBar, false);
            MediatedMainPanelView.EnableDisableShop(false);
            ShowHideMenuButton(false);
        }

        private void OnPartyEnded()
        {
            SetUIVisibility(true, true);
            MediatedMainPanelView.ShowHideCurrency(CurrencyDisplayType.ProgressBar, true);
            MediatedMainPanelView.EnableDisableShop(true);
            ShowHideMenuButton(true);
        }

        /// <summary>
        /// Projects the inventory icon through the main camera at the given distance.
        /// </summary>
        public Vector3 GetInventoryWorldPosition(float distnaceFromCamera)
        {
            return MainUICanvas.GetCanvasWorldPosition(RootCameraController.MainCamera, MediatedMainPanelView.InventoryIcon, distnaceFromCamera);
        }

		/// <summary>
		/// Takes the centre of the icon's local rect and transforms it into world space through the
		/// icon's own transform.
		/// </summary>
		public Vector3 GetInventoryCanvasPosition()
        {
            var inventoryIcon = MediatedMainPanelView.InventoryIcon;
            return inventoryIcon.transform.TransformPoint(inventoryIcon.rect.center);
        }

        /// <summary>
        /// Only records the flag that ShowInventoryPanel and ShowLandmarksPanel check.
        /// </summary>
        public void DisableEnableInventoryButton(bool enable)
        {
            _inventoryDisabled = !enable;
        }

        public void PlayInventoryButtonIndication()
        {
            MediatedMainPanelView.PlayInventoryIndication(MainPanelView.InventoryIconAnimationType.Unlock);
        }

        public void ToggleCashIconAnimator(bool enable)
        {
            MediatedMainPanelView.ToggleCashIconAnimator(enable);
        }

        #region Steal

        /// <summary>
        /// Keeps the player engaged for the whole steal. AddOnce releases the token on the first
        /// end signal only, and the byte payload is ignored.
        /// </summary>
        private void OnStealStarted(byte[] unused)
        {
            var busyToken = PlayerEngagementService.RetainEngagement();
            StealFlowEndedSignal.AddOnce(() =>
            {
                PlayerEngagementService.ReleaseEngagement(busyToken);
            });
        }

        #endregion

        #region Gatcha

        /// <summary>
        /// Hides the timer, the menu and the bottom buttons and holds engagement until the machine
        /// is fully hidden, then releases the token and shows them again. The restore of the bottom
        /// buttons is still ignored during the tutorial.
        /// </summary>
        private void OnShowGatchaMachine(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            ApplyGatchaMachineState(false);
            var busyToken = PlayerEngagementService.RetainEngagement();
            GatchaFullyHiddenSignal.AddOnce(wasPurchaseMade =>
            {
                PlayerEngagementService.ReleaseEngagement(busyToken);
                ApplyGatchaMachineState(true);
            });
        }

        /// <summary>
        /// Brings back the inventory button alone once the machine is fully shown, even though the
        /// other bottom buttons stay hidden.
        /// </summary>
        private void OnGatchaShown()
        {
            MediatedMainPanelView.ShowHideInventoryButton(true);
        }

        private void ApplyGatchaMachineState(bool show)
        {
            SetTimerActive(show);
            ShowHideMenuButton(show);
            ShowHideBottomButtons(show);
        }     

        #endregion

        #region Dice

        /// <summary>
        /// Being jailed only swaps the engage button to the invisible state. The tile index is not
        /// used.
        /// </summary>
        private void OnJailPlayer(int pathTileIndex)
        {
            var state = _invisibleState;
            EngageButtonService.EngageButtonChangeStateSignal.Dispatch(_currentEngageButtonState, state);
            _currentEngageButtonState = state;
        }

        /// <summary>
        /// The argument is ignored by OnJailPlayer.
        /// </summary>
        private void OnJailPlayerInstant()
        {
            OnJailPlayer(0);
        }

        /// <summary>
        /// Snapshots the current states before hiding everything. The bool overload is used
        /// directly, so the hide is not queued even though the cutscene flag is already set.
        /// </summary>
        private void OnCutsceneBegan()
        {
            _isCutscenePlaying = true;

            _bottomButtonsPreviouslyShown = _bottomButtonsOn;
            _topButtonsPreviouslyShown = _topButtonsOn;

            SetUIVisibility(false, false);
        }

        /// <summary>
        /// Priority on cutscene end: a running transition comes first, then a request queued during
        /// the cutscene, then the snapshot taken at cutscene start.
        /// </summary>
        private void OnCutsceneEnded()
        {
            _isCutscenePlaying = false;

            if (PlayerModel.IsInTransition)
            {
                _engageButtonVisible = true;
                HandleEngageButtonSate(false);

                ShowHideMenuButton(false);
            }
            else if (_nextVisibilityContext != null)
            {
                // The cutscene flag is already cleared, so this applies the context immediately
                // and empties the queue.
                SetUIVisibility(_nextVisibilityContext);
            }
            else
            {
                SetUIVisibility(_bottomButtonsPreviouslyShown, _topButtonsPreviouslyShown);
            }
        }

        /// <summary>
        /// The release only hides the timer. The payload is unused here.
        /// </summary>
        private void OnJailPlayerRelease(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
        {
            SetTimerActive(false);
        }

        /// <summary>
        /// A reload keeps the existing engage-button state, because HandleEngageButtonSate returns
        /// for isReload.
        /// </summary>
        private void OnBoardLoaded(BoardData boardData, bool isReload)
        {
            HandleEngageButtonSate(isReload);
        }

        /// <summary>
        /// Chooses the state in this order: own board outside jail and transition gives the local
        /// state, jail gives the invisible state, transition gives the transition state, and any
        /// other board gives the mingle state. Jail is checked before transition, so a jailed
        /// player in transition gets the invisible state.
        /// </summary>
        private void HandleEngageButtonSate(bool isReload)
        {
            if (!_engageButtonVisible)
            {
                return;
            }

            if(isReload)
            {
                return;
            }

            IEngageButtonState newState;
            if (BoardModel.IsOwnBoard && !PlayerModel.IsInJail && !PlayerModel.IsInTransition)
            {
                // The energy values are passed as lambdas, so the state reads the current energy
                // and max energy each time instead of copies taken now.
                newState = new LocalBoardEngageButtonState(
                    ThrowDice,
                    () => ResourcesModel.Energy, 
                    PlayerModel.EnergyTimer,
                    () => PlayerModel.FinalMaxEnergy,
                    LocalPlayerService
                );
            }
            else if (PlayerModel.IsInJail)
            {               
                newState = _invisibleState;
            }
            else if (PlayerModel.IsInTransition)
            {
                newState = new TransitionBoardEngageButtonState(
                    ThrowDice,
                    LocalPlayerService
                );
            }
            else
            {
                newState = new MingleBoardEngageButtonState
                (
                    ThrowDice,
                    LocalPlayerService
                );
            }

            // Bottom buttons appear only on the player's own board outside a transition. The timer
            // is also hidden during the tutorial.
            ShowHideBottomButtons(BoardModel.IsOwnBoard && !PlayerModel.IsInTransition);
            MediatedMainPanelView.ShowHideTimer(BoardModel.IsOwnBoard && !PlayerModel.IsOnTutorial && !PlayerModel.IsInTransition);

            // Passes the outgoing state with the new one so the service can switch between them.
            EngageButtonService.EngageButtonChangeStateSignal.Dispatch(_currentEngageButtonState, newState);
            _currentEngageButtonState = newState;
        }

        /// <summary>
        /// Stores the result for the summary and arms the one-shot animation listener. The listener
        /// is removed either when the animation starts or by FinishRoll.
        /// </summary>
        private void OnStartDiceFlow(IDiceResultsServerResponse diceResult)
        {
            _latestDiceResults = diceResult;
            DiceAnimationStartedSignal.AddListener(OnDiceAnimationStarted);
        }

        /// <summary>
        /// Removes itself first, so only the first animation after a flow start is tracked.
        /// _latestDiceResults is read inside the callback, so it uses whatever result is stored
        /// when the threshold is crossed.
        /// </summary>
        private void OnDiceAnimationStarted(strange.extensions.promise.api.IPromise<DiceLandData> diceAnimationPromise)
        {
            DiceAnimationStartedSignal.RemoveListener(OnDiceAnimationStarted);

            var summaryStarted = false;
            // summaryStarted stops later progress reports from showing the result again or adding
            // more hide subscriptions.
            diceAnimationPromise.Progress(progress =>
            {
                if (progress < ANIMATION_THRESHOLD_THROW_TO_SUMMARY || summaryStarted)
                {
                    return;
                }

                var areDicesDouble = _latestDiceResults.IsDouble();
                MediatedMainPanelView.ShowDiceResult(_latestDiceResults.DiceResults, areDicesDouble, _latestDiceResults.DoubleBonusFactor);

                summaryStarted = true;

                // Hides the summary on whichever of the three signals fires first, which covers
                // normal moves, attack moves and a jail release.
                SignalUtils.OnFirstOnce
                (
                    new BaseSignal[] { MovePlayerFinishedSignal, AttackMovePlayerFinishedSignal, UnJailPlayerToHomeSignal },
                    () => { MediatedMainPanelView.HideDiceResult(); }
                );
            });
        }

        /// <summary>
        /// The landmarks icon needs a response, a non-zero LandmarksCap and ShowLandmarkIcon set to
        /// true. The friends button depends only on ShowFriendIcon being present, whatever its
        /// value.
        /// </summary>
        private void OnSuccessfulLogin(ServerResponseLogin serverResponse)
        {
            bool showLandmarkIcon = serverResponse != null && serverResponse.LandmarksCap != 0 && serverResponse.ShowLandmarkIcon.HasValue && serverResponse.ShowLandmarkIcon.Value;
            if (showLandmarkIcon)
            {
                MediatedMainPanelView.SetLandmarksButtonActive(MainPanelView.InventoryIconAnimationType.None);
            }

            if (serverResponse == null || !serverResponse.ShowFriendIcon.HasValue)
            {
                MediatedMainPanelView.ShowHideFriendsButton(false);
                // Without the flag the badge pair is dispatched in the reverse order of the one
                // used when the friend icon is enabled.
                CurrentFriendsBadgeChangedSignal.Dispatch(FriendBadgeLocationType.MainHUD, FriendBadgeLocationType.Sidepanel);
                return;
            }

            _showFriendIcon = true;
            // The button is shown now only if the bottom buttons are on. Otherwise _showFriendIcon
            // makes the next ShowHideBottomButtons call include it.
            if (_bottomButtonsOn)
            {
                MediatedMainPanelView.ShowHideFriendsButton(true);
            }
            CurrentFriendsBadgeChangedSignal.Dispatch(FriendBadgeLocationType.Sidepanel, FriendBadgeLocationType.MainHUD);
        }

        /// <summary>
        /// An invisible overlay is shown for the whole animation. The first progress report of the
        /// first section opens the main menu once, and every report of the last section pulses the
        /// side panel invite button. The returned promise resolves when the animation settles. With
        /// a one-item path both handlers attach to the same item.
        /// </summary>
        public IPromise PlayHideFriendsBadge()
        {
            var promiseResolver = new Promise();

            string token;
            OverlayManager.Show(OverlayType.Invisible, out token, null, true);

            var animationSlot = MediatedMainPanelView.InviteBadgeAnimationData;

            var startToRightAnimationSection = GetAnimationPathSection(HideBadgeAnimationPhasesEnum.StartToRightSide, animationSlot.UIPath);
            startToRightAnimationSection.OnSectionProgression += progress =>
            {
                ShowMainMenuSignal.Dispatch();
                // Turning notification off limits the main menu dispatch to the first report.
                startToRightAnimationSection.NotifyProgression = false;
            };

            var intoSidePanelAnimationSection = GetAnimationPathSection(HideBadgeAnimationPhasesEnum.IntoSidePanel, animationSlot.UIPath);
            intoSidePanelAnimationSection.OnSectionProgression += progress =>
            {
                DisplayManager.UseDisplayer<ISidePanelDisplayer>(this, displayer => { displayer.PlayInviteButtonPulse(); });
            };

            // Finally runs on success or failure, so the overlay is always hidden and the badge is
            // moved to the side panel.
            UIElementAnimator.AnimateUIElement(animationSlot, null).Finally(() =>
            {
                OverlayManager.Hide(token);
                MediatedMainPanelView.ShowHideFriendsButton(false);
                CurrentFriendsBadgeChangedSignal.Dispatch(FriendBadgeLocationType.MainHUD, FriendBadgeLocationType.Sidepanel);
                promiseResolver.Resolve();
                _showFriendIcon = false;
            });

            return promiseResolver;
        }

        /// <summary>
        /// Returns null for a null or empty path. Otherwise it picks the first item for
        /// StartToRightSide and the last for IntoSidePanel.
        /// </summary>
        private AnimationPathItem GetAnimationPathSection(HideBadgeAnimationPhasesEnum sectionEnum, AnimationPathItem[] uIPath)
        {
            if (uIPath.IsNullOrEmpty())
            {
                return null;
            }

            switch (sectionEnum)
            {
                case HideBadgeAnimationPhasesEnum.StartToRightSide:
                    return uIPath.First();
                
                case HideBadgeAnimationPhasesEnum.IntoSidePanel:
                    return uIPath.Last();
                
                default:
                    return null;
            }
        }

        /// <summary>
        /// Detaches the animation listener when a flow ends, so a flow that never reported an
        /// animation does not leave it armed for the next roll. The results are unused.
        /// </summary>
        private void FinishRoll(List<byte> diceResults)
        {
            DiceAnimationStartedSignal.RemoveListener(OnDiceAnimationStarted);
        }

        #endregion

        #region UI Tab buttons

        // Shop part

        public void OpenShop()
        {
            // Every shop opened from this panel is tagged with the top-bar purchase trigger.
            OpenShopSignal.Dispatch(new ShopOpenParameters(PurchaseTriggerType.TopBar));
        }
        #endregion

        #region Inventory

        /// <summary>
        /// Ignored while DisableEnableInventoryButton has the inventory disabled.
        /// </summary>
        private void ShowInventoryPanel()
        {
            if (_inventoryDisabled)
            {
                return;
            }

            OpenInventoryPanel();
        }

        /// <summary>
        /// While the player is engaged or a quest is processing, the landmarks button opens the
        /// inventory panel instead of the landmark bar.
        /// </summary>
        private void ShowLandmarksPanel()
        {
            if (_inventoryDisabled)
            {
                return;
            }

            var playerHasOwnDice = PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest;
            if (playerHasOwnDice)
            {
                OpenInventoryPanel();
            }
            else
            {
                OpenLandmarksPanel();
            }
        }

        /// <summary>
        /// Plays the unlock animation on the landmarks button. A login response uses no animation
        /// and a transition end uses the notification animation.
        /// </summary>
        private void OnLandmarksUnlocked()
        {
            MediatedMainPanelView.SetLandmarksButtonActive(MainPanelView.InventoryIconAnimationType.Unlock);
        }


        /// <summary>
        /// Opens the landmark bar immediately, tagged as triggered from the board.
        /// </summary>
        private void OpenLandmarksPanel()
        {
            var triggerData = new LandmarkBarTriggerData()
            {
                TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.Board,
                ImmediateAnimation = true
            };
            OpenLandmarkBarSignal.Dispatch(triggerData);
        }

        /// <summary>
        /// Opens the inventory immediately, tagged as opened from the board. Both the inventory and
        /// landmarks buttons can reach this.
        /// </summary>
        private void OpenInventoryPanel()
        {
            var triggerData = new InventoryPanelTriggerData
            {
                Trigger = OpenInventorySourceType.Board,
                ImmediateAnimation = true,
            };

            OpenInventoryPanelSignal.Dispatch(triggerData);
        }

        private void OpenQuestMenuPanel()
        {
            OpenMissionPanelSignal.Dispatch();
        }

        #endregion

        /// <summary>
        /// Runs on every player data change and pushes max energy, clones of the resource and
        /// player data, the next roll time and the rolls info type to the view.
        /// </summary>
        private void SyncPanel()
        {
            MediatedMainPanelView.SetMaxEnergy(PlayerModel.FinalMaxEnergy);
            MediatedMainPanelView.SyncPlayerData(ResourcesModel.GetPlayerResourcesClone(), PlayerModel.GetPlayerDataClone());
            MediatedMainPanelView.UpdateNextRollTime(PlayerModel.EnergyTimer, LoginSettingsModel.EnergySettings.EnergyRefillAmount);
            MediatedMainPanelView.SetRollsInfoType(LoginSettingsModel.EnergySettings);
        }

        /// <summary>
        /// Checked again here because the view's AdminOpenable is only set once, during
        /// registration.
        /// </summary>
        private void ToggleAdminPanel()
        {
            if (FeatureFlagsModel.NoAdmin)
            {
                return;
            }

            ToggleAdminPanelSignal.Dispatch();
        }

        /// <summary>
        /// A press while the player is engaged is dropped, which also ignores repeat taps during a
        /// throw. Otherwise it retains a token, subscribes once to the status, sends the request
        /// that matches the situation and releases the token when the timed promise settles.
        /// </summary>
        private void ThrowDice()
        {
            if(PlayerEngagementService.IsPlayerEngaged)
            {
                return;
            }

            // pressSuccess flips only when pressPromise resolves, so a rejection or a timeout
            // leaves it false and gets logged.
            var pressSuccess = false;
            var pressPromise = new Promise();
            pressPromise.Then(() => { pressSuccess = true; });

            var busyToken = PlayerEngagementService.RetainEngagement();

            ThrowDiceStatusSignal.AddOnce(status =>
            {
                // The board and transition flags are read when the status arrives, not when the
                // press happened.
                ResolveThrowDiceStatusPromise(status, pressPromise, BoardModel.IsOwnBoard, PlayerModel.IsInTransition);
            });

            // A transition takes priority over the board check, so a transition throw on the
            // player's own board sends the transition request.
            if (PlayerModel.IsInTransition)
            {
                RequestTransitionDiceThrowSignal.Dispatch();
            }
            else if (BoardModel.IsOwnBoard)
            {
                RequestThrowDiceSignal.Dispatch();
            }
            else
            {
                RequestAttackDiceThrowSignal.Dispatch();
            }

            // Finally runs whether the promise resolves, is rejected or times out, so the token is
            // always released within the timeout.
            DelayedDispatcher.TimeoutPromise(pressPromise, ROLL_PROMISE_TIMEOUT_DURATION).Finally(() =>
            {
                if (!pressSuccess)
                {
                    BKLoggingService.Log(THROW_DICE_TIMEOUT, LogLevelType.Error);
                }

                PlayerEngagementService.ReleaseEngagement(busyToken);
            });
        }

        /// <summary>
        /// Each listener attached in OnRegister is detached here, except the shop button listener.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            SetMainUIVisibilitySignal.RemoveListener(SetUIVisibility);
            PlayerDataChangedSignal.RemoveListener(SyncPanel);
            ShowGatchaSignal.RemoveListener(OnShowGatchaMachine);
            GatchaFullyShownSignal.RemoveListener(OnGatchaShown);
            TransitionHasBegunSignal.RemoveListener(OnTransitionStarted);
            TransitionHasEndedSignal.RemoveListener(OnTransitionEnded);
            StartStealFlowSignal.RemoveListener(OnStealStarted);
            InventoryDataChangedSignal.RemoveListener(UpdateInventoryIcon);
            ResponseLoginSuccessSignal.RemoveListener(OnSuccessfulLogin);
            LandmarksButtonUnlockedSignal.RemoveListener(OnLandmarksUnlocked);

            MediatedMainPanelView.SecretButtonClicked.RemoveListener(ToggleAdminPanel);

            MediatedMainPanelView.OpenInventoryButtonClicked.RemoveListener(ShowInventoryPanel);
            MediatedMainPanelView.OpenQuestMenuButtonClicked.RemoveListener(OpenQuestMenuPanel);

            MediatedMainPanelView.OpenLandmarksButtonClicked.RemoveListener(ShowLandmarksPanel);

            StartDiceFlowSignal.RemoveListener(OnStartDiceFlow);
            StartAttackDiceFlowSignal.RemoveListener(OnStartDiceFlow);
            StartTransitionDiceFlowSignal.RemoveListener(OnStartDiceFlow);
            DiceFlowEndedSignal.RemoveListener(FinishRoll);
            AttackDiceFlowEndedSignal.RemoveListener(FinishRoll);

            JailPlayerSignal.RemoveListener(OnJailPlayer);
            BoardDataLoadedSignal.RemoveListener(OnBoardLoaded);
            UnJailPlayerToHomeSignal.RemoveListener(OnJailPlayerRelease);
            JailPlayerInstantSignal.RemoveListener(OnJailPlayerInstant);

            CutsceneHasStartPlayingSignal.RemoveListener(OnCutsceneBegan);
            CutsceneHasEndedSignal.RemoveListener(OnCutsceneEnded);

            PartyAboutToStartSignal.RemoveListener(OnPartyStarting);
            PartyEndedSignal.RemoveListener(OnPartyEnded);
        }
    }
}
