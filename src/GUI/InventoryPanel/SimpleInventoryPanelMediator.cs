/*
 * Connects the inventory panel view to the inventory, theme, tournament, economy and popup
 * services, and answers the view's queries by turning theme and item sorting indices into ids.
 * Registration creates a selection record for each element type, hooks the view's open, close and
 * active-box signals, and queues asset loading for every theme box. Each opening copies the
 * model's avatar, dice and theme into local selection state. Clicks change only that local state
 * until a back-panel tap sends one ChangeAppearence request holding just the changed fields. Theme
 * purchases go through a confirm popup and a second ChangeAppearence request, guarded by
 * _buyButtonClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Avatars;
using BoardKings.Back;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Data;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Progression;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Signals;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.InventoryPanel
{
    public class SimpleInventoryPanelMediator : BaseMediator<SimpleInventoryPanelView>, IInventoryDisplayer,
        ISimpleInventoryPanelViewDelegate
    {
        /// <summary>
        /// Main text of the confirm popup shown before a theme purchase.
        /// </summary>
        private const string BUY_THEME_CONFIRM_TEXT = "You are about to buy this theme\nLet's do that!";
        /// <summary>
        /// Seconds to wait after the shop-close reopen before snapping to the theme the player
        /// could not afford and enabling interaction again.
        /// </summary>
        private const float DELAY_BEFORE_SNAP_TO_THEME = 0.9f;
        
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject] public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }
        [Inject] public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }
        [Inject] public IOverlayManager OverlayManager { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public IRootCameraController RootCameraController { get; private set; }
        [Inject] public IInventoryNewCollectedModel InventoryNewCollectedModel { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; set; }
        [Inject] public IBKLoggingService BkLoggingService { get; private set; }
        [Inject] public IProgressionService ProgressionService { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public BottomPanelViewOpenSignal BottomPanelViewOpenSignal { get; private set; }
        [Inject] public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        /// <summary>
        /// Theme id the player picked in the panel but has not yet applied. UpdateAppearenceAndHide
        /// compares it with the model's SelectedThemeId to decide whether the board theme changed.
        /// </summary>
        private int _currentSelectedThemeId;
        /// <summary>
        /// Theme sorting index and item index currently highlighted for each element type.
        /// OnRegister fills one entry per enum value, so the lookups in this class find an entry
        /// for any defined type.
        /// </summary>
        private Dictionary<InventoryElementType, InventorySelectionData> _inventoryElementsSelectionData =
            new Dictionary<InventoryElementType, InventorySelectionData>();

        /// <summary>
        /// Source of the opening that last finished showing. Hide reads it to decide whether to
        /// send close analytics.
        /// </summary>
        private OpenInventorySourceType _triggeredBy;
        /// <summary>
        /// Blocks a second purchase while one is pending. It is set on a buy click and cleared when
        /// the player cannot afford the theme, declines or fails the confirm, or when the purchase
        /// request settles.
        /// </summary>
        private bool _buyButtonClicked;
        /// <summary>
        /// Theme the player tried to buy without enough gems. After the shop closes, OnCloseShop
        /// snaps the reopened panel to this theme.
        /// </summary>
        private int _themeIdToShowOnReopen;

        /// <summary>
        /// Trigger of the last opening other than ShopClose. OnCloseShop reuses it, so analytics
        /// after the shop report the opening that came before the shop.
        /// </summary>
        private OpenInventorySourceType _lastOpenInventorySourceType;

        /// <summary>
        /// Registers this mediator with the display manager under IInventoryDisplayer, so the
        /// display manager can hold it through that interface.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IInventoryDisplayer>(this);
        }

        /// <summary>
        /// The selection records must exist before any view callback can read them. Interaction
        /// stays disabled until an opening enables it.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.BindViewToDelegate(this);
            var elementValues = Enum.GetValues(typeof(InventoryElementType)).Cast<InventoryElementType>();
            foreach (var inventoryElementType in elementValues)
            {
                _inventoryElementsSelectionData[inventoryElementType] = new InventorySelectionData();
            }

            // Stays disabled until ShowOnTheme opens the panel as interactable, or until the
            // delayed step in OnCloseShop runs.
            MediatedView.InteractionDisabled = true;
            MediatedView.OnOpenRequestedSignal.AddListener(Show);
            MediatedView.OnCloseRequestedSignal.AddListener(HideRequested);
            // The view passes the sorting index of the newly active box, and the tournament
            // countdown is checked again for it.
            MediatedView.ActiveBoxChanged.AddListener(SetInventoryThemeTimer);
            InitInventoryData();
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        /// <summary>
        /// Removes only the three view listeners added in OnRegister. The back-panel listener is
        /// removed in UpdateAppearenceAndHide, and the tournament timer is removed in Hide.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.ActiveBoxChanged.RemoveListener(SetInventoryThemeTimer);
            MediatedView.OnOpenRequestedSignal.RemoveListener(Show);
            MediatedView.OnCloseRequestedSignal.RemoveListener(HideRequested);
            base.OnRemove();
        }

        /// <summary>
        /// Tapping outside the panel commits the local selection and closes it. Taps are ignored
        /// while interaction is disabled, and that includes the moment after
        /// UpdateAppearenceAndHide starts, so a second tap cannot submit twice.
        /// </summary>
        private void OnBackPanelTapped(Vector2 unused)
        {
            if (MediatedView.InteractionDisabled)
            {
                return;
            }

            UpdateAppearenceAndHide();
        }

        #region Initialize data

        /// <summary>
        /// The view is sized to the full theme count at once, but each box gets its assets only
        /// after that theme's ready promise resolves. Each box is placed by its sorting index
        /// rather than its array position, so boxes can fill in any order. A failed theme is logged
        /// as an exception and its box is left without assets.
        /// </summary>
        private void InitInventoryData()
        {
            MediatedView.Initialize(InventoryModel.InventoryData.AllThemes.Length, SFXManager, ResourcesModel);

            System.Array.ForEach(InventoryModel.InventoryData.AllThemes, themeData =>
            {
                DelayedDispatcher.DelayDispatch(() =>
                {
                    ThemeAssetsProvider.GetThemeReadyPromise(themeData.ThemeId)
                        .Then(() =>
                        {
                            var themeSortingIndex = InventoryModel.InventoryData.GetThemeSortingIndex(themeData.ThemeId);
                            MediatedView.PopulateBoxAssetsToController(themeSortingIndex,
                                ThemeAssetsLoader.LoadInventoryBox(themeData.ThemeId), themeData.Price);
                        })
                        .Catch(exception =>
                            ((IJellyLogger) BkLoggingService).Log("Error initializing inventory box for theme " + exception,
                                LogLevelType.Exception));
                });
            });
        }

        /// <summary>
        /// Subscribes UpdateTournamentTimer to tournament timer ticks only while the box at this
        /// sorting index holds the prize theme of a running tournament, and unsubscribes otherwise.
        /// It then refreshes the counter once right away, so it is correct before the first tick.
        /// </summary>
        private void SetInventoryThemeTimer(int selectedThemeIndex)
        {
            // The prize theme id is compared with the theme id of the box at the given sorting
            // index here and in UpdateTournamentTimer.
            if (TournamentCampaignService.TournamentCampaignState == TournamentCampaignStateType.Running
                && TournamentCampaignService.ActiveTournamentService != null
                && TournamentCampaignService.ActiveTournamentService.PrizeThemeId != null &&
                TournamentCampaignService.ActiveTournamentService.PrizeThemeId ==
                InventoryModel.InventoryData.GetThemeByOrder(selectedThemeIndex).ThemeId)
            {
                TournamentCampaignService.ActiveTournamentTimerUpdated += UpdateTournamentTimer;
            }
            else
            {
                TournamentCampaignService.ActiveTournamentTimerUpdated -= UpdateTournamentTimer;
            }

            UpdateTournamentTimer();
        }

        /// <summary>
        /// Reads the view's current ActiveBoxIndex instead of taking a parameter, so it can also
        /// serve as the argument-less timer event handler.
        /// </summary>
        private void UpdateTournamentTimer()
        {
            var tournamentCampaignIsRunning =
                TournamentCampaignService.TournamentCampaignState == TournamentCampaignStateType.Running;
            var isSelectedThemeIdForPrize = TournamentCampaignService.ActiveTournamentService != null &&
                                            TournamentCampaignService.ActiveTournamentService.PrizeThemeId != null &&
                                            TournamentCampaignService.ActiveTournamentService.PrizeThemeId ==
                                            InventoryModel.InventoryData.GetThemeByOrder(MediatedView.ActiveBoxIndex).ThemeId;
            // The counter shows only when both conditions hold. TimeToEnd is read only in that
            // case, which also means ActiveTournamentService is not null there.
            var showTournamentTimer = tournamentCampaignIsRunning && isSelectedThemeIdForPrize;
            MediatedView.SetTournamentThemeCounterVisibility(showTournamentTimer);
            if (showTournamentTimer)
            {
                MediatedView.SetTournamentThemeCounterTime(TournamentCampaignService.ActiveTournamentService.TimeToEnd);
            }
        }

        #endregion

        #region Updateappearence

        /// <summary>
        /// Turns the local selection into ids and compares each one with the model. For example, if
        /// the player only double-clicked the selected avatar to change its type, only
        /// avatarTypeChanged is true, and the request carries AvatarType alone with every other
        /// field null.
        /// </summary>
        private void UpdateAppearenceAndHide()
        {
            // Removing the back-panel listener and disabling interaction first stops repeated taps
            // from sending a second request while this one is pending.
            GetSignal<BackPanelViewClickSignal>().RemoveListener(OnBackPanelTapped);
            MediatedView.InteractionDisabled = true;
            var avatarData = GetAvatar(
                _inventoryElementsSelectionData[InventoryElementType.Avatar].ThemeIndex,
                _inventoryElementsSelectionData[InventoryElementType.Avatar].Index);
            var avatarId = avatarData.AvatarId;
            var diceThemeIndex = _inventoryElementsSelectionData[InventoryElementType.Dice].ThemeIndex;
            var diceIndex = _inventoryElementsSelectionData[InventoryElementType.Dice].Index;
            var diceId = InventoryModel.InventoryData.GetDiceFromIndexPath(diceThemeIndex, diceIndex);

            bool avatarChanged = avatarId != InventoryModel.SelectedAvatarId;
            bool dieChanged = diceId != InventoryModel.SelectedDiceId;
            bool themeChanged = _currentSelectedThemeId != InventoryModel.SelectedThemeId;
            bool avatarTypeChanged = avatarData.DidAvatarTypeModified;
            // The flag is cleared as soon as it is read, so a later close does not send the same
            // type change again.
            avatarData.DidAvatarTypeModified = false;
            bool changedAppearence = avatarChanged || dieChanged || themeChanged || avatarTypeChanged;

            // With nothing changed, the bottom panel is closed straight away and no request is
            // made.
            if (!changedAppearence)
            {
                BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Inventory, true);
                return;
            }

            // The overlay is shown inside try and the request is sent in finally, so the request
            // goes out even if showing the overlay throws. In that case the token stays null and
            // no Hide is called.
            string overlayToken = null;
            try
            {
                OverlayManager.Show(OverlayType.Transparent, out overlayToken);
            }
            finally
            {
                // Fields that did not change stay null, so the model receives only the parts that
                // differ.
                var data = new ChangeAppearanceData()
                {
                    AvatarId = avatarChanged ? (int?) avatarId : null,
                    AvatarType = avatarTypeChanged ? (byte?) avatarData.AvatarType : null,
                    DiceId = dieChanged ? (int?) diceId : null,
                    BoardThemeId = themeChanged ? (int?) _currentSelectedThemeId : null
                };

                // Finally closes the bottom panel and removes the overlay whether the request
                // succeeds or fails.
                InventoryModel.ChangeAppearence(data, ChangeAppearanceSourceType.Inventory)
                    .Finally(() =>
                    {
                        if (overlayToken != null)
                        {
                            OverlayManager.Hide(overlayToken);
                        }

                        BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Inventory, true);
                    });
            }
        }

        #endregion

        #region Inventory open/close

        /// <summary>
        /// A ShopClose trigger is treated as a return from the shop, not a new opening, so it
        /// leaves _lastOpenInventorySourceType unchanged.
        /// </summary>
        private void Show(InventoryPanelTriggerData context)
        {
            if (context.Trigger == OpenInventorySourceType.ShopClose)
            {
                OnCloseShop();
                return;
            }

            _lastOpenInventorySourceType = context.Trigger;
            // Opens on the model's selected theme as interactable, with the logo and the theme box
            // shown. isFromVM is false, so no bottom-panel open signal is sent from here.
            ShowOnTheme(context.Trigger, InventoryModel.SelectedThemeId, true, true, context.ImmediateAnimation, true,
                false);
        }

        /// <summary>
        /// Selection data is reloaded from the model before the view shows, so highlights match the
        /// saved appearance and any unapplied edits from an earlier opening are dropped. The active
        /// box is set before showing. Analytics, back registration and the tournament timer run in
        /// the view's Finally, so they run on success or rejection. The returned promise is the
        /// view's own.
        /// </summary>
        public IPromise ShowOnTheme(OpenInventorySourceType openInventorySourceType, int themeId,
            bool isInterctable, bool withLogo, bool immediate = true, bool showThemeBox = true, bool isFromVM = true)
        {
            UIPanelOpenedSignal.Dispatch(UIPanelType.Inventory);
            // Only when isFromVM is true, which is the default, is the bottom panel opened, with
            // its landmarks button disabled.
            if (isFromVM)
            {
                var bottomPanelTriggerData =
                    new BottomPanelTriggerData()
                    {
                        BottomPanelViewType = BottomPanelViewType.Inventory, DisableLandmarksButton = true
                    };
                BottomPanelViewOpenSignal.Dispatch(bottomPanelTriggerData);
            }

            GetSignal<InventoryPanelOpenedSignal>().Dispatch();
            ApplyInventorySelectionData();
            var themeSortingIndex = InventoryModel.InventoryData.GetThemeSortingIndex(themeId);
            MediatedView.ActiveBoxIndex = themeSortingIndex;
            MediatedView.InteractionDisabled = !isInterctable;
            // Added on every opening and removed in UpdateAppearenceAndHide.
            GetSignal<BackPanelViewClickSignal>().AddListener(OnBackPanelTapped);
            var showPromise = MediatedView.Show(withLogo, isInterctable, immediate).Finally(() =>
            {
                _triggeredBy = openInventorySourceType;
                // Openings from CompleteSet and ThemeSelect send no open analytics, and Hide
                // applies the same check to close analytics.
                if (_triggeredBy != OpenInventorySourceType.CompleteSet &&
                    _triggeredBy != OpenInventorySourceType.ThemeSelect)
                {
                    BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventInventoryOpen(_triggeredBy));
                }

                // The back action closes the bottom panel directly. This path does not run the
                // comparison in UpdateAppearenceAndHide, so no ChangeAppearence request is sent
                // from here.
                BackManager.RegisterBack(MediatedView, () =>
                {
                    BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Inventory, true);
                }, true);
                
                SetInventoryThemeTimer(MediatedView.ActiveBoxIndex);
            });

            // When showThemeBox is false, the box at the requested theme is hidden after the
            // view's show has started.
            if (!showThemeBox)
            {
                MediatedView.HideThemeBox(themeSortingIndex);
            }

            return showPromise;
        }

        public void OpenNewTheme(int themeId)
        {
            MediatedView.OpenNewTheme(InventoryModel.InventoryData.GetThemeSortingIndex(themeId));
        }

        /// <summary>
        /// Always drops the tournament timer subscription, even when the panel is not visible. An
        /// invisible panel gets a rejected promise, with no signals and no analytics. A hide
        /// started by the user also clears every new-item marker.
        /// </summary>
        public IPromise Hide(bool userInitiatedHide = true, bool immediate = true)
        {
            TournamentCampaignService.ActiveTournamentTimerUpdated -= UpdateTournamentTimer;
            if (!MediatedView.IsVisible)
            {
                return Promise.Rejected(new Exception("Trying to hide inventory when its not visible!"));
            }

            if (userInitiatedHide)
            {
                InventoryNewCollectedModel.ResetAllItems();
            }

            UIPanelClosedSignal.Dispatch(UIPanelType.Inventory);
            // Finally sends the disappear signal and close analytics and unregisters the back
            // action, whether the view's hide succeeds or fails.
            return MediatedView.Hide(immediate).Finally(() =>
            {
                GetSignal<InventoryDidDisappearSignal>().Dispatch();
                if (_triggeredBy != OpenInventorySourceType.CompleteSet &&
                    _triggeredBy != OpenInventorySourceType.ThemeSelect)
                {
                    BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventInventoryClose(_triggeredBy));
                }

                BackManager.UnregisterBack(MediatedView);
            });
        }

        /// <summary>
        /// Forwards the view's close request to Hide with the request's user and animation flags.
        /// </summary>
        private void HideRequested(InventoryPanelCloseData context)
        {
            Hide(context.UserInitiatedHide, context.ImmediateAnimation);
        }

        public IPromise ShowInventoryCompleteSetAnimation(int diceId)
        {
            // isFirstTheme is true only when the die's theme has sorting index 0.
            var dieThemeSortingIndex = InventoryModel.InventoryData.GetThemeSortingIndex(
                InventoryModel.InventoryData.GetDiceTheme(diceId).ThemeId);
            var isFirstTheme = dieThemeSortingIndex == 0;
            
            return MediatedView.ShowInventoryCompleteSetAnimation(isFirstTheme);
        }

        #endregion

        #region Inventory changes selection

        /// <summary>
        /// Converts the model's selected avatar and dice ids into the same index paths the view
        /// uses, so that IsSelected matches the saved items.
        /// </summary>
        private void ApplyInventorySelectionData()
        {
            var inventoryData = InventoryModel.InventoryData;

            var avatarId = InventoryModel.SelectedAvatarId;
            //get avatar index in the inventory
            var avatarSortIndex = inventoryData.GetAvatarSortingIndex(avatarId);
            //get theme index of the avatar according to the selected avatar
            var avatarThemeSortIndex =
                inventoryData.GetThemeSortingIndex(inventoryData.GetAvatarTheme(avatarId).ThemeId);

            _inventoryElementsSelectionData[InventoryElementType.Avatar].Index = avatarSortIndex;
            _inventoryElementsSelectionData[InventoryElementType.Avatar].ThemeIndex = avatarThemeSortIndex;

            var dieId = InventoryModel.SelectedDiceId;
            //get dice index in the inventory
            var diceSortIndex = inventoryData.GetDiceSortingIndex(dieId);
            //get theme index of the dice according to the selected dice
            var diceThemeSortIndex =
                inventoryData.GetThemeSortingIndex(inventoryData.GetDiceTheme(dieId).ThemeId);

            _inventoryElementsSelectionData[InventoryElementType.Dice].Index = diceSortIndex;
            _inventoryElementsSelectionData[InventoryElementType.Dice].ThemeIndex = diceThemeSortIndex;

            // Resets the local theme choice to the model's, discarding any choice that was never
            // applied.
            _currentSelectedThemeId = InventoryModel.SelectedThemeId;
        }

        #endregion

        /// <summary>
        /// Unknown element types are logged as exceptions and return null.
        /// </summary>
        public Sprite GetElementSprite(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            switch (inventoryElementType)
            {
                case InventoryElementType.Avatar:
                    return GetAvatarSprite(themeIndex, index);
                case InventoryElementType.Dice:
                    return ThemeAssetsLoader.LoadFlatDice(
                        InventoryModel.InventoryData.GetDiceFromIndexPath(themeIndex, index));
                default:
                    JalsaVio.Log("InventoryElementType GetSprite not implemented " + inventoryElementType,
                        LogLevelType.Exception);
                    break;
            }

            return null;
        }

        public Sprite GetAvatarSprite(int themeIndex, int avatarIndex)
        {
            var avatarId = InventoryModel.InventoryData.GetAvatarFromIndexPath(themeIndex, avatarIndex);
            return AvatarsResourceProvider.GetAvatarSprite(avatarId);
        }

        /// <summary>
        /// Returns null for Basic avatars. Any other avatar gets the tint background that matches
        /// its avatar type byte.
        /// </summary>
        public Sprite GetAvatarTintSprite(int themeIndex, int avatarIndex)
        {
            if (!IsTinted(themeIndex, avatarIndex))
            {
                return null;
            }

            var avatarBorderId = GetAvatar(themeIndex, avatarIndex).AvatarType;
            return ThemeAssetsLoader.LoadAvatarTintBackground(avatarBorderId);
        }

        /// <summary>
        /// themeIndex is a sorting index and is first turned into a theme id.
        /// </summary>
        public IPromise GetThemeReadyPromise(int themeIndex)
        {
            var themeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;
            return ThemeAssetsProvider.GetThemeReadyPromise(themeId);
        }

        /// <summary>
        /// Any avatar type other than Basic counts as tinted.
        /// </summary>
        public bool IsTinted(int themeIndex, int avatarIndex)
        {
            var avatarType = GetAvatar(themeIndex, avatarIndex).AvatarType;
            return avatarType != (byte)AvatarType.Basic;
        }

        /// <summary>
        /// An item counts as selected only when both its item index and its theme index match the
        /// stored record.
        /// </summary>
        public bool IsSelected(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            return _inventoryElementsSelectionData[inventoryElementType].Index == index &&
                   _inventoryElementsSelectionData[inventoryElementType].ThemeIndex == themeIndex;
        }

        public bool IsNew(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            // Every type other than Avatar is looked up as a dice.
            var itemId = inventoryElementType == InventoryElementType.Avatar
                ? InventoryModel.InventoryData.GetAvatarFromIndexPath(themeIndex, index)
                : InventoryModel.InventoryData.GetDiceFromIndexPath(themeIndex, index);
            return inventoryElementType == InventoryElementType.Avatar
                ? InventoryNewCollectedModel.IsAvatarNew(itemId)
                : InventoryNewCollectedModel.IsDiceNew(itemId);
        }

        /// <summary>
        /// Used wins over Locked, so the model's selected theme reports Used even when its id is
        /// not in UnlockedThemeIds.
        /// </summary>
        public InventoryBoxStateType GetThemeBoxState(int themeIndex)
        {
            var themeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;
            if (InventoryModel.SelectedThemeId == themeId)
            {
                return InventoryBoxStateType.Used;
            }

            if (IsThemeLocked(themeId))
            {
                return InventoryBoxStateType.Locked;
            }

            return InventoryBoxStateType.Unlocked;
        }

        private bool IsThemeLocked(int themeId)
        {
            // A theme is locked unless its id appears in UnlockedThemeIds.
            if (InventoryModel.InventoryData.UnlockedThemeIds.Contains(themeId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clicks on items that are not available are ignored with no sound. Indices are stored as
        /// byte, so the comparison and the stored values assume indices below 256.
        /// </summary>
        public void OnInventoryElementClick(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            if (!IsAvailable(inventoryElementType, themeIndex, index))
            {
                return;
            }

            SFXManager.Play("TapClick");

            //Check if we double clicked on the current selected avatar or dice
            if (inventoryElementType == InventoryElementType.Avatar &&
                _inventoryElementsSelectionData[inventoryElementType].ThemeIndex == (byte) themeIndex &&
                _inventoryElementsSelectionData[inventoryElementType].Index == (byte) index)
            {
                var avatarData = GetAvatar(themeIndex, index);
                avatarData.AvatarType = InventoryModel.GetNextAvatarType(avatarData);
                avatarData.DidAvatarTypeModified = true;
            }
            else
            {
                _inventoryElementsSelectionData[inventoryElementType].ThemeIndex = (byte) themeIndex;
                _inventoryElementsSelectionData[inventoryElementType].Index = (byte) index;
            }

            // Redraws the avatars so the new highlight or tint shows.
            MediatedView.RefreshAvatars();
        }

        /// <summary>
        /// Changes only the local theme choice. It is applied when a back-panel tap runs
        /// UpdateAppearenceAndHide.
        /// </summary>
        public void OnUseThemeClick(int themeIndex)
        {
            SFXManager.Play("TapClick");
            _currentSelectedThemeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;
        }

        /// <summary>
        /// Ignored while a purchase is pending or when the theme's price is null or zero. If the
        /// player cannot afford the theme, it is remembered for the shop-close reopen, the
        /// OutOfGems popup opens, and the guard is cleared straight away.
        /// </summary>
        public void OnBuyThemeClick(int themeIndex)
        {
            var themeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;

            if (_buyButtonClicked || BKResource.IsNullOrZero(InventoryModel.InventoryData.GetThemeData(themeId).Price))
            {
                return;
            }

            _buyButtonClicked = true;

            var price = InventoryModel.InventoryData.GetThemeData(themeId).Price.Value;
            if (ResourcesModel.CanPlayerAffordResource(price))
            {
                CheckBuyThemeConfirmAndBuy(themeIndex, themeId, price);
            }
            else
            {
                _themeIdToShowOnReopen = themeId;
                GetSignal<ShowPopupSignal>()
                    .Dispatch(new ShowPopupData(PopupType.OutOfGems, null,
                        PopupPriorityType.Critical));
                _buyButtonClicked = false;
            }
        }

        /// <summary>
        /// The confirm popup shows the price's premium currency. A confirm goes on to the purchase,
        /// while a decline or a failed confirm promise clears the guard.
        /// </summary>
        private void CheckBuyThemeConfirmAndBuy(int themeIndex, int themeId, BKResource price)
        {
            var confirmPopupContext = new ConfirmPurchasePopupContext()
            {
                ConfirmPopupMainText = BUY_THEME_CONFIRM_TEXT,
                ConfirmPopupGemPrice = price.PremiumCurrency
            };

            GetSignal<ShowPopupSignal>()
                .Dispatch(new ShowPopupData(PopupType.Confirm, confirmPopupContext, PopupPriorityType.Critical));

            confirmPopupContext.ConfirmPromise.Then(confirmed =>
            {
                if (confirmed)
                {
                    BuyNewTheme(themeIndex, themeId, price);
                }
                else
                {
                    _buyButtonClicked = false;
                }
            }).Fail(ex => { _buyButtonClicked = false; });
        }

        private void BuyNewTheme(int themeIndex, int themeId, BKResource price)
        {
            string overlayToken = null;
            try
            {
                OverlayManager.Show(OverlayType.Transparent, out overlayToken);
            }
            finally
            {
                // Sends only the theme id, and allows premium currency so the model can charge the
                // price.
                var data = new ChangeAppearanceData()
                {
                    BoardThemeId = themeId, AllowUsingPremium = true
                };

                InventoryModel.ChangeAppearence(data, ChangeAppearanceSourceType.Inventory)
                    .Then(() =>
                    {
                        // Read before unlocking. If the model now reports the bought theme as
                        // selected, the local choice is updated to match, so a later commit does
                        // not send the older local theme.
                        var wasSelectedTheme = InventoryModel.SelectedThemeId == themeId;
                        InventoryModel.InventoryData.UnlockTheme(themeId);
                        MediatedView.PlayBuyThemeEffect(themeIndex, wasSelectedTheme);
                        if (wasSelectedTheme)
                        {
                            OnUseThemeClick(themeIndex);
                        }

                        SendBuyThemeAnalytics(themeId, price);
                    })
                    .Finally(() =>
                    {
                        // Runs after success or failure, so the buy button works again and the
                        // overlay is removed.
                        _buyButtonClicked = false;
                        if (overlayToken != null)
                        {
                            OverlayManager.Hide(overlayToken);
                        }
                    });
            }
        }

        /// <summary>
        /// Reopens as non-interactive on the selected theme using the source of the last opening.
        /// After DELAY_BEFORE_SNAP_TO_THEME seconds it snaps to the theme from the failed purchase
        /// and enables interaction. This uses a new DelayedDispatcher rather than the injected one.
        /// </summary>
        private void OnCloseShop()
        {
            ShowOnTheme(_lastOpenInventorySourceType, InventoryModel.SelectedThemeId, false, true, true,
                true, false);

            DelayedDispatcher delayedDispatcher = new DelayedDispatcher();
            delayedDispatcher.Dispatch(() =>
            {
                SnapToThemeId(_themeIdToShowOnReopen);
                MediatedView.InteractionDisabled = false;
            }, DELAY_BEFORE_SNAP_TO_THEME);
        }

        /// <summary>
        /// The theme id is converted to its sorting index before the view snaps to it.
        /// </summary>
        private void SnapToThemeId(int themeId)
        {
            var nextThemeIndex = InventoryModel.InventoryData.GetThemeSortingIndex(themeId);
            MediatedView.SnapToThemeIndex(nextThemeIndex);
        }

        /// <summary>
        /// Sends a theme unlock event with the theme name and the price paid. The remaining
        /// arguments are fixed nulls and zeros.
        /// </summary>
        private void SendBuyThemeAnalytics(int themeId, BKResource? price)
        {
            var themeName = InventoryModel.InventoryData.GetThemeData(themeId).ThemeName;
            var analyticsEvent = new BKAnalyticsEventThemeUnlock(themeName, null, null, 0, 0, price);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        /// <summary>
        /// Unknown element types are never available.
        /// </summary>
        public bool IsAvailable(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            switch (inventoryElementType)
            {
                case InventoryElementType.Avatar:
                    return IsAvatarAvailable(themeIndex, index);
                case InventoryElementType.Dice:
                    return IsDiceAvailable(themeIndex, index);
                default:
                    return false;
            }
        }

        /// <summary>
        /// An avatar is available once it has been collected at least once.
        /// </summary>
        private bool IsAvatarAvailable(int themeIndex, int index)
        {
            return GetAvatar(themeIndex, index).TimesCollected > 0;
        }

        /// <summary>
        /// A dice is available when its id is among the unlocked die ids.
        /// </summary>
        private bool IsDiceAvailable(int themeIndex, int diceIndex)
        {
            var id = InventoryModel.InventoryData.GetDiceFromIndexPath(themeIndex, diceIndex);
            var ownedDices = InventoryModel.InventoryData.GetUnlockedDieIds();
            return ownedDices.Contains(id);
        }

        public int GetAvatarDuplicateCount(int themeIndex, int avatarIndex)
        {
            return GetAvatar(themeIndex, avatarIndex).TimesCollected;
        }

        /// <summary>
        /// Resolves the index path to an id and then to avatar data. Callers in this class set
        /// AvatarType and DidAvatarTypeModified on the returned value.
        /// </summary>
        private AvatarData GetAvatar(int themeIndex, int avatarIndex)
        {
            var avatarId = InventoryModel.InventoryData.GetAvatarFromIndexPath(themeIndex, avatarIndex);
            return InventoryModel.InventoryData.GetAvatarById(avatarId);
        }

        /// <summary>
        /// The avatar's sorting index is used as its slot when the view computes its world position
        /// through the root camera.
        /// </summary>
        public Vector3 GetInventoryAvatarWorldPosition(int avatarId, float distanceFromCamera)
        {
            var avatarIndex = InventoryModel.InventoryData.GetAvatarSortingIndex(avatarId);
            return MediatedView.GetInventoryAvatarWorldPosition(RootCameraController, avatarIndex, distanceFromCamera);
        }

        public void RefreshInventory()
        {
            MediatedView.RefreshAvatars();
        }

        /// <summary>
        /// World position of the view's snapping-center transform.
        /// </summary>
        public Vector3 GetThemeSnappingCenter()
        {
            return MediatedView.ThemeSnappingCenter.position;
        }
    }
}
