/*
 * Drives the landmark bar at the bottom of the board screen and the buying, placing and removing
 * of landmarks from it. Opening comes from the view's open request: the first open builds a list
 * of item models from the landmark service, and later opens reuse that list. The bar runs as a
 * small state machine, stored in _landmarkBarStateType and changed only through SetState. That
 * state, together with the place-mode and revert-mode flags, decides what a tap on a card, a board
 * tile or the back panel does. Buying, placing and removing go through confirm popups and service
 * promises, and their totals build up in one close-screen analytics event that is sent when the
 * bar closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using Utils.GUI;

namespace BoardKings.Landmarks.UI
{
    /// <summary>
    /// Most handlers assume the bar has been opened at least once, because they use _landmarksList
    /// and _screenCloseEvent, which are only set by OpenLandmarkBar.
    /// </summary>
    public class LandmarkBarMediator : BaseMediator<LandmarkBarView>
    {
        #region CONSTS
        private const string LOGGER_PREFIX = "LandmarkBar";
        private const string LOGIC_BUILDING_ERROR = "The current building selection is not valid for this operation";

        private const string BUY_LANDMARK_CONFIRM_TEXT = "You are about to purchase this landmark, Let's do it!";
        /// <summary>
        /// The {0} placeholder receives LandmarkService.LandmarksCap in GetBuyPopupText.
        /// </summary>
        private const string BUY_OVER_CAP_CONFIRM_TEXT = "Just to be fair, You CAN buy as many landmarks as you like, but you can \n place only {0}";
        #endregion

        #region PROPERTIES
        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject]
        public LandmarkSelectedForUseSignal LandmarkSelectedForUseSignal { get; private set; }
        [Inject]
        public LandmarkRevertLocationRequestSignal LandmarkRevertLocationRequestSignal { get; private set; }
        [Inject]
        public LandmarkLocationSelectedSignal LandmarkLocationSelectedSignal { get; private set; }
        [Inject]
        public LandmarkLocationHighlightSignal LandmarkLocationHighlightSignal { get; private set; }
        [Inject]
        public LandmarkBarCancelClickedSignal LandmarkBarCancelClickedSignal { get; private set; }
        [Inject]
        public ISFXManager SfxManager { get; private set; }
        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }
        [Inject]
        public BackPanelWorldObjectMissedSignal BackPanelWorldObjectMissedSignal { get; private set; }
        [Inject]
        public IResourcesModel ResourcesModel { get; set; }
        [Inject]
        public ILandmarkService LandmarkService { get; private set; }
        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }
        [Inject]
        public IBackManager BackManager { get; private set; }
        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IQuestModel QuestModel { get; private set; }
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        [Inject]
        public LandmarkLandedSignal LandmarkLandedSignal { get; private set; }
        [Inject]
        public LandmarkEnterPlaceDisplaceModeSignal LandmarkEnterPlaceDisplaceModeSignal { get; private set; }
        [Inject]
        public LandmarkExitPlaceDisplaceModeSignal LandmarkExitPlaceDisplaceModeSignal { get; private set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        #endregion

        #region FIELD
        /// <summary>
        /// True while the bar is in revert (remove) mode; it is changed only by ToggleRevert and
        /// reset by Close.
        /// </summary>
        private bool _isRevertModeOn;
        /// <summary>
        /// True while the player is choosing a board tile for the selected card; it is changed only
        /// by SetVisualPlaceMode and reset by Close.
        /// </summary>
        private bool _isPlaceModeOn;
        /// <summary>
        /// Set when tapping the same building again turns the bar off and the close is deferred; it
        /// is cleared in Close. While it is set, new open triggers and close requests are ignored.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// The board tile the bar is working against: the tile that triggered the bar, or the tile
        /// picked in placing or revert mode. A null value means the bar counts as opened from the
        /// menu.
        /// </summary>
        private BuildingTileData _selectedBuilding;
        /// <summary>
        /// Tile currently highlighted under the player's finger in place mode, used when the Place
        /// button is tapped a second time.
        /// </summary>
        private BuildingTileData _highlightedBuilding;
        private LandmarkListItemModel _selectedLandmarkCard;
        /// <summary>
        /// Built once from LandmarkService.Landmarks and kept across closes, so the cards keep
        /// their state between openings.
        /// </summary>
        private List<LandmarkListItemModel> _landmarksList;
        /// <summary>
        /// Cached count of placed landmarks, compared against LandmarksCap; refreshed on open and
        /// after each place or remove.
        /// </summary>
        private int _landmarksEquipped;
        private IJellyLogger _logger;
        /// <summary>
        /// Recreated on each fresh open, filled in by the buy, place and remove callbacks, and sent
        /// in ReportLandmarkBarClosedToAnalytics.
        /// </summary>
        private BKAnalyticsEventLandmarkScreenClose _screenCloseEvent;
        /// <summary>
        /// Removals and remove-popup answers counted during one revert-mode session; they are sent
        /// and zeroed in TurnRevertOff.
        /// </summary>
        private int _landmarkRemoveCount;
        private int _landmarkRemovePopupCount;
        private LandmarkBarStateType _landmarkBarStateType;
        /// <summary>
        /// Set when the shop opens over the open bar. Close then skips the close analytics and
        /// OnDisable keeps the card selection, so the next open trigger can restore the bar through
        /// OnShopClose instead of starting over.
        /// </summary>
        private bool _shopWasOpened;
        #endregion

        #region LIFE_CYCLE
        public override void OnRegister()
        {
            // The logger has to exist before any handler runs, because the state switches log to
            // it on unexpected states.
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            MediatedView.OnOpenRequestedSignal.AddListener(OnLandmarkBarTriggered);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);

            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
            BackPanelWorldObjectMissedSignal.AddListener(OnWorldObjectMissed);

            LandmarkLocationHighlightSignal.AddListener(OnLandmarkLocationHighlightSignal);

            // Subscribes OnSomethingBigHappened through the service, passing the Opened action
            // type and a list holding only LandmarkBar; the handler itself filters for the shop
            // opening.
            SomethingBigHappenedService.RegisterToAllEventsExceptSome(SomethingBigHappenedActionType.Opened, new List<SomethingBigHappenedType> { SomethingBigHappenedType.LandmarkBar }, OnSomethingBigHappened);
            
            base.OnRegister();
        }

        /// <summary>
        /// Undoes the subscriptions made in OnRegister, apart from the SomethingBigHappened
        /// registration.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnLandmarkBarTriggered);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);

            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);
            BackPanelWorldObjectMissedSignal.RemoveListener(OnWorldObjectMissed);

            LandmarkLocationHighlightSignal.RemoveListener(OnLandmarkLocationHighlightSignal);

            base.OnRemove();
        }

        /// <summary>
        /// Fires when a tap misses every world object. It closes the bar only while place or revert
        /// mode is on, or a close is pending, so a stray tap in those modes leaves the whole bar.
        /// </summary>
        private void OnWorldObjectMissed()
        {
            bool shouldCancelSelection = _isPlaceModeOn || _isRevertModeOn || _isClosing;
            
            if (!shouldCancelSelection)
            { 
                return;
            }

            CloseBar();
        }

        /// <summary>
        /// A back-panel tap closes the bar only when neither place nor revert mode is active, or a
        /// close is pending. In those modes the panel tap is left to the board tile logic, and
        /// OnWorldObjectMissed handles misses.
        /// </summary>
        private void OnBackPanelClicked(UnityEngine.Vector2 unused)
        {
            bool shouldCloseBar = (!_isPlaceModeOn && !_isRevertModeOn) || _isClosing;

            if (!shouldCloseBar)
            { 
                return;
            }

            CloseBar();
        }

        private void OnSomethingBigHappened(SomethingBigHappenedActionType whatHappened, SomethingBigHappenedType toWhat)
        { 
            // Only the shop opening counts, and only while the bar is open and not already
            // closing. A shop opening after a toggle-off close has begun does not keep the bar
            // alive.
            if(toWhat == SomethingBigHappenedType.Shop && whatHappened == SomethingBigHappenedActionType.Opened && LandmarkService.IsLandmarksBarOpen && !_isClosing) 
            { 
                _shopWasOpened = true; 
            }
        }

        /// <summary>
        /// Restores the bar after the shop closes without reinitializing the list or creating a new
        /// analytics event. The existing selection and state rebuild the bar, and it opens with
        /// immediate animation.
        /// </summary>
        private void OnShopClose()
        { 
            OnOpenRequestedChangeLandmarkBarState();
            GameObjectUtils.SafeSetActive(gameObject, true);
            Enable();
            _shopWasOpened = false;
            MediatedView.OpenBar(true);
            UIPanelOpenedSignal.Dispatch(UIPanelType.LandmarkBar);
        }
        #endregion

        #region OPEN

        /// <summary>
        /// Entry point for every open request from the view, whether from the menu button or from
        /// tapping a board building. It opens or toggles the bar, records the triggering tile, then
        /// recomputes the state and acts on it. A pending shop return takes priority over
        /// everything else.
        /// </summary>
        public void OnLandmarkBarTriggered(LandmarkBarTriggerData landmarkBarTriggerData)
        {
            if(_shopWasOpened)
            { 
                OnShopClose();
                return;
            }

            // A null trigger or a pending close makes the request a no-op, so no state is changed.
            if (landmarkBarTriggerData == null || _isClosing)
            {
                return;
            }

            if (!LandmarkService.IsLandmarksBarOpen)
            {
                OpenLandmarkBar(landmarkBarTriggerData);
            }
            else
            {
                HandleBarTriggeringWhenOpened(landmarkBarTriggerData);
            }

            // This assignment runs after HandleBarTriggeringWhenOpened has compared against the
            // previous tile. If it ran earlier, tapping the same building would never be
            // recognized as a toggle.
            _selectedBuilding = landmarkBarTriggerData.BuildingTileData;

            OnOpenRequestedChangeLandmarkBarState();
            OnOpenRequestedActAccordingToLandmarkBarState();
        }

        /// <summary>
        /// The open trigger type is reported only when it is present. Enable must run before the
        /// view opens so that the close, revert and help buttons and the back key are already
        /// wired.
        /// </summary>
        private void OpenLandmarkBar(LandmarkBarTriggerData landmarkBarTriggerData)
        {
            if (landmarkBarTriggerData.TriggerBy.HasValue)
            {
                ReportLandmarkBarOpenedToAnalytics(landmarkBarTriggerData.TriggerBy.Value);
            }

            GameObjectUtils.SafeSetActive(gameObject, true);

            Enable();
            InitializeLandmarkData();
            _screenCloseEvent = new BKAnalyticsEventLandmarkScreenClose();

            MediatedView.OpenBar(landmarkBarTriggerData.ImmediateAnimation);
            UIPanelOpenedSignal.Dispatch(UIPanelType.LandmarkBar);
        }

        /// <summary>
        /// Tapping the building that opened the bar a second time closes it. The close goes through
        /// DelayedDispatcher, so the rest of OnLandmarkBarTriggered still runs on this call, and
        /// _isClosing blocks re-entry until Close clears it. A different building, or a menu-opened
        /// bar, just retargets the bar.
        /// </summary>
        private void HandleBarTriggeringWhenOpened(LandmarkBarTriggerData landmarkBarTriggerData)
        {
            bool toggleBarOff = (_landmarkBarStateType == LandmarkBarStateType.OpenFromBuildingOnBuilding
                                || _landmarkBarStateType == LandmarkBarStateType.OpenFromBuildingOnLandmark)
                                          && _selectedBuilding != null
                                          && landmarkBarTriggerData.BuildingTileData != null
                                          && _selectedBuilding.BuildingIndex == landmarkBarTriggerData.BuildingTileData.BuildingIndex;

            if (toggleBarOff)
            {
                _isClosing = true;
                DelayedDispatcher.DelayDispatch(CloseBar);
                return;
            }
        }

        /// <summary>
        /// Closing goes through the bottom panel rather than through Close directly, so the panel
        /// system owns the closing.
        /// </summary>
        private void CloseBar()
        {
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Landmarks, true);
        }

        /// <summary>
        /// Chooses the state from the selected tile. With no tile the state is OpenFromMenu. From a
        /// closed, menu or building state, a tile whose building has a LandmarkId gives
        /// OpenFromBuildingOnLandmark, and any other tile gives OpenFromBuildingOnBuilding. The
        /// placing and revert states are kept, so a tile tap in those modes is treated as a
        /// location pick.
        /// </summary>
        private void OnOpenRequestedChangeLandmarkBarState()
        {
            if (_selectedBuilding == null)
            {
                SetState(LandmarkBarStateType.OpenFromMenu);
                return;
            }

            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.Closed:
                case LandmarkBarStateType.OpenFromMenu:
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    var newStateType = _selectedBuilding.BuildingData.LandmarkId.HasValue
                                    ? LandmarkBarStateType.OpenFromBuildingOnLandmark
                                    : LandmarkBarStateType.OpenFromBuildingOnBuilding;
                    SetState(newStateType);
                    break;
                case LandmarkBarStateType.PlacingShowAllQuest:
                case LandmarkBarStateType.RevertShowAllQuest:
                    break;
                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }

        /// <summary>
        /// Applies the state chosen above. The PlacingShowAllQuest and RevertShowAllQuest cases
        /// pass the tapped tile on to OnLandmarkLocationSelected. Reaching Closed here logs an
        /// error.
        /// </summary>
        private void OnOpenRequestedActAccordingToLandmarkBarState()
        {
            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.OpenFromMenu:
                    break;
                // For example, a 2-tile building enables only the cards whose NumberOfTiles is 2.
                // It then scrolls to the first of those that is owned but not yet placed.
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    EnableDisableItemsByTileSize(_selectedBuilding.BuildingData.NumberOfTiles);
                    SelectFirstSuitableLandmark(_selectedBuilding.BuildingData.NumberOfTiles);
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    SelectLandmark(_selectedBuilding.BuildingData.LandmarkId.Value);
                    break;
                case LandmarkBarStateType.PlacingShowAllQuest:
                    OnLandmarkLocationSelected(LandmarkActionType.Build, _selectedBuilding);
                    break;
                case LandmarkBarStateType.RevertShowAllQuest:
                    OnLandmarkLocationSelected(LandmarkActionType.Revert, _selectedBuilding);
                    break;
                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }

        private void ReportLandmarkBarOpenedToAnalytics(BKAnalyticsLandmarkScreenOpenTriggerType triggeredBy)
        {
            var analyticsEventLandmarkScreenOpen = new BKAnalyticsEventLandmarkScreenOpen(triggeredBy);
            AnalyticsManager.SendSessionEvent(analyticsEventLandmarkScreenOpen);
        }

        /// <summary>
        /// On the first open, or when the list is still empty, the item models are built from the
        /// service. On later opens the existing models only have their button state reset, so their
        /// loaded building promises are reused.
        /// </summary>
        private void InitializeLandmarkData()
        {
            if (_landmarksList.IsNullOrEmpty())
            {
                _landmarksList = CreateLandmarkListItems(LandmarkService.Landmarks);
            }
            else
            {
                foreach (var item in _landmarksList)
                {
                    item.ResetCurrnetButtonState();
                }
            }

            MediatedView.InitializeList(_landmarksList, OnLandmarkButtonClicked);
            // The equipped count and the cap label must be refreshed on every open, because
            // placements may have changed while the bar was closed.
            _landmarksEquipped = GetLandmarksEquipped();
            MediatedView.UpdateLandmarkCap(_landmarksEquipped, LandmarkService.LandmarksCap);

            SetupRevertButtonState();
        }

        /// <summary>
        /// Counts the list items whose landmark is placed; an empty list gives 0.
        /// </summary>
        private int GetLandmarksEquipped()
        {
            return _landmarksList.Count(listItem => listItem.Data.IsPlaced);
        }

        /// <summary>
        /// The first argument is whether any landmark is placed. The second is true only when one
        /// is placed and revert mode is off.
        /// </summary>
        private void SetupRevertButtonState()
        {
            bool hasPlacedLandmark = _landmarksList.Count(landmark => landmark.Data.IsPlaced) > 0;
            MediatedView.DisableEnableRevertButton(hasPlacedLandmark, !_isRevertModeOn && hasPlacedLandmark);
        }
        #endregion

        #region CLOSE
        /// <summary>
        /// Ignored when the bar is not open or a toggle-off close is pending. Revert mode is turned
        /// off first, so its exit signal, state change and remove-screen analytics are sent before
        /// the bar closes.
        /// </summary>
        public void OnCloseRequested(bool immediate)
        {
            if (!LandmarkService.IsLandmarksBarOpen || _isClosing)
            {
                return;
            }

            ToggleRevert(false);
            Hide(immediate);
        }

        public IPromise Hide(bool immediate = true)
        {
            return Close(immediate);
        }

        /// <summary>
        /// Completes the accumulated close event with the board capacity and the number of owned
        /// landmarks at the moment of closing.
        /// </summary>
        private void ReportLandmarkBarClosedToAnalytics()
        {
            _screenCloseEvent.LandmarksBoardCapacity = LandmarkService.LandmarksCap;
            _screenCloseEvent.TotalItemsInventory = LandmarkService.Landmarks.Count(landmark => landmark.IsOwned);
            AnalyticsManager.SendSessionEvent(_screenCloseEvent);
        }

        /// <summary>
        /// The close button backs out one level at a time. In revert mode it ends revert mode, in
        /// place mode it cancels placing, and only otherwise does it close the bar through the
        /// bottom panel.
        /// </summary>
        private void OnCloseClicked()
        {
            if (_isRevertModeOn)
            {
                OnRevertClicked();
                return;
            }

            if (_isPlaceModeOn)
            {
                SfxManager.Play("TapClick");
                SetVisualPlaceMode(false);
                LandmarkBarCancelClickedSignal.Dispatch();
                return;
            }

            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Landmarks, true);
        }

        /// <summary>
        /// Resets the state and every mode flag before the view animates, so a reopen during the
        /// close animation starts clean. The returned promise is the view's close animation.
        /// </summary>
        private IPromise Close(bool immediate)
        {
            SetState(LandmarkBarStateType.Closed);

            _selectedBuilding = null;
            _isClosing = false;
            _isRevertModeOn = false;
            _isPlaceModeOn = false;

            // When the shop caused this close, the analytics session is treated as still running,
            // so the close event is not sent yet.
            if(!_shopWasOpened)
            {
                ReportLandmarkBarClosedToAnalytics();
            }

            UIPanelClosedSignal.Dispatch(UIPanelType.LandmarkBar);

            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

            return MediatedView.CloseBar(immediate);
        }
        #endregion

        #region UI_ACTIONS
        /// <summary>
        /// Subscribed with AddOnce after each successful placement. It leaves place mode once the
        /// landmark has landed on the board.
        /// </summary>
        private void OnLandmarkLandedSignal(int obj)
        {
            SetVisualPlaceMode(false);
        }

        /// <summary>
        /// A card is enabled only when its tile count equals the building's. For example, with a
        /// 3-tile building every 1-, 2- and 4-tile card is disabled.
        /// </summary>
        private void EnableDisableItemsByTileSize(byte numberOfTiles)
        {
            for (int i = 0; i < _landmarksList.Count; i++)
            {
                LandmarkListItemModel curr = _landmarksList[i];
                if (curr.MetaData.NumberOfTiles == numberOfTiles)
                {
                    curr.IsEnabled = true;
                }
                else
                {
                    curr.IsEnabled = false;
                }
            }
        }

        private void EnableAllItems()
        {
            for (int i = 0; i < _landmarksList.Count; i++)
            {
                _landmarksList[i].IsEnabled = true;
            }
        }

        /// <summary>
        /// Called on each fresh open and on the restore after the shop. OnDisable removes exactly
        /// these listeners and the back-key registration.
        /// </summary>
        private void Enable()
        {
            BackManager.RegisterBack(MediatedView, MediatedView.PressedClose);
            MediatedView.OnCloseClickedSignal.AddListener(OnCloseClicked);
            MediatedView.OnRevertClickedSignal.AddListener(OnRevertClicked);
            MediatedView.OnHelpClickedSignal.AddListener(OnHelpClicked);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            LandmarkLocationSelectedSignal.AddListener(OnLandmarkLocationSelected);
        }

        /// <summary>
        /// Keeps the card selection when the shop caused the deactivation, so OnShopClose can
        /// restore it.
        /// </summary>
        public void OnDisable()
        {
            BackManager.UnregisterBack(MediatedView);
            MediatedView.OnCloseClickedSignal.RemoveListener(OnCloseClicked);
            MediatedView.OnRevertClickedSignal.RemoveListener(OnRevertClicked);
            MediatedView.OnHelpClickedSignal.RemoveListener(OnHelpClicked);
            LandmarkLocationSelectedSignal.RemoveListener(OnLandmarkLocationSelected);

            if (!_shopWasOpened)
            {
                ResetSelection();
            }
        }

        /// <summary>
        /// Only scrolls to the first matching card that is owned and not placed; it does not select
        /// it. When no card matches, nothing scrolls.
        /// </summary>
        private void SelectFirstSuitableLandmark(byte numberOfTiles)
        {
            for (int i = 0; i < _landmarksList.Count; i++)
            {
                var curr = _landmarksList[i];
                if (curr.MetaData.NumberOfTiles == numberOfTiles)
                {
                    if (curr.Data.IsOwned && !curr.Data.IsPlaced)
                    {
                        MediatedView.ScrollToIndex(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Clears every selection first, so at most one card is selected afterwards. An id that is
        /// not in the list leaves nothing selected and keeps the previous _selectedLandmarkCard.
        /// </summary>
        private void SelectLandmark(int landmarkId)
        {
            DeselectAll();

            int landmarkIndex = GetLandmarkItemIndex(landmarkId);
            if (landmarkIndex < 0)
            {
                return;
            }

            var landmarkItem = _landmarksList[landmarkIndex];
            landmarkItem.IsSelected = true;
            MediatedView.ScrollToIndex(landmarkIndex);
            _selectedLandmarkCard = landmarkItem;
        }

        private void DeselectAll()
        {
            if (_landmarksList.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < _landmarksList.Count; i++)
            {
                _landmarksList[i].IsSelected = false;
            }
        }

        /// <summary>
        /// Returns -1 when no item has that id.
        /// </summary>
        private int GetLandmarkItemIndex(int landmarkId)
        {
            return _landmarksList.FindIndex(landmarkItem => landmarkItem.Id == landmarkId);
        }

        /// <summary>
        /// Keeps the service's order. Only the first item is marked focused, and a null or empty
        /// collection gives an empty list.
        /// </summary>
        private List<LandmarkListItemModel> CreateLandmarkListItems(ICollection<Landmark> landmarkCollection)
        {
            List<LandmarkListItemModel> result = new List<LandmarkListItemModel>();
            if (landmarkCollection.IsNullOrEmpty())
            {
                return result;
            }

            for (int i = 0; i < landmarkCollection.Count; i++)
            {
                var landmarkItem = CreateLandmarkListItem(landmarkCollection.GetElementAt(i));

                if (i == 0)
                {
                    landmarkItem.IsFocused = true;
                }

                result.Add(landmarkItem);
            }

            return result;
        }

        private LandmarkListItemModel CreateLandmarkListItem(Landmark landmark)
        {
            // Starts loading the landmark's building model now, so the card can show it once the
            // promise resolves.
            IPromise<ILoadedBuilding> landmarkPromise = BuildingResourceProvider.GetLandmark(landmark.Data.Id);
            var landmarkListItem = new LandmarkListItemModel(landmark, LandmarkService.RevertPrice.PremiumCurrency, landmarkPromise);
            return landmarkListItem;
        }

        /// <summary>
        /// Highlight changes are ignored in revert mode. Otherwise the highlighted tile is
        /// remembered for a second tap on Place, and cleared when the highlight goes away.
        /// </summary>
        private void OnLandmarkLocationHighlightSignal(bool showHighlight, BuildingTileData buildingTileData)
        {
            if (_isRevertModeOn)
            {
                return;
            }

            MediatedView.SetBuildingHighlightedMode(showHighlight);

            if (!showHighlight)
            {
                _highlightedBuilding = null;
                return;
            }

            _highlightedBuilding = buildingTileData;
        }

        /// <summary>
        /// Called both from the location-selected signal and from the open path. The tile is stored
        /// first, because ValidatePlacement checks _selectedBuilding rather than its own argument.
        /// Only the placing and revert states act; the building states ignore the pick, and the
        /// others log an error.
        /// </summary>
        private void OnLandmarkLocationSelected(LandmarkActionType actionType, BuildingTileData buildingData)
        {
            _selectedBuilding = buildingData;
            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.PlacingShowAllQuest:
                    TryToPlaceLandmark(_selectedLandmarkCard.Id, buildingData);
                    break;
                case LandmarkBarStateType.RevertShowAllQuest:
                    // A tile with no landmark is ignored in revert mode, with no popup shown.
                    if (buildingData.BuildingData.LandmarkId.HasValue)
                    {
                        TryToRevertLandmark(buildingData.BuildingData.LandmarkId.Value, BKAnalyticsLandmarkRemoveTriggerType.LandmarkQuest);
                    }
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    break;
                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }
        #endregion

        #region LIST_ITEMS_EVENT_HANDLERS
        private void OnHelpClicked()
        {
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksHelp, null, PopupPriorityType.Regular));
        }

        /// <summary>
        /// Taps are ignored while the player is engaged or a quest is processing, although the
        /// click sound still plays. Any earlier card selection is cleared before the tapped card
        /// becomes the selected one.
        /// </summary>
        private void OnLandmarkButtonClicked(LandmarkListItemModel clickedLandmark)
        {
            SfxManager.Play("TapClick");

            if (PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest)
            {
                return;
            }
            ResetSelection();

            _selectedLandmarkCard = clickedLandmark;
            switch (clickedLandmark.CurrentButtonState)
            {
                case LandmarkCardButtonType.Buy:
                    HandleBuyClicked(clickedLandmark);
                    break;
                case LandmarkCardButtonType.Place:
                    // In place mode a second tap on Place confirms the highlighted tile. With no
                    // highlight, the tap does nothing.
                    if (_isPlaceModeOn)
                    {
                        if (_highlightedBuilding == null)
                        {
                            return;
                        }

                        OnLandmarkLocationSelected(LandmarkActionType.Build, _highlightedBuilding);
                        return;
                    }

                    // For example, with 5 placed and a cap of 5, the capacity label shakes and
                    // place mode is not entered.
                    if (_landmarksEquipped >= LandmarkService.LandmarksCap)
                    {
                        MediatedView.ShakeCapacityLabel();
                        return;
                    }
                    else
                    {
                        GameCameraService.ZoomOutCamera.Dispatch();
                    }

                    HandlePlaceClicked(clickedLandmark);

                    break;
                case LandmarkCardButtonType.Revert:
                    TryToRevertLandmark(clickedLandmark.Id, BKAnalyticsLandmarkRemoveTriggerType.LandmarkMenu);
                    break;
            }
        }

        private void ResetSelection()
        {
            if (_selectedLandmarkCard != null)
            {
                _selectedLandmarkCard.IsSelected = false;
                _selectedLandmarkCard = null;
            }
        }

        /// <summary>
        /// Moves the state to OpenFromMenu, which re-enables all cards, before checking the price.
        /// Not being able to afford it shows the out-of-gems popup. Otherwise a confirm popup is
        /// shown, and the cancel signal is sent after any answer.
        /// </summary>
        private void HandleBuyClicked(LandmarkListItemModel clickedLandmark)
        {
            SetState(LandmarkBarStateType.OpenFromMenu);

            var landmarkPrice = GetLandmarkPrice(clickedLandmark.MetaData);

            if (!ResourcesModel.CanPlayerAffordResource(landmarkPrice))
            {
                NotifyOutOfResources();
                LandmarkBarCancelClickedSignal.Dispatch();
                return;
            }

            // The popup type and the text both switch when the owned count has reached the cap.
            // For example, a cap of 3 with 3 owned gives BuyOverCap with text saying only 3 can be
            // placed.
            var buyPopupType = GetBuyPopupType();
            var cost = GetLandmarkPrice(clickedLandmark.MetaData);
            var confirmPurchasePopupContext = new ConfirmPurchasePopupContext
            {
                ConfirmPopupMainText = GetBuyPopupText(),
                ConfirmPopupGemPrice = cost.PremiumCurrency
            };
            ShowPopupSignal.Dispatch(new ShowPopupData(buyPopupType, confirmPurchasePopupContext, PopupPriorityType.Critical));
            confirmPurchasePopupContext.ConfirmPromise.Then(confirmed =>
            {
                if (confirmed)
                {
                    BuyLandmark(clickedLandmark);
                }
                LandmarkBarCancelClickedSignal.Dispatch();
            });
        }

        /// <summary>
        /// Must agree with GetBuyPopupType, because both use the same owned-versus-cap test.
        /// </summary>
        private string GetBuyPopupText()
        {
            if (LandmarkService.NumberOfOwnedLandmarks >= LandmarkService.LandmarksCap)
            {
                return string.Format(BUY_OVER_CAP_CONFIRM_TEXT, LandmarkService.LandmarksCap);
            }

            return BUY_LANDMARK_CONFIRM_TEXT;
        }

        private PopupType GetBuyPopupType()
        {
            if (LandmarkService.NumberOfOwnedLandmarks >= LandmarkService.LandmarksCap)
            {
                return PopupType.BuyOverCap;
            }

            return PopupType.Confirm;
        }

        /// <summary>
        /// The analytics totals are nullable. Adding to null gives null, and the ?? then starts the
        /// count at 1 or at the price.
        /// </summary>
        private void BuyLandmark(LandmarkListItemModel clickedLandmark)
        {
            LandmarkService.BuyLandmark(clickedLandmark.Id).Then(() =>
            {
                _screenCloseEvent.TotalItemsBought = (_screenCloseEvent.TotalItemsBought + 1) ?? 1;
                _screenCloseEvent.TotalGemsSpent = _screenCloseEvent.TotalGemsSpent + clickedLandmark.MetaData.Price.PremiumCurrency
                                                   ?? clickedLandmark.MetaData.Price.PremiumCurrency;

                // The button becomes Place only if the service now reports the landmark as owned.
                if (clickedLandmark.Data.IsOwned)
                {
                    clickedLandmark.CurrentButtonState = LandmarkCardButtonType.Place;
                }
            });
        }

        /// <summary>
        /// The sale price replaces the regular price whenever the landmark is on sale.
        /// </summary>
        private BKResource GetLandmarkPrice(LandmarkData metaData)
        {
            if (metaData.IsOnSale)
            {
                return metaData.SalePrice;
            }

            return metaData.Price;
        }

        /// <summary>
        /// From the menu or while placing, the tapped card enters place mode and the board is asked
        /// for tiles of its size. From a plain building, the card is placed on that building at
        /// once. From a building that already holds a landmark, a popup explains why this cannot be
        /// done.
        /// </summary>
        private void HandlePlaceClicked(LandmarkListItemModel clickedLandmark)
        {
            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.OpenFromMenu:
                case LandmarkBarStateType.PlacingShowAllQuest:
                    _selectedLandmarkCard = clickedLandmark;
                    clickedLandmark.IsSelected = true;
                    LandmarkSelectedForUseSignal.Dispatch(clickedLandmark.MetaData.NumberOfTiles);
                    SetVisualPlaceMode(true);
                    SetState(LandmarkBarStateType.PlacingShowAllQuest);
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    TryToPlaceLandmark(clickedLandmark.Id, _selectedBuilding);
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingIsAlreadyLandmark,
                        PopupPriorityType.Critical));
                    break;
                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }
        #endregion

        #region PLACE_LOGIC
        /// <summary>
        /// Repeated calls with the same value do nothing, so the enter and exit signals fire once
        /// per real change. The bar's cards are made non-interactable while place mode is on.
        /// </summary>
        private void SetVisualPlaceMode(bool enabled)
        {
            if (_isPlaceModeOn == enabled)
            {
                return;
            }

            _isPlaceModeOn = enabled;
            MediatedView.SetInteractable(!enabled);
            MediatedView.SetPlaceMode(enabled);

            if (enabled)
            {
                LandmarkEnterPlaceDisplaceModeSignal.Dispatch();
                return;
            }
            LandmarkExitPlaceDisplaceModeSignal.Dispatch();
        }

        /// <summary>
        /// Looks up the board building that holds the landmark and allows removing it only when the
        /// building is not destroyed, damaged or occupied. Each refusal shows its own popup. A
        /// missing building only logs an error and returns false.
        /// </summary>
        private bool ValidateRevert(int landmarkId)
        {
            var building = BoardModel.BoardData.Buildings.Find(builing => builing.LandmarkId.HasValue && builing.LandmarkId.Value == landmarkId);

            if (building == null)
            {
                _logger.Log(LOGIC_BUILDING_ERROR, LogLevelType.Error);
            }
            else if (BuildingUtils.IsDestroyed(building))
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkDestroyed,
                    PopupPriorityType.Critical));
            }
            else if (building.IsDamaged)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkDamaged,
                    PopupPriorityType.Critical));
            }
            else if (building.OccupiedBy != null)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkOccupyed,
                    PopupPriorityType.Critical));
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A tile count that differs from the selected card's returns false with no popup.
        /// Otherwise the checks run in this order, and the first failure shows its popup: already a
        /// landmark, cap reached, destroyed, quick expansion, damaged, occupied. Needs
        /// _selectedBuilding and _selectedLandmarkCard to be set.
        /// </summary>
        private bool ValidatePlacement(int numberOfTiles)
        {
            if (_selectedBuilding == null || _selectedBuilding.BuildingData == null)
            {
                _logger.Log(LOGIC_BUILDING_ERROR, LogLevelType.Error);
            }
            else if (numberOfTiles == _selectedLandmarkCard.Data.Data.NumberOfTiles)
            {
                if (IsBuildingLandmark())
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingIsAlreadyLandmark,
                        PopupPriorityType.Critical));
                }
                else if (_landmarksEquipped >= LandmarkService.LandmarksCap)
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.LandmarkCapacityReached,
                        PopupPriorityType.Critical));
                }
                else if (BuildingUtils.IsDestroyed(_selectedBuilding.BuildingData))
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingDestroyed,
                        PopupPriorityType.Critical));
                }
                else if (QuestModel.IsQuickExpansionBuilding(_selectedBuilding.BuildingIndex))
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingQuickExpanding,
                        PopupPriorityType.Critical));
                }
                else if (_selectedBuilding.BuildingData.IsDamaged)
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingDamaged,
                        PopupPriorityType.Critical));
                }
                else if (_selectedBuilding.BuildingData.OccupiedBy != null)
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingOccupyed,
                        PopupPriorityType.Critical));
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes the tile count of buildingData, while the checks run against _selectedBuilding.
        /// Callers set _selectedBuilding to that same tile first.
        /// </summary>
        private void TryToPlaceLandmark(int landmarkId, BuildingTileData buildingData)
        {
            if (!ValidatePlacement(buildingData.BuildingData.NumberOfTiles))
            {
                return;
            }

            PlaceLandmark(landmarkId, buildingData);
        }

        private void PlaceLandmark(int landmarkId, BuildingTileData buildingData)
        {
            // The card is cached because _selectedLandmarkCard can change before the service
            // promise resolves.
            var cachedLandmarkCard = _selectedLandmarkCard;
            LandmarkService.PlaceLandmark(landmarkId, buildingData.BuildingIndex).Then(() =>
            {
                cachedLandmarkCard.IsSelected = false;
                // The card becomes Placed and the warning is hidden only if the service now
                // reports the landmark as placed.
                if (cachedLandmarkCard.Data.IsPlaced)
                {
                    MediatedView.DisableWarningContainer();
                    cachedLandmarkCard.CurrentButtonState = LandmarkCardButtonType.Placed;
                }

                ResetItems();

                _screenCloseEvent.TotalItemsUsed = (_screenCloseEvent.TotalItemsUsed + 1) ?? 1;
                SetupRevertButtonState();
                LandmarkLandedSignal.AddOnce(OnLandmarkLandedSignal);
                // Returning to OpenFromMenu after a placement clears the building context, so the
                // next card tap starts from the menu.
                SetState(LandmarkBarStateType.OpenFromMenu);
            });
        }

        /// <summary>
        /// Clears the tile context, recounts placed landmarks for the cap label, and re-enables
        /// every card.
        /// </summary>
        private void ResetItems()
        {
            _selectedBuilding = null;
            RefreshLandmarkCap();
            EnableAllItems();
        }

        private void RefreshLandmarkCap()
        {
            _landmarksEquipped = GetLandmarksEquipped();
            MediatedView.UpdateLandmarkCap(_landmarksEquipped, LandmarkService.LandmarksCap);
        }
        #endregion

        #region REVERT_LOGIC
        /// <summary>
        /// Validates the removal before showing the gem-priced popup. Every answer increments the
        /// popup counter. Declining keeps the bar in the revert state, and that also clears the
        /// selected card.
        /// </summary>
        private void TryToRevertLandmark(int landmarkId, BKAnalyticsLandmarkRemoveTriggerType revertTrigger)
        {
            if (!ValidateRevert(landmarkId))
            {
                return;
            }

            var confirmPurchasePopupContext = new ConfirmPurchasePopupContext { ConfirmPopupGemPrice = LandmarkService.RevertPrice.PremiumCurrency };
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RevertLandmark, confirmPurchasePopupContext, PopupPriorityType.Critical));
            confirmPurchasePopupContext.ConfirmPromise.Then(confirmed =>
            {
                _landmarkRemovePopupCount++;
                if (confirmed)
                {
                    RevertLandmark(landmarkId, revertTrigger);
                }
                else
                {
                    SetState(LandmarkBarStateType.RevertShowAllQuest);
                }
            });
        }

        /// <summary>
        /// Affordability is checked only after confirmation. Without gems, the out-of-gems popup is
        /// shown and nothing is removed. A landmark with no building index on the board is skipped
        /// without any message.
        /// </summary>
        private void RevertLandmark(int landmarkId, BKAnalyticsLandmarkRemoveTriggerType removeTrigger)
        {
            if (!ResourcesModel.CanPlayerAffordResource(LandmarkService.RevertPrice))
            {
                NotifyOutOfResources();
                return;
            }

            var buildingIndex = BoardModel.GetLandmarkBuildingId(landmarkId);

            if (!buildingIndex.HasValue)
            {
                return;
            }

            // On success revert mode is turned off before ResetItems, so TurnRevertOff's
            // remove-screen analytics include this removal. The removed card then shows Place
            // again.
            LandmarkService.RemoveLandmark(landmarkId, buildingIndex.Value, removeTrigger).Then(() =>
            {
                _screenCloseEvent.TotalItemsRemoved = (_screenCloseEvent.TotalItemsRemoved + 1) ?? 1;
                _screenCloseEvent.TotalGemsSpent = (_screenCloseEvent.TotalGemsSpent + LandmarkService.RevertPrice.PremiumCurrency)
                                                   ?? LandmarkService.RevertPrice.PremiumCurrency;
                _landmarkRemoveCount++;

                ToggleRevert(false);
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
                ResetItems();
                for (int i = 0; i < _landmarksList.Count; i++)
                {
                    var landmark = _landmarksList[i];
                    if (landmark.Id == landmarkId)
                    {
                        landmark.CurrentButtonState = LandmarkCardButtonType.Place;
                    }
                }
            });
        }

        /// <summary>
        /// Ignored while the player is engaged or a quest is processing. Otherwise the button
        /// toggles revert mode, and leaving it also sends the cancel signal and resets the camera.
        /// </summary>
        private void OnRevertClicked()
        {
            SfxManager.Play("TapClick");

            if (PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest)
            {
                return;
            }

            if (_isRevertModeOn)
            {
                LandmarkBarCancelClickedSignal.Dispatch();
                ToggleRevert(false);
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
                return;
            }
            LandmarkRevertLocationRequestSignal.Dispatch();
            ToggleRevert(true);
        }

        /// <summary>
        /// Repeated calls with the same value do nothing. Entering revert mode sets the state and
        /// card buttons, then zooms out. Leaving it returns to OpenFromMenu and sends the session's
        /// remove totals.
        /// </summary>
        private void ToggleRevert(bool showRevert)
        {
            if (showRevert == _isRevertModeOn)
            {
                return;
            }

            _isRevertModeOn = showRevert;

            if (showRevert)
            {
                LandmarkEnterPlaceDisplaceModeSignal.Dispatch();
                SetState(LandmarkBarStateType.RevertShowAllQuest);
                TurnRevertOn();
                GameCameraService.ZoomOutCamera.Dispatch();
            }
            else
            {
                LandmarkExitPlaceDisplaceModeSignal.Dispatch();
                SetState(LandmarkBarStateType.OpenFromMenu);
                TurnRevertOff();
            }

            MediatedView.SetDisplaceMode(showRevert);
            SetupRevertButtonState();
        }

        /// <summary>
        /// Only placed landmarks stay tappable, with a Revert button; all others are disabled.
        /// </summary>
        private void TurnRevertOn()
        {
            for (int i = 0; i < _landmarksList.Count; i++)
            {
                var landmark = _landmarksList[i];
                if (landmark.Data.IsPlaced)
                {
                    landmark.CurrentButtonState = LandmarkCardButtonType.Revert;
                    landmark.IsEnabled = true;
                }
                else
                {
                    landmark.IsEnabled = false;
                }
            }

            AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLandmarkRemoveScreenOpen());
        }

        /// <summary>
        /// Enables every card and turns placed ones back to Placed. The remove-session counters are
        /// sent and then zeroed, so each revert session reports separately.
        /// </summary>
        private void TurnRevertOff()
        {
            for (int i = 0; i < _landmarksList.Count; i++)
            {
                var landmark = _landmarksList[i];
                landmark.IsEnabled = true;
                if (landmark.Data.IsPlaced)
                {
                    landmark.CurrentButtonState = LandmarkCardButtonType.Placed;
                }
            }

            AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLandmarkRemoveScreenClose(_landmarkRemoveCount, _landmarkRemovePopupCount));
            _landmarkRemoveCount = 0;
            _landmarkRemovePopupCount = 0;
        }
        #endregion

        private void NotifyOutOfResources()
        {
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, PurchaseTriggerType.LandmarkBar, PopupPriorityType.Critical));
        }

        /// <summary>
        /// The side effects run before the new state is stored. OpenFromMenu re-enables all cards,
        /// and RevertShowAllQuest drops the current card selection.
        /// </summary>
        private void SetState(LandmarkBarStateType newState)
        {
            switch (newState)
            {
                case LandmarkBarStateType.Closed:
                    break;
                case LandmarkBarStateType.OpenFromMenu:
                    EnableAllItems();
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    break;
                case LandmarkBarStateType.PlacingShowAllQuest:
                    break;
                case LandmarkBarStateType.RevertShowAllQuest:
                    if (_selectedLandmarkCard != null)
                    {
                        _selectedLandmarkCard.IsSelected = false;
                        _selectedLandmarkCard = null;
                    }
                    break;
            }
            _landmarkBarStateType = newState;
        }

        /// <summary>
        /// Assumes _selectedBuilding has been checked for null, as ValidatePlacement does before
        /// calling it.
        /// </summary>
        private bool IsBuildingLandmark()
        {
            return _selectedBuilding.BuildingData.LandmarkId.HasValue;
        }
    }
}
