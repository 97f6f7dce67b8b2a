/*
 * Runs the theme-selection popup. When PresentThemeSelectionSignal arrives, it waits for the
 * assets of every offered theme, builds the boxes in the view, and plays one of two sequences: a
 * one-box auto-open sequence, or a multi-box sequence with an optional gem-priced refresh. The
 * view's ThemeSelectedSignal leads to ApplySelection. That method starts the inventory unlock,
 * flies the chosen box into the inventory panel, holds a transparent overlay until the unlock
 * settles, and then dispatches ThemeSelectionClosedSignal. Refresh clicks go to the game server,
 * overwrite player resources and replace the boxes. Shared fields carry the offered list, the
 * current refresh price and the counters reported to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.EngageButton;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.OverlayPopup;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Progression;
using BoardKings.Scriptables;
using BoardKings.Themes;
using BoardKings.Themes.Communication;
using BoardKings.Themes.Signals;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using strange.extensions.context.api;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;

namespace BoardKings.GUI.SelectTheme
{
    public partial class SelectThemePanelMediator : BaseOverlayPopupMediator<SelectThemePanelView>, IDisplayBorrower
    {
        #region constants

        /// <summary>
        /// Caps how many refused themes go into the analytics event, which has exactly two slots
        /// for them.
        /// </summary>
        private const int MAX_UNCHOSEN_THEMES = 2;
        /// <summary>
        /// A selection list of exactly this many themes counts as auto-play: the view opens the box
        /// itself and the unlock does not auto-equip.
        /// </summary>
        private const int AUTO_PLAY_SEQUENCE_BOX_NUMBER = 1;

        /// <summary>
        /// Seconds after transport starts before the inventory opens on the new theme, so it opens
        /// while the box is still flying.
        /// </summary>
        private const float DELAY_BEFORE_INVENTORY_OPEN = 0.55f;
        /// <summary>
        /// Seconds after the box arrives before the inventory bottom panel is closed again.
        /// </summary>
        private const float DELAY_BEFORE_INVENTORY_CLOSE = 1.5f;

        #endregion

        #region injection properties
        
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public OpenShopSignal OpenShopSignal { get; private set; }

        [Inject]
        public ShopDidDisappearSignal ShopDidDisappearSignal { get; private set; }

        [Inject]
        public ThemeChangedSignal ThemeChangedSignal { get; private set; }

        [Inject]
        public ThemeSelectionClosedSignal ThemeSelectionClosedSignal { get; private set; }

        [Inject]
        public InitUIPanelSignal InitUIPanelSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        #endregion

        #region private properties

        /// <summary>
        /// Offered theme ids; each refresh replaces the list, and ApplySelection and
        /// ReportAnalytics read it.
        /// </summary>
        private List<byte> _themeSelectionList;
        private bool _autoEquip;
        private BKResource _currentRefreshPrice;
        /// <summary>
        /// True from the moment boxes load until the selection closes; only while it is true do
        /// shop open/close hide and restore the panel.
        /// </summary>
        private bool _currentlyDisplayingSelection;

        /// <summary>
        /// Per-presentation counters, reset in PresentThemeSelection, raised by each successful
        /// refresh and sent with the unlock event.
        /// </summary>
        private int _refreshAmount;
        private int _gemsUsed;

        /// <summary>
        /// The caller's promise, or a new one; it is resolved immediately when there is nothing to
        /// present.
        /// </summary>
        private Promise _donePromise;

        /// <summary>
        /// The same instance is passed to disable and enable, so the enable releases exactly the
        /// lock taken here.
        /// </summary>
        private readonly DisabledEngageButtonState _engageButtonDisableState = new DisabledEngageButtonState();

        #endregion

        #region life cycle

        public override void OnRegister()
        {
            base.OnRegister();

            AddListener<PresentThemeSelectionSignal, PresentThemeSelectionData>(PresentThemeSelection);
            AddListener<byte>(MediatedView.ThemeSelectedSignal, ApplySelection);
            AddListener(MediatedView.RefreshClickedSignal, RequestRefresh);

            SetupShopSignals();
        }

        /// <summary>
        /// The shop is shown over this popup: opening it deactivates the popup root and closing it
        /// reactivates the root, but only during a selection.
        /// </summary>
        private void SetupShopSignals()
        {
            AddListener(OpenShopSignal, () =>
            {
                if (_currentlyDisplayingSelection)
                {
                    MediatedView.ForceSetActiveState(false);
                }
            });

            AddListener(ShopDidDisappearSignal, () =>
            {
                if (_currentlyDisplayingSelection)
                {
                    MediatedView.ForceSetActiveState(true);
                }
            });
        }

        #endregion

        #region generic methods

        private void PresentThemeSelection(PresentThemeSelectionData themeSelectionData)
        {
            // Null data or a null CallbackPromise still yields a promise, so the empty path below
            // can always resolve it.
            _donePromise = (themeSelectionData != null ? themeSelectionData.CallbackPromise : null) ?? new Promise();

            //No theme to refresh with...
            if (themeSelectionData == null || themeSelectionData.ThemeSelectionList.IsNullOrEmpty())
            {
                _donePromise.Resolve();
                return;
            }

            _refreshAmount = 0;
            _gemsUsed = 0;
			
			// Dispatched before the asset loading begins, so the inventory panel is set up before
			// the box later flies into it.
			InitUIPanelSignal.Dispatch(UIPanelType.Inventory, null);

            // All state below is assigned only after every theme's assets are ready.
            GetThemeBoxAssets(themeSelectionData.ThemeSelectionList).Then(themeMapping =>
            {
                _currentlyDisplayingSelection = true;

                DisableEngageButton(_engageButtonDisableState);

                _themeSelectionList = themeSelectionData.ThemeSelectionList;
                _autoEquip = themeSelectionData.CurrentSkinId.HasValue;

                MediatedView.LoadBoxes(themeMapping);

                // Example: the list [5] gives count 1, so interaction stays off and the view opens
                // box 5 and selects it itself. The list [5, 9, 12] lets the player choose.
                var isPlayingSingularSequence = _themeSelectionList.Count == 1;

                MediatedView.Play();

                if (isPlayingSingularSequence)
                {
                    MediatedView.InteractionEnabled = false;
                    MediatedView.PlaySingularBoxSequence(DelayedDispatcher);
                }
                else
                {
                    MediatedView.InteractionEnabled = true;
                    // Stored for RequestRefresh's affordability check.
                    _currentRefreshPrice = themeSelectionData.RefreshPrice;

                    MediatedView.PlayMultipleBoxSequence()
                        .Then(() =>
                        {
                            // The refresh button appears only after every box has finished
                            // showing, and only when the server marks the selection refreshable.
                            if (!themeSelectionData.IsSelectionRefreshable)
                            {
                                return;
                            }

                            MediatedView.ShowRefresh();
                            // Only the premium-currency part of the price is checked; an
                            // unaffordable price is shown in the not-enough colour.
                            var canAfford = ResourcesModel.CanPlayerAffordResource(new BKResource
                            {
                                PremiumCurrency = themeSelectionData.RefreshPrice.PremiumCurrency
                            });
                            MediatedView.SetRefreshGemsPrice(themeSelectionData.RefreshPrice.PremiumCurrency, canAfford);
                        });
                }
            });
        }

        /// <summary>
        /// Waits for all ready promises with Promise.All, then loads each id's inventory box assets
        /// into a dictionary keyed by theme id. A repeated id overwrites its single entry. The
        /// returned promise resolves only from inside that Then.
        /// </summary>
        private IPromise<Dictionary<byte, InventoryThemeBoxAssets>> GetThemeBoxAssets(List<byte> themeIds)
        {
            Dictionary<byte, InventoryThemeBoxAssets> themeBoxMapping = new Dictionary<byte, InventoryThemeBoxAssets>();
            var themeBoxesPromise = new Promise<Dictionary<byte, InventoryThemeBoxAssets>>();

            var themeLoadPromises = themeIds.Select(themeId => ThemeAssetsProvider.GetThemeReadyPromise(themeId));
            Promise.All(themeLoadPromises).Then(() =>
            {
                foreach (var themeId in themeIds)
                {
                    var themeBoxAssets = ThemeAssetsLoader.LoadInventoryBox(themeId);
                    themeBoxMapping[themeId] = themeBoxAssets;
                }

                themeBoxesPromise.Resolve(themeBoxMapping);
            });

            return themeBoxesPromise;
        }

        private void ApplySelection(byte selectedThemeId)
        {
            MediatedView.InteractionEnabled = false;
            MediatedView.HideRefresh();
            EnableEngageButton(_engageButtonDisableState);

            // Example: a list of count 1 makes autoPlayUnlock true, so UnlockTheme is called with
            // autoEquip false. A list of count 3 equips the theme.
            var autoPlayUnlock = (_themeSelectionList.Count == AUTO_PLAY_SEQUENCE_BOX_NUMBER);
            var autoEquipTheme = !autoPlayUnlock;

            // The unlock starts before the transport animation, so the two run in parallel.
            var unLockPromise = InventoryModel.UnlockTheme(selectedThemeId, autoEquipTheme);

            // Finally makes the overlay and close path run even if the transport promise rejects.
            TransportBoxAndHideView(selectedThemeId).Finally(() =>
            {
                string overlayToken = null;
                // The try/finally still attaches the unlock continuation if Show throws; in that
                // case overlayToken stays null and Hide is skipped.
                try
                {
                    OverlayManager.Show(OverlayType.Transparent, out overlayToken, null, true);
                }
                finally
                {
                    unLockPromise.Then(unlockResult => OnThemeUnlocked(unlockResult))
                        .Finally(() =>
                        {
                            if (overlayToken != null)
                            {
                                OverlayManager.Hide(overlayToken);
                            }

                            // The selection is marked closed only after the unlock settles,
                            // whether OnThemeUnlocked succeeds or fails.
                            _currentlyDisplayingSelection = false;
                            ThemeSelectionClosedSignal.Dispatch();
                        });
                }
            });
            // Runs synchronously, before any animation finishes, so it reports the list as it was
            // when the player chose.
            ReportAnalytics(selectedThemeId);
        }

        /// <summary>
        /// Wraps a theme id in ChangeAppearanceData with only BoardThemeId set.
        /// </summary>
        private ChangeAppearanceData CreateChangeApperanceData(int themeId)
        {
            return new ChangeAppearanceData
            {
                BoardThemeId = themeId
            };
        }

        private void RequestRefresh()
        {
            // When the player can't afford the price, the OutOfGems popup is shown and no server
            // request is made.
            if (!ResourcesModel.CanPlayerAffordResource(_currentRefreshPrice))
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems));
                return;
            }

            // Blocks further clicks until the new boxes have shown or the request fails.
            MediatedView.InteractionEnabled = false;

            GameServerMediatorService.RequestRefreshThemeSelection()
                .Then(response =>
                {
                    // The counters use the price that was in effect before the response replaces
                    // it. Example: a price of 20 adds 20 to _gemsUsed even if the next price is
                    // 40.
                    _refreshAmount++;
                    _gemsUsed += _currentRefreshPrice.PremiumCurrency;

                    // Server-supplied resources overwrite the local ones, and listeners are told
                    // through PlayerDataChangedSignal.
                    UpdatePlayerResources(response.CurrentResources);
                    _themeSelectionList = response.ThemeSelectionList;
                    _currentRefreshPrice = response.RefreshPrice;
                    var isRefreshable = response.IsSelectionRefreshable;
                    // Hiding here lets the button animate out while the old boxes scale down.
                    if (!isRefreshable)
                    {
                        MediatedView.HideRefresh();
                    }

                    // Old boxes are destroyed before new ones load, because LoadBoxes appends to
                    // the view's list.
                    MediatedView.ScaleDownAndClearThemeBoxes().Then(() =>
                    {
                        GetThemeBoxAssets(_themeSelectionList).Then(themeMapping =>
                        {
                            MediatedView.LoadBoxes(themeMapping);
                            //Do animations
                            MediatedView.PlayMultipleBoxSequence().Then(() =>
                            {
                                MediatedView.InteractionEnabled = true;
                                if (!isRefreshable)
                                {
                                    return;
                                }
                                var canAfford = ResourcesModel.CanPlayerAffordResource(new BKResource()
                                {
                                    PremiumCurrency = _currentRefreshPrice.PremiumCurrency
                                });
                                MediatedView.SetRefreshGemsPrice(_currentRefreshPrice.PremiumCurrency, canAfford);
                            });
                        });
                    });
                }).Catch(ex =>
                {
                    // Runs when the request fails or the synchronous part of the handler throws;
                    // interaction comes back and the old boxes stay.
                    MediatedView.InteractionEnabled = true;
                    JalsaVio.Log("Failed request refresh theme selection : " + ex.Message, LogLevelType.Exception);
                });

        }

        /// <summary>
        /// Refused themes are at most two ids other than the chosen one, taken in list order and
        /// pushed onto a stack, so they pop in reverse. Example: the list [3, 7, 9] with 7 chosen
        /// gives 9 first, then 3. A one-theme list leaves both names null.
        /// </summary>
        private void ReportAnalytics(byte unlockedThemeId)
        {
            var unlockedThemeName = GetThemeNameFromId(unlockedThemeId);
            string refusedThemeName1 = null, refusedThemeName2 = null;

            var stack = new Stack<byte>(_themeSelectionList.Where(themeId => themeId != unlockedThemeId).Take(MAX_UNCHOSEN_THEMES));

            if (!stack.IsNullOrEmpty())
            {
                refusedThemeName1 = GetThemeNameFromId(stack.Pop());
            }

            if (!stack.IsNullOrEmpty())
            {
                refusedThemeName2 = GetThemeNameFromId(stack.Pop());
            }

            var analyticEvent = new BKAnalyticsEventThemeUnlock(unlockedThemeName, refusedThemeName1, refusedThemeName2, _refreshAmount, _gemsUsed);
            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }

        /// <summary>
        /// The returned promise is the one assigned inside the UseDisplayer callback, so it is
        /// non-null only when that callback runs before this method returns.
        /// </summary>
        private IPromise TransportBoxAndHideView(int selectedThemeId)
        {
            var inventoryPosition = Vector3.zero;
            IPromise ans = null;
            DisplayManager.UseDisplayer<IInventoryDisplayer>(this, displayer =>
            {
                inventoryPosition = displayer.GetThemeSnappingCenter();
                // The inventory opens on the chosen theme after the open delay, while the box is
                // still moving.
                DelayedDispatcher.DelayedPromise(DELAY_BEFORE_INVENTORY_OPEN).Then(() =>
                {
                    displayer.ShowOnTheme(OpenInventorySourceType.ThemeSelect, selectedThemeId, isOpenToCollectedTab: false, isLastThemeTapped: true,
                        isOpenStyleAsNew: true, isOpenToShowPotentialIncome: false);
                });

                // The target is the inventory's snapping centre read above; the view adds its own
                // offset.
                ans = MediatedView.CloseAndTransportChosenBoxToInventory(inventoryPosition)
                    .Finally(() =>
                    {
                        displayer.OpenNewTheme(selectedThemeId);
                        MediatedView.Hide();
                    })
                    .Then(() =>
                    {
                        // After the close delay the inventory bottom panel shuts; ApplySelection
                        // waits on this chained promise.
                        return DelayedDispatcher.DelayedPromise(DELAY_BEFORE_INVENTORY_CLOSE)
                                .Then((() =>
                                {
                                    BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Inventory, false);
                                }
                            ));
                    });
            });
            return ans;
        }

        private string GetThemeNameFromId(int themeId)
        {
            // Looks up the display name through inventory data; only analytics uses it.
            return InventoryModel.InventoryData.GetThemeData(themeId).ThemeName;
        }

        private void UpdatePlayerResources(BKResource resources)
        {
            ResourcesModel.SetPlayerResources(resources);
            PlayerDataChangedSignal.Dispatch();
        }

        #endregion
    }
}
