/*
 * Runs the vending-machine screen: opening it with camera moves, buying hanging boxes, opening the
 * boxes that fall, and closing it with camera reset and analytics. ShowGatchaSignal starts a
 * one-frame-delayed show that holds an engagement token and a refresh timer, and HideGatchaSignal
 * releases both, so a hide is expected to follow each show. Purchases and timed refreshes are
 * queued one after another on _pendingBuyPromise. Each purchase's promise waits in _boughtGatchas
 * under its buy token until its fallen box is tapped, or until hiding applies every unopened one
 * at once. Overlays, panels, popups and the complete-set screen raise or lower a shared counter
 * that turns the view's interaction off while it is above zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Avatars;
using BoardKings.Board;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Gatcha.Signals;
using BoardKings.Inventory;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Audio.SFX;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using RSG;
using strange.extensions.context.api;
using Utils.GUI;
using VendingMachineAnalyticData = BoardKings.Analytics.Events.BKAnalyticsEventVendingMachineClosed.VendingMachineAnalyticData;

namespace BoardKings.Gatcha
{
    /// <summary>
    /// Passes itself as the borrower in every DisplayManager.UseDisplayer call, which is why it
    /// implements IDisplayBorrower.
    /// </summary>
    public class VendingMachineMediator : BaseMediator<VendingMachineView>, IDisplayBorrower
    {
        /// <summary>
        /// Used only in GetAdjustedCameraWorldAnchor, where it is scaled by how far
        /// GoldenAspectRatio exceeds 1. Being negative, it moves the camera back along the anchor's
        /// forward axis.
        /// </summary>
        private const float ADJUSTED_CAMERA_DISTANCE = -1.6f;
        
        /// <summary>
        /// Upper bound on fallen boxes. Once the view reports this many or more, taps on hanging
        /// boxes are ignored until the boxes are cleared on hide.
        /// </summary>
        private const int MAX_AMOUNT_OF_FALLEN_BOXES = 25;

        /// <summary>
        /// The first field of view is used only for the first leg of the locked-mode intro. The
        /// second is the final field of view in both modes.
        /// </summary>
        private const float FIRST_ZOOMED_IN_CAMERA_FOV = 35.5f;
        private const float ENTER_TIME_FOR_FIRST_CAMERA = 5f;
        private const float SECOND_ZOOMED_IN_CAMERA_FOV = 41.5f;
        private const float ENTER_TIME_FOR_SECOND_CAMERA = 4f;
        /// <summary>
        /// Seconds that hiding waits for unopened purchases to settle before the close steps in the
        /// Finally block run.
        /// </summary>
        private const float PRE_EXIT_RESOLVE_TIMEOUT = 2f;
        /// <summary>
        /// Pause in seconds, counted from the end of the first locked-mode camera move, before the
        /// second move starts.
        /// </summary>
        private const float DELAY_TIME_TO_SECOND_CAMERA_POSITION = 1.9f;
        /// <summary>
        /// Pause in seconds, counted after leftover purchases are applied on hide, before cops are
        /// dispatched to their tiles.
        /// </summary>
        private const float DELAY_BEFORE_POLICE_DISPATCH = 1f;

        private const string BOX_NOT_FOUND_ERROR = "No box for buy token '{0}'";
        private const string FAILED_RETREIVE_GOTCHAS = "Failed to retreive gotchas";
        private const string SHOW_FLOW_EXCEPTION = "Exception in the show vm flow {0}";
        
        /// <summary>
        /// True while the complete-set screen is up. It blocks taps on hanging and fallen boxes and
        /// stops the fallen-box Finally from dispatching OpenBoxAnimationFinishedSignal, because
        /// the complete-set close handler dispatches it instead.
        /// </summary>
        private bool _isCompleteSetShown;
        private bool _isShown;
        /// <summary>
        /// Set when this showing unlocked the machine. After the camera reset on hide it triggers
        /// one inventory-button indication and is then cleared.
        /// </summary>
        private bool _startedShowingInLockedMode;

        /// <summary>
        /// Number of active reasons to block interaction. It is read only through
        /// InteractionDisabilityCounter, whose setter keeps the view in sync.
        /// </summary>
        private int _interactionDisabilityCounter;

        /// <summary>
        /// Engagement token retained on show and released on hide. Null or empty means none is
        /// held, which keeps repeated shows from retaining a second token.
        /// </summary>
        private string _mainEngagmentToken;

        /// <summary>
        /// Reported through GatchaFullyHiddenSignal. It is set to true as soon as a tap passes the
        /// affordability check, before the queued buy actually runs.
        /// </summary>
        private bool _wasPurchaseMade;

        private Timer _refreshTimer;
        /// <summary>
        /// Purchase promises keyed by BuyToken. An entry is removed when its fallen box finishes
        /// opening, and the whole map is cleared on hide. A repeated token overwrites the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<string, IPromise<GatchaContentsData>> _boughtGatchas = new Dictionary<string, IPromise<GatchaContentsData>>();
        /// <summary>
        /// Avatar contents queued per avatar id in the order their buy promises resolve. Opening a
        /// fallen box dequeues from here, so two boxes holding the same avatar are matched
        /// first-in-first-out rather than box by box.
        /// </summary>
        private Dictionary<int, Queue<GatchaContentsData>> _avatarsIdToGatchaContentsData = new Dictionary<int, Queue<GatchaContentsData>>();
        /// <summary>
        /// Starts out already resolved, so the first purchase chained onto it runs without waiting.
        /// Each later purchase or refresh is chained onto the previous one and replaces this field.
        /// </summary>
        private Promise _pendingBuyPromise = (Promise) Promise.Resolved();
        private OpenVendingMachineSourceType _openVendingMachineSourceType;
        private VendingMachineAnalyticData vendingMachineAnalyticData = new VendingMachineAnalyticData();

        /// <summary>
        /// Cop tile indices collected from opened and leftover boxes. It is cleared on show and
        /// read, in full, by the delayed dispatch step in ResolveAndApplyBuyRequests during hide.
        /// </summary>
        private readonly List<byte> _newPoliceToDispatch = new List<byte>();
        /// <summary>
        /// Every write pushes the state to the view: any value above zero disables interaction.
        /// Each increment needs a matching decrement. A value at or below zero leaves interaction
        /// enabled, and a show resets it to zero.
        /// </summary>
        private int InteractionDisabilityCounter
        {
            set
            {
                _interactionDisabilityCounter = value;

                MediatedView.InteractionDisabled = _interactionDisabilityCounter > 0;
            }
            get
            {
                return _interactionDisabilityCounter;
            }
        }
        
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public AvatarChangeAppearanceSignal ChangeAppearanceSignal { get; private set; }

        [Inject]
        public CompleteSetClosedSignal CompleteSetClosedSignal { get; set; }

        [Inject]
        public OpenBoxAnimationStartedSignal OpenBoxAnimationStartedSignal { get; set; }

        [Inject]
        public OpenBoxAnimationFinishedSignal OpenBoxAnimationFinishedSignal { get; set; }

        [Inject]
        public PlayerCompletedSetSignal ShowCompleteSetSignal { get; set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; set; }

        [Inject]
        public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }

        [Inject]
        public BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal { get; private set; }

        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }

        [Inject]
        public InitUIPanelSignal InitUIPanelSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        /// <summary>
        /// Hooks show and hide signals and the view's box events, and sets the locked box state
        /// when the model says the machine is still locked. The world-click listener is added only
        /// when the login response allows clicking the machine, and OnRemove checks the same flag
        /// before removing it.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            AddListener<ShowGatchaSignal, OpenVendingMachineSourceType>(StartShowing);
            AddListener<HideGatchaSignal>(ResolveUnopenedAndStartHiding);

            MediatedView.SetBunniesToUnlockAmount(VendingMachineModel.BunniesToUnlockAmount);

            if (!VendingMachineModel.IsGatchaUnlocked)
            {
                MediatedView.ViewState = VendingMachineViewState.Box;
            }
            
            MediatedView.OnHangingBoxTapped.AddListener(OnHangingBoxTapped);
            MediatedView.OnFallenBoxTapped.AddListener(OnFallenBoxTapped);
            MediatedView.OnBoxOpenAnimationFinishedSignal.AddListener(OnBoxOpenAnimationFinished);

            if (LoginContext.LoginResponse.IsAbleToClickOnVendingMachine)
            {
                BackPanelWorldObjectClickedSignal.AddListener(OnWorldObjectClick);
            }
            
            SetupDisablingSignals();
        }

        /// <summary>
        /// Registers four pairs of signals on the shared counter. A panel, inventory, shop or popup
        /// opening adds one, and its closing signal subtracts one. The pairs match by position in
        /// the two arrays, for example OpenShopSignal with ShopDidDisappearSignal.
        /// </summary>
        private void SetupDisablingSignals()
        {
            Type[] incrementInteractionDisability = {typeof(SidePanelWillAppearSignal), typeof(OpenInventoryPanelSignal), typeof(OpenShopSignal), typeof(ShowPopupSignal)};

            foreach (Type disableType in incrementInteractionDisability)
            {
                // Each lambda captures nothing per iteration except the property, so every listed
                // signal type adjusts the same counter.
                AddListener(disableType, () => InteractionDisabilityCounter++);
            }

            Type[] decrementInteractionDisability = {typeof(SidePanelWillDisappearSignal), typeof(InventoryDidDisappearSignal), typeof(ShopDidDisappearSignal), typeof(HidePopupSignal)};

            foreach (Type enableType in decrementInteractionDisability)
            {
                AddListener(enableType, () => InteractionDisabilityCounter--);
            }
        }

        /// <summary>
        /// Removes exactly the listeners OnRegister added on the view and back panel, then lets the
        /// base class remove the signal listeners.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OnHangingBoxTapped.RemoveListener(OnHangingBoxTapped);
            MediatedView.OnFallenBoxTapped.RemoveListener(OnFallenBoxTapped);
            MediatedView.OnBoxOpenAnimationFinishedSignal.RemoveListener(OnBoxOpenAnimationFinished);

            if (LoginContext.LoginResponse.IsAbleToClickOnVendingMachine)
            {
                BackPanelWorldObjectClickedSignal.RemoveListener(OnWorldObjectClick);
            }
            
            base.OnRemove();
        }
        
        /// <summary>
        /// Waits one frame after StartShowing dispatched InitUIPanelSignal, then sets up the whole
        /// session. Any exception is logged and turned into a HideGatchaSignal, so a failed show
        /// goes through the normal hide path and releases what was retained.
        /// </summary>
        IEnumerator WaitToStartShowing(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            yield return null;
            
            try
            {
                // Only retains a new token when none is held, so showing twice without hiding does
                // not hold two engagements.
                if (string.IsNullOrEmpty(_mainEngagmentToken))
                {
                    _mainEngagmentToken = PlayerEngagementService.RetainEngagement();
                }

                _isShown = true;
                _wasPurchaseMade = false;

                // Resetting to zero discards any count left over from earlier panels or popups
                // before this session starts.
                InteractionDisabilityCounter = 0;

                _isCompleteSetShown = false;
                _openVendingMachineSourceType = openVendingMachineSourceType;

                // First-box state and price are copied to the view before Initialize, so the
                // hanging boxes built next can show the first-box price.
                MediatedView.IsFirstBoxState = VendingMachineModel.IsGatchaFirstBoxState;
                _newPoliceToDispatch.Clear();
                MediatedView.FirstBoxStatePrice = VendingMachineModel.FirstBoxStatePrice;
                MediatedView.Initialize();
                MediatedView.SetHangingBoxes(GenerateBoxDefinitions(VendingMachineModel.MachineSlots));
                MediatedView.UpdateUnopenedBoxesCounter();
                GetSignal<DiceHideSignal>().Dispatch();

                GetSignal<GatchaStateChanged>().Dispatch(true);

                // Starts the timer that swaps the hanging boxes when the model's refresh time
                // elapses. It is stopped only on hide.
                ScheduleTimedBoxesRefresh();

                vendingMachineAnalyticData.Reset();
                // Records the whole seconds left until refresh at the moment of opening, for the
                // closed event sent on hide.
                vendingMachineAnalyticData.RefreshTimerOnOpen = (int)VendingMachineModel.TimeToNextRefresh.TotalSeconds;

                BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineOpened(_openVendingMachineSourceType));

                VendingMachineEnterAnimationStartedSignal.Dispatch();
        
                PlayZoomInOutSound();
                

                // An unlocked machine gets a single camera move. A locked one plays the two-leg
                // intro, which also marks the machine as unlocked in the model.
                if (VendingMachineModel.IsGatchaUnlocked)
                {
                    StartShowInUnlockedMode();
                }
                else
                {
                    StartShowInLockedMode();
                }
                
                BackPanelViewClickSignal.Dispatch(Vector2.zero);
            }
            catch (Exception e)
            {
                JalsaVio.Log(string.Format(SHOW_FLOW_EXCEPTION, e), LogLevelType.Exception);
                GetSignal<HideGatchaSignal>().Dispatch();
            }
        }
       
        /// <summary>
        /// Initializes the inventory panel first, then defers the rest to the coroutine so that
        /// setup runs on the next frame.
        /// </summary>
        private void StartShowing(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            InitUIPanelSignal.Dispatch(UIPanelType.Inventory, null);
            StartCoroutine(WaitToStartShowing(openVendingMachineSourceType));
        }
        
        /// <summary>
        /// Registers the one-shot finish handler before dispatching the move, so the end of this
        /// move switches the view to HighPoly and signals that the machine is fully shown. No
        /// Duration is set, so the move uses whatever the camera service applies by default.
        /// </summary>
        private void StartShowInUnlockedMode()
        {
            GameCameraService.MoveCameraFinished.AddOnce(() =>
            {
                MediatedView.ViewState = VendingMachineViewState.HighPoly;
                GetSignal<GatchaFullyShownSignal>().Dispatch();
            });

            MoveCameraData moveCameraData = new MoveCameraData
            {
                WorldPosition = GetAdjustedCameraWorldAnchor(MediatedView.SecondCameraWorldAnchor),
                LookAt = MediatedView.SecondCameraWorldLookAt
            };
            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
            GameCameraService.AnimateCameraFOV.Dispatch(SECOND_ZOOMED_IN_CAMERA_FOV, null);
        }

        /// <summary>
        /// Pulls the camera back on screens wider than the golden ratio. For example, with
        /// GoldenAspectRatio 1.3 the offset is forward × -1.6 × 0.3 = forward × -0.48 added to the
        /// anchor's position. At a ratio of 1 or below the anchor position is returned unchanged.
        /// </summary>
        private Vector3 GetAdjustedCameraWorldAnchor(Transform anchor)
        {
            return CanvasScreenManager.GoldenAspectRatio > 1 ? anchor.forward * ADJUSTED_CAMERA_DISTANCE * (CanvasScreenManager.GoldenAspectRatio - 1) + anchor.position : anchor.position;
        }

        /// <summary>
        /// Shows HighPoly at once and moves to the first anchor over 5 seconds while zooming to FOV
        /// 35.5. When that move ends it waits 1.9 seconds before the second leg. Marking the model
        /// as unlocked here makes the next show take the unlocked path.
        /// </summary>
        private void StartShowInLockedMode()
        {
            MediatedView.ViewState = VendingMachineViewState.HighPoly;

            GameCameraService.MoveCameraFinished.AddOnce(() =>
            {
                // The second leg registers its own one-shot finish handler, and only that handler
                // dispatches GatchaFullyShownSignal in locked mode.
                DelayedDispatcher.DelayedPromise(DELAY_TIME_TO_SECOND_CAMERA_POSITION)
                    .Then(() => SetSecondCameraPosition());
            });

            MoveCameraData moveCameraData = new MoveCameraData
            {
                WorldPosition = GetAdjustedCameraWorldAnchor(MediatedView.FirstCameraWorldAnchor),
                LookAt = MediatedView.FirstCameraWorldLookAt,
                Duration = ENTER_TIME_FOR_FIRST_CAMERA
            };
            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
            GameCameraService.AnimateCameraFOV.Dispatch(FIRST_ZOOMED_IN_CAMERA_FOV, moveCameraData.Duration);

            MediatedView.StartOpenVendingContainerBox();

            VendingMachineModel.IsGatchaUnlocked = true;

            _startedShowingInLockedMode = true;
        }

        /// <summary>
        /// Moves to the second anchor over 4 seconds at FOV 41.5. The finish handler is added
        /// before the move is dispatched so the completion is not missed.
        /// </summary>
        private void SetSecondCameraPosition()
        {
            MoveCameraData moveCameraData = new MoveCameraData
            {
                WorldPosition = GetAdjustedCameraWorldAnchor(MediatedView.SecondCameraWorldAnchor),
                LookAt = MediatedView.SecondCameraWorldLookAt,
                Duration = ENTER_TIME_FOR_SECOND_CAMERA
            };

            GameCameraService.MoveCameraFinished.AddOnce(() =>
            {
                GetSignal<GatchaFullyShownSignal>().Dispatch();
            });
            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
            GameCameraService.AnimateCameraFOV.Dispatch(SECOND_ZOOMED_IN_CAMERA_FOV, moveCameraData.Duration);
        }

        /// <summary>
        /// When the refresh time elapses, interaction is blocked at once and the refresh is queued
        /// behind any pending purchase, so boxes are never swapped in the middle of a buy. On
        /// success the timer is scheduled again and the hanging boxes are rebuilt unless the
        /// model's slots are null or empty. A failure is only logged, and no new timer is set.
        /// </summary>
        private void ScheduleTimedBoxesRefresh()
        {
            _refreshTimer = TimerRunner.FireTimer((float) VendingMachineModel.TimeToNextRefresh.TotalSeconds, timer =>
            {
                // This increment is paired with the decrement in Finally. ShowOverlay and
                // HideOverlay add and remove their own separate count.
                InteractionDisabilityCounter ++;
                string token = null;
                
                // Replacing _pendingBuyPromise makes any purchase tapped during the refresh wait
                // for it. Catch turns a failure into a resolved chain, so later purchases still
                // run.
                _pendingBuyPromise = (Promise) _pendingBuyPromise.Then(() =>
                {
                    token = ShowOverlay();

                    return VendingMachineModel.RefreshBoxes();

                }).Then(() =>
                {
                    ScheduleTimedBoxesRefresh();

                    if (!VendingMachineModel.MachineSlots.IsNullOrEmpty())
                    {
                        MediatedView.SetHangingBoxes(GenerateBoxDefinitions(VendingMachineModel.MachineSlots));
                    }
                }).Catch(exception =>
                {
                    BkLoggingService.Log("Error refreshing machine " + exception);
                })
                    .Finally(() =>
                    {
                        InteractionDisabilityCounter --;
                        HideOverlay(token);
                    }) as Promise;
            });
        }

        /// <summary>
        /// Maps model slots to view definitions one to one. A null slot becomes a null definition,
        /// so slot positions are kept. A missing SkinVariation counts as 0.
        /// </summary>
        private List<VendingMachineBoxDefinition> GenerateBoxDefinitions(List<BaseGatchaData> gatchaDatas)
        {
            return gatchaDatas.Select(data =>
            {
                if (data == null)
                {
                    return null;
                }
                int skinVariation = data.SkinVariation ?? 0;
                // A theme box whose theme assets are not available is downgraded to Generic by
                // changing the shared data object itself, so later reads of BoxType see Generic
                // too.
                if (data.BoxType == GatchaBoxType.Theme && !ThemeAssetsProvider.IsThemeAvailable(skinVariation))
                {
                    data.BoxType = GatchaBoxType.Generic;
                }
                VendingMachineBoxDefinition def = new VendingMachineBoxDefinition {GatchaData = data};
                def.BoxObject = ThemeAssetsLoader.LoadVendingMachineBox(data.BoxType, data.SkinVariation ?? 0);
                return def;
            }).ToList();
        }

        /// <summary>
        /// Marks the machine hidden, covers it with an overlay, and applies every purchase whose
        /// box was never opened, waiting at most 2 seconds. The Finally block then does the close
        /// work once that promise settles: it releases the engagement, clears purchase state and
        /// fallen boxes, resets the camera, stops the timer and reports the session.
        /// </summary>
        private void ResolveUnopenedAndStartHiding()
        {
            _isShown = false;
            string token = ShowOverlay();

            // Only unopened purchases are still in _boughtGatchas, because opened ones remove
            // themselves in their Finally block. Their contents are therefore applied here, not
            // lost.
            DelayedDispatcher.TimeoutPromise(ResolveAndApplyBuyRequests(), PRE_EXIT_RESOLVE_TIMEOUT)
                .Finally(() =>
                {
                    if (!string.IsNullOrEmpty(_mainEngagmentToken))
                    {
                        PlayerEngagementService.ReleaseEngagement(_mainEngagmentToken);
                        _mainEngagmentToken = null;
                    }

                    HideOverlay(token);
                    _boughtGatchas.Clear();
                    _avatarsIdToGatchaContentsData.Clear();
                    MediatedView.ClearFallenBoxes();
                    MediatedView.ViewState = VendingMachineViewState.LowPoly;
                    
                    GetSignal<GatchaStateChanged>().Dispatch(false);
                    // The reset-finished handler is registered before the reset is dispatched. It
                    // performs the final steps that must wait for the camera to return.
                    GameCameraService.ResetCameraToDefaultFinished.AddOnce(OnResetCameraToDefaultFinished);
                    PlayZoomInOutSound();
                    GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
                    
                    if (_refreshTimer != null)
                    {
                        _refreshTimer.Stop();
                        _refreshTimer = null;
                    }
                    
                    BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineClosed(
                        VendingMachineModel.VendingMachineId,
                        _openVendingMachineSourceType,
                        vendingMachineAnalyticData.AmountOfFreeBox,
                        vendingMachineAnalyticData.TotalItemsBought,
                        vendingMachineAnalyticData.TotalPriceGems,
                        vendingMachineAnalyticData.RefreshTimerOnOpen,
                        vendingMachineAnalyticData.AmountOfDiceUnlocked
                    ));
                });
        }

        /// <summary>
        /// Runs after the camera is back at its default. If this session unlocked the machine, it
        /// plays the inventory button indication once and clears the flag. It then publishes the
        /// exit event and reports whether any purchase was made.
        /// </summary>
        private void OnResetCameraToDefaultFinished()
        {
            if (_startedShowingInLockedMode)
            {
                DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
                {
                    displayer.PlayInventoryButtonIndication();
                });

                _startedShowingInLockedMode = false;
            }
            
            BKEventService.PublishEvent(BKEventType.ExitVM);
            GetSignal<GatchaFullyHiddenSignal>().Dispatch(_wasPurchaseMade);
        }

        /// <summary>
        /// Waits for all remaining purchase promises. It then adds each result to the inventory
        /// with the false flag and totals their Keys and Energy into one resource change, applied
        /// once. After a one-second delay a regular cop is dispatched for every collected tile,
        /// including tiles from boxes opened earlier this session. If any purchase fails, All fails
        /// and none of these steps run.
        /// </summary>
        private IPromise ResolveAndApplyBuyRequests()
        {
            return Promise<GatchaContentsData>.All(_boughtGatchas.Values).Then(datas =>
            {
                BKResource modifiedResources = BKResource.Zero;
                
                foreach (GatchaContentsData data in datas)
                {
                    VendingMachineModel.AddContentsToInventory(data, false);
                    modifiedResources += GetGatchModifiedResources(data);

                    if (data.NewCopPosition.HasValue)
                    {
                        _newPoliceToDispatch.Add(data.NewCopPosition.Value);
                    }
                }
                
                ResourcesModel.ModifyResources(modifiedResources);

                DelayedDispatcher.DelayedPromise(DELAY_BEFORE_POLICE_DISPATCH)
                    .Then(() =>
                    {
                        foreach (byte newCopPosition in _newPoliceToDispatch)
                        {
                            DispatchPoliceToTileSignal.Dispatch(new DispatchPoliceToTileSignalContext {PathTileIndex = newCopPosition, CopType = CopType.RegularCop});
                        }
                    });
                
                PlayerDataChangedSignal.Dispatch();

                return Promise.Resolved();
            });
        }

        /// <summary>
        /// Only Keys and Energy produce a resource change. Energy goes through SetLongEnergySafe,
        /// and every other item type, such as avatars, returns an empty resource.
        /// </summary>
        private BKResource GetGatchModifiedResources(GatchaContentsData gatchaContents)
        {
            BKResource resourceToAdd = new BKResource();
            switch (gatchaContents.ItemType)
            {
                case PurchaseItemType.Keys:
                    resourceToAdd.Keys = gatchaContents.Amount;
                    break;
                case PurchaseItemType.Energy:
                    resourceToAdd.SetLongEnergySafe(gatchaContents.Amount);
                    break;
            }

            return resourceToAdd;
        }

        /// <summary>
        /// Taps are ignored while the complete-set screen is up or while 25 boxes have fallen. The
        /// price is the first-box price while the model is in first-box state, and the box's own
        /// price otherwise. If the player cannot afford it, a critical OutOfGems popup is shown and
        /// nothing is queued.
        /// </summary>
        private void OnHangingBoxTapped(VendingMachineBox box, int index)
        {
            if (_isCompleteSetShown || MaxBoxesReached())
            { 
                return;
            }

            BKResource currentPrice = VendingMachineModel.IsGatchaFirstBoxState ? VendingMachineModel.FirstBoxStatePrice : box.Definition.GatchaData.Price;
            
            bool canAfford = ResourcesModel.CanPlayerAffordResource(currentPrice);

            if (!canAfford)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical));
                return;

            }

            // If an earlier purchase is still running, an overlay covers the screen until it
            // settles. This tap's purchase is then queued behind it.
            if (_pendingBuyPromise.CurState == PromiseState.Pending)
            {
                string overlayToken = ShowOverlay();
                _pendingBuyPromise.Finally(() =>
                {
                    HideOverlay(overlayToken);
                });
            }
            
            // Set before the queued purchase runs, so a tap whose buy later fails still counts as
            // a purchase when the hidden signal fires.
            _wasPurchaseMade = true;
            _pendingBuyPromise = (Promise) _pendingBuyPromise.Then(() =>
            {
                // For theme boxes, asks the provider to load that theme's assets first, so they
                // are more likely to be ready when the box is opened.
                if (box.Definition.GatchaData.BoxType == GatchaBoxType.Theme)
                {
                    ThemeData theme = InventoryModel.InventoryData.GetThemeData(box.Definition.GatchaData.SkinVariation.GetValueOrDefault());
                    ThemeAssetsProvider.PrioritizeThemes(theme);
                }

                PlayItemChosenSound();
                
                MediatedView.DropBox(box);
                MediatedView.UpdateUnopenedBoxesCounter();

                var vendingMachineId = VendingMachineModel.VendingMachineId;
                IPromise<GatchaContentsData> buyPromise = VendingMachineModel.Buy(box.Definition.GatchaData);
                // Free-ness is taken from the price computed at tap time, which may be the
                // first-box price rather than the box's listed price.
                var wasGatchasFree = currentPrice.IsZero;

                // Copies the first-box state and price back to the view after Buy is called,
                // because later taps read the model's current values.
                MediatedView.IsFirstBoxState = VendingMachineModel.IsGatchaFirstBoxState;
                MediatedView.FirstBoxStatePrice = VendingMachineModel.FirstBoxStatePrice;
                // Stored under the buy token so that tapping the fallen box, or hiding, can find
                // this purchase's result.
                _boughtGatchas[box.Definition.GatchaData.BuyToken] = buyPromise;

                // Non-avatar contents are skipped. Avatar contents are queued for the fallen-box
                // tap, and a Gold box is reskinned with the theme of the avatar it turned out to
                // hold.
                buyPromise.Then(contents =>
                {
                    if (contents.Avatar == null)
                    {
                        return;
                    }
                    
                    if (!_avatarsIdToGatchaContentsData.ContainsKey(contents.AvatarId))
                    {
                        _avatarsIdToGatchaContentsData[contents.AvatarId] = new Queue<GatchaContentsData>();
                    }

                    _avatarsIdToGatchaContentsData[contents.AvatarId].Enqueue(contents);

                    if (box.Definition.GatchaData.BoxType == GatchaBoxType.Gold)
                    {
                        int themeId = InventoryModel.InventoryData.GetAvatarTheme(contents.Avatar.AvatarId).ThemeId;
                        
                        box.gameObject.ChangeSkin(ThemeAssetsLoader.GetPlayerSkinData(themeId), Utils.ThemeStrategies.GatchaThemeLitStrategy.Instance);
                    }
                });

                buyPromise.Then(contents =>
                {
                    HandleOnHangingBoxTappedAnalytic(vendingMachineId, box, contents, index, wasGatchasFree);
                });

                // Returning this promise makes the next queued purchase wait for this one's
                // contents. When the last hanging box has been taken, the row is rebuilt from the
                // model's slots.
                return buyPromise.Then(contents =>
                {

                    if (MediatedView.HangingBoxesCount == 0)
                    {
                        MediatedView.SetHangingBoxes(GenerateBoxDefinitions(VendingMachineModel.MachineSlots));
                    }
                    
                    return Promise.Resolved();
                });

            }).Catch(exception =>
            {
                BkLoggingService.Log("Error buying box " + exception, LogLevelType.Error);
            }) as Promise;
        }
        
        private void PlayZoomInOutSound()
        {
            SFXManager.Play("ZoomInOutVending");
        }
        
        private void PlayItemChosenSound()
        {
            SFXManager.Play("ClickOnItem");
        }

        /// <summary>
        /// Updates the session totals and sends one event per purchase. A box counts as free if it
        /// was free at tap time or its listed price is zero. Otherwise its gem price is added. For
        /// example, paid boxes of 10 and 20 gems give TotalPriceGems 30 and TotalItemsBought 2. The
        /// item type stays Avatar, with amount 0, unless the box is a Utility box.
        /// </summary>
        private void HandleOnHangingBoxTappedAnalytic(string vendingMachineId, VendingMachineBox box, GatchaContentsData contents, int index, bool isFree)
        {
            int priceGems = 0;

            if (contents.UnlockedDice != null)
            {
                vendingMachineAnalyticData.AmountOfDiceUnlocked ++;
            }
            
            string themeName = null;
            
            // The theme name is looked up only when the box has a SkinVariation; otherwise null is
            // sent.
            if (box.Definition.GatchaData.SkinVariation != null)
            {
                ThemeData themeData = InventoryModel.InventoryData.GetThemeData(box.Definition.GatchaData.SkinVariation.Value);

                themeName = themeData.ThemeName;
            }
            
            if (isFree || box.Definition.GatchaData.Price.IsZero)
            {
                vendingMachineAnalyticData.AmountOfFreeBox++;
            }
            else
            {
                priceGems = box.Definition.GatchaData.Price.PremiumCurrency;
                vendingMachineAnalyticData.TotalPriceGems +=  priceGems;
                vendingMachineAnalyticData.TotalItemsBought++;
            }

            BKAnalyticsAvatarData avatarAnalyticData = null;

            if (contents.Avatar != null)
            {
                avatarAnalyticData = new BKAnalyticsAvatarData(InventoryModel.InventoryData, contents.Avatar);
            }

            PurchaseItemType itemType = PurchaseItemType.Avatar;
            long amount = 0;

            if (box.Definition.GatchaData.BoxType == GatchaBoxType.Utility)
            {
                itemType = contents.ItemType;
                amount = contents.Amount;
            }
            
            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineGetBox(vendingMachineId, box.Definition.GatchaData.BoxType, box.Definition.GatchaData.IsPersonalized,
                                                                                         themeName, box.OriginalSlot, priceGems, (int) VendingMachineModel.TimeToNextRefresh.TotalSeconds, itemType, amount, avatarAnalyticData));

        }
        
        private bool MaxBoxesReached()
        {
            return MediatedView.CurrentFallenBoxesAmount >= MAX_AMOUNT_OF_FALLEN_BOXES;
        }

        private void OnWorldObjectClick(RaycastHit hit)
        {
            if (MediatedView.IsRaycastHitMine(hit))
            {
                OnViewClicked();
            }
        }

        /// <summary>
        /// Opens the machine from a world click only when it is unlocked, the player is not engaged
        /// elsewhere and the board is the player's own. A busy token holds engagement while the
        /// boxes refresh. That token is released on the next HideGatchaSignal after a successful
        /// show, or right away if the refresh fails.
        /// </summary>
        private void OnViewClicked()
        {
            if (VendingMachineModel.IsGatchaUnlocked && !PlayerEngagementService.IsPlayerEngaged && BoardModel.IsOwnBoard)
            {
                var busyToken = PlayerEngagementService.RetainEngagement();

                VendingMachineModel.RefreshBoxes().Then(() =>
                {
                    GetSignal<ShowGatchaSignal>().Dispatch(OpenVendingMachineSourceType.Menu);
                    RegisterTheReleaseOfToken(busyToken);
                })
                    .Catch(e =>
                    {
                        BkLoggingService.Log(FAILED_RETREIVE_GOTCHAS + e, LogLevelType.Error);
                        PlayerEngagementService.ReleaseEngagement(busyToken);
                    });
            }
        }

        /// <summary>
        /// AddOnce means the token is released by the first HideGatchaSignal only, then the
        /// listener drops away.
        /// </summary>
        private void RegisterTheReleaseOfToken(string token)
        {
            GetSignal<HideGatchaSignal>().AddOnce(() =>
            {
                PlayerEngagementService.ReleaseEngagement(token);
            });
        }

        /// <summary>
        /// Opens a fallen box whose purchase is known. It disables the inventory button and
        /// interaction until done, and waits for the purchase and, for non-utility boxes, the
        /// avatar theme's assets. It then plays the opening sequence and applies resources
        /// afterwards. An unknown buy token is logged and the tap is ignored.
        /// </summary>
        private void OnFallenBoxTapped(VendingMachineBox box)
        {
            if (_isCompleteSetShown)
            {
                return;
            }
            string buyToken = box.Definition.GatchaData.BuyToken;

            if (!_boughtGatchas.ContainsKey(buyToken))
            {
                BkLoggingService.Log(string.Format(BOX_NOT_FOUND_ERROR, buyToken), LogLevelType.Error);
                return;
            }

            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
            {
                displayer.DisableEnableInventoryButton(false);
            });

            InteractionDisabilityCounter++;
            
            _boughtGatchas[buyToken].Then(data =>
            {
                if (data.GatchaData.BoxType == GatchaBoxType.Utility)
                {
                    return Promise<GatchaContentsData>.Resolved(data);
                }
                int candidateThemeId = InventoryModel.InventoryData.GetAvatarTheme(data.AvatarId).ThemeId;
                return ThemeAssetsProvider.GetThemeReadyPromise(candidateThemeId).Then(() => Promise<GatchaContentsData>.Resolved(data));
            }).Then(contents =>
                {
                    GameObject avatarGameObject = null;
                    GameObject gatchaAvatarGameObject = null;

                    bool isDuplicate = false;
                    bool unlockedCompleteSet = false;

                    VendingMachineCompleteSetData completeSetData = null;
                    Sprite logoSprite = null;

                    // For avatar contents, the queued contents for that avatar id replace the
                    // promise's value, and a duplicate also loads the player's current avatar for
                    // the side-by-side view. Contents with UnlockedDice lead to the complete-set
                    // path. A logo is loaded only when the theme is available.
                    if (contents.Avatar != null)
                    {
                        contents = _avatarsIdToGatchaContentsData[contents.AvatarId].Dequeue();

                        gatchaAvatarGameObject =
                            AvatarsResourceProvider.GetAvatar(contents.AvatarId, (AvatarType) contents.Avatar.HighestAvailableAvatarType,
                                                              AvatarSizeType.Profile_1, true);
                        
                        var avatarData = InventoryModel.InventoryData.GetAvatarById(contents.AvatarId);

                        // TimesCollected above 1 means the player already owned this avatar before
                        // this box.
                        isDuplicate = contents.Avatar.TimesCollected > 1;

                        if (isDuplicate)
                        {
                            avatarGameObject = AvatarsResourceProvider.GetAvatar(avatarData.AvatarId, (AvatarType) avatarData.HighestAvailableAvatarType,
                                                                                 AvatarSizeType.Profile_1, true);
                        }

                        if (contents.UnlockedDice != null)
                        {
                            unlockedCompleteSet = true;
                            completeSetData = new VendingMachineCompleteSetData
                            {
                                AvatarId = contents.AvatarId,
                                AvatarTheme = InventoryModel.InventoryData.GetAvatarTheme(contents.AvatarId).ThemeId
                            };
                        }
                        
                        logoSprite = TryGetLogoSprite(InventoryModel.InventoryData.GetAvatarTheme(contents.AvatarId).ThemeId);

                    }

                    IPromise sequencePromise = MediatedView.StartOpenBoxSequence(box, avatarGameObject, gatchaAvatarGameObject, contents, logoSprite, isDuplicate,
                                                             completeSetData);
                    
                    OpenBoxAnimationStartedSignal.Dispatch();
                    MediatedView.UpdateUnopenedBoxesCounter();
                    // Resources are applied only after the opening sequence ends. A new cop tile
                    // is queued for dispatch during hide.
                    sequencePromise.Then(() =>
                    {
                        ResourcesModel.ModifyResources(GetGatchModifiedResources(contents));
                        PlayerDataChangedSignal.Dispatch();

                        if (contents.NewCopPosition != null)
                        {
                            _newPoliceToDispatch.Add(contents.NewCopPosition.Value);
                        }
                    });

                    // On the complete-set path the inventory is updated when the view signals the
                    // avatar unlock. The inventory animation then plays, followed by the
                    // complete-set screen. The returned promise resolves only after that screen
                    // closes, so the Finally block waits for it.
                    if (unlockedCompleteSet)
                    {
                        int unlockedDice = (int) contents.UnlockedDice;

                        var completeSetPromise = new Promise();
                        MediatedView.CompletSetUnlockAvatarSignal.AddOnce(() =>
                        {
                            VendingMachineModel.AddContentsToInventory(contents, true);
                            DisplayManager.UseDisplayer<IInventoryDisplayer>(this, displayer =>
                            {
                                displayer.RefreshInventory();
                                displayer.ShowInventoryCompleteSetAnimation(unlockedDice).Then(() =>
                                {
                                    StartCompleteSet(unlockedDice).Then(() =>
                                    {
                                        completeSetPromise.Resolve();
                                    });
                                });
                            });
                        });
                        
                        return completeSetPromise;
                    }

                    // On the normal path the contents are added to the inventory, with the true
                    // flag, once the sequence finishes.
                    return sequencePromise.Then(() =>
                    {
                        VendingMachineModel.AddContentsToInventory(contents, true);
                    });
                }).Catch(exception =>
                {
                    // On any failure the error is logged and the fallen box is destroyed, so it
                    // cannot be tapped again.
                    BkLoggingService.Log("Exception was thrown opening box " + exception, LogLevelType.Exception);
                    MediatedView.DestroyFallenBox(box);
                })
                .Finally(() =>
                {
                    DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
                    {
                        displayer.DisableEnableInventoryButton(true);
                    });
                    
                    InteractionDisabilityCounter--;
                    _boughtGatchas.Remove(buyToken);

                    if (!_isCompleteSetShown)
                    {
                        OpenBoxAnimationFinishedSignal.Dispatch();
                    }
                });
        }

        private Sprite TryGetLogoSprite(int themeId)
        {
            return ThemeAssetsProvider.IsThemeAvailable(themeId) ? ThemeAssetsLoader.LoadThemeLogo(themeId) : null;
        }

        /// <summary>
        /// Dispatches the complete-set display and applies the unlocked dice's themed skin to the
        /// view's animation. The counter is raised by two and lowered by one when
        /// CompleteSetClosedSignal fires. That close handler also clears the flag, closes bottom
        /// panels, sends the finished signal and resolves the returned promise.
        /// </summary>
        private IPromise StartCompleteSet(int unlockedDice)
        {
            Promise completeSetPromise = new Promise();
            ShowCompleteSetSignal.Dispatch(unlockedDice);
            _isCompleteSetShown = true;

            InteractionDisabilityCounter += 2;
            CompleteSetClosedSignal.AddOnce(() =>
            {
                InteractionDisabilityCounter--;
                _isCompleteSetShown = false;
                MediatedView.OnCompleteSetUIClosed();
                BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.All, false);
                OpenBoxAnimationFinishedSignal.Dispatch();
                completeSetPromise.Resolve();
            });
            
            int diceTheme = InventoryModel.InventoryData.GetDiceTheme(unlockedDice).ThemeId;
            
            IDiceSkinAssets diceAssets = ThemeAssetsLoader.GetDiceSkinData(diceTheme, unlockedDice);
            
            MediatedView.ApplyCompleteSetDiceSkin(diceAssets);

            MediatedView.StartCompletSetAnimation();
            return completeSetPromise;
        }

        /// <summary>
        /// Refreshes the countdown text every frame from the model's remaining refresh time.
        /// </summary>
        private void Update()
        {
            MediatedView.UpdateTickerText(VendingMachineModel.TimeToNextRefresh);
        }

        /// <summary>
        /// Always raises the counter, even if the overlay fails to show, so each call needs a
        /// matching HideOverlay. Errors are logged, and the returned token is what Show put into
        /// result, or the initial empty string.
        /// </summary>
        private string ShowOverlay()
        {
            InteractionDisabilityCounter++;

            string result = string.Empty;
            try
            {
                OverlayManager.Show(OverlayType.Transparent, out result);
            }
            catch (Exception e)
            {
                JalsaVio.Log("Show Overlay Fail {0}", LogLevelType.Exception, e);
            }

            return result;
        }

        /// <summary>
        /// Always lowers the counter, even if hiding the overlay throws, which keeps it paired with
        /// ShowOverlay.
        /// </summary>
        private void HideOverlay(string token)
        {
            InteractionDisabilityCounter--;
            try
            {
                OverlayManager.Hide(token);
            }
            catch (Exception generalException)
            {
                JalsaVio.Log("Hide Overlay Fail {0}", LogLevelType.Exception, generalException);
            }
        }

        /// <summary>
        /// Updates the player's look only when the opened avatar is the player's current avatar and
        /// its type or size differs. Only changed fields get a "from" value: for example, a new
        /// type with the same size sends the old type and a null size.
        /// </summary>
        private void OnBoxOpenAnimationFinished(GatchaContentsData gatchaContentsData)
        {
            bool changeAppearance = gatchaContentsData.Avatar != null && gatchaContentsData.AvatarId == PlayerModel.AvatarId &&
                                    (gatchaContentsData.AvatarType != PlayerModel.AvatarType || gatchaContentsData.AvatarSize != PlayerModel.AvatarSize);

            if (changeAppearance)
            {
                AvatarType? fromAvatarType = gatchaContentsData.AvatarType != PlayerModel.AvatarType ? PlayerModel.AvatarType : (AvatarType?) null;
                AvatarSizeType? fromAvatarSize = gatchaContentsData.AvatarSize != PlayerModel.AvatarSize ? PlayerModel.AvatarSize : (AvatarSizeType?) null;

                PlayerModel.AvatarType = gatchaContentsData.AvatarType;
                PlayerModel.AvatarSize = gatchaContentsData.AvatarSize;

                ChangeAppearanceSignal.Dispatch();
                
                BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventAppearanceChange(null, null, null, fromAvatarType, fromAvatarSize, null, null, 
                                                                                         ChangeAppearanceSourceType.AvatarCollect));
            }
        }
        
        /// <summary>
        /// Unhooks the view and back panel listeners when the component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            OnRemove();
        }
    }
}
