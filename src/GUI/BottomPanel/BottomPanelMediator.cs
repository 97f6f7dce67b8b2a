/*
 * Drives the bottom bar and the inventory, landmarks and missions panels it fronts, plus a
 * coming-soon placeholder, by turning game signals and the view's button signal into open and
 * close panel signals. _currentViewType records which panel the bar stands for, and
 * _showingComingSoon records whether the placeholder has taken that panel's place; the hide paths
 * check both before they dispatch a close. Opening passes an access check and an unlock check,
 * then goes to ShowPanel or ShowComingSoon, then to the view's Show. Hiding plays the bar's hide
 * animation first and closes panels only afterwards, with _isClosing blocking overlapping hides.
 * When the shop opens over a panel, the panel type is kept so that it can be reopened when the
 * shop closes.
 */
using System.Collections.Generic;
using BoardKings.Audio.SFX;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Player;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.BottomPanel.ComingSoon;
using BoardKings.GUI.BottomPanel.Data;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.MissionPanel;
using BoardKings.MissionPanel.Signals;
using BoardKings.PartyMode;
using BoardKings.PartyMode.Signals;
using BoardKings.Services;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using BoardKings.Game.FeatureFlags;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Avatars;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using BoardKings.VideoReward;
using RSG;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.BottomPanel
{
    /// <summary>
    /// Every listener that OnRegister adds is removed again in OnRemove, and the event token is
    /// released there too, so any new subscription needs a matching entry in both methods.
    /// </summary>
    public class BottomPanelMediator : BaseMediator<BottomPanelView>
    {
        [Inject] public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }
        [Inject] public ShopClosedSignal          ShopClosedSignal          { get; private set; }
        [Inject] public OpenUIPanelSignal         OpenUIPanelSignal         { get; private set; }
        [Inject] public CloseUIPanelSignal        CloseUIPanelSignal        { get; private set; }
        [Inject] public LevelUpPanelOpenedSignal  LevelUpPanelOpenedSignal  { get; private set; }
        [Inject] public IDisplayManager           DisplayManager            { get; private set; }
        [Inject] public OpenLandmarkBarSignal     OpenLandmarkBarSignal     { get; private set; }
        [Inject] public OpenInventoryPanelSignal  OpenInventoryPanelSignal  { get; private set; }
        [Inject] public OpenMissionPanelSignal    OpenMissionPanelSignal    { get; private set; }
        [Inject] public BottomPanelViewOpenSignal BottomPanelViewOpenSignal { get; private set; }
        [Inject] public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }
        [Inject] public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject] public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public IPartyModeService PartyModeService { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }
        [Inject] public BuildingClickedSignal BuildingClickedSignal { get; private set; }
        [Inject] public LandmarkEnterPlaceDisplaceModeSignal LandmarkEnterPlaceDisplaceModeSignal { get; private set; }
        [Inject] public LandmarkExitPlaceDisplaceModeSignal LandmarkExitPlaceDisplaceModeSignal { get; private set; }
        [Inject] public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; private set; }
        [Inject] public ShowGatchaSignal ShowGatchaSignal { get; private set; }
        [Inject] public HideGatchaSignal HideGatchaSignal { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }

        /// <summary>
        /// Panel the bar currently stands for, or None while the bar is closed. It stays set while
        /// the shop covers the bar, so OnCloseShop can reopen the same panel.
        /// </summary>
        private BottomPanelViewType _currentViewType;
        /// <summary>
        /// True while the coming-soon bar stands in for a panel that cannot open yet. HidePanel
        /// does nothing while this is set, so hide paths must also call HideComingSoon.
        /// </summary>
        private bool _showingComingSoon;
        /// <summary>
        /// Avatar whose sprite was last applied to the inventory button; null until
        /// UpdateInventoryIcon first runs.
        /// </summary>
        private int? _currentAvatarId;
        /// <summary>
        /// Guards StartHideSequence, so a second hide request that arrives during the hide
        /// animation is ignored.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// Set once a party is about to start while the shop is open. It is cleared when the shop
        /// closes.
        /// </summary>
        private bool _partyStarting;
        /// <summary>
        /// Set between ShowGatchaSignal and HideGatchaSignal. While it is true, IsPanelAccessible
        /// rejects every view except Inventory.
        /// </summary>
        private bool _gatchaIsShowing;
        /// <summary>
        /// Token returned by the event registration; OnRemove needs it to unregister.
        /// </summary>
        private string _somethingBigHappenedToken;

        public override void OnRegister()
        {
            base.OnRegister();

            BuildingClickedSignal.AddListener(OnBuildingSelected);
            MediatedView.OnButtonPressedSignal.AddListener(OnButtonPressed);
            LevelUpPanelOpenedSignal.AddListener (OnLevelUpAnimationStarted);
            BottomPanelViewCloseSignal.AddListener(OnBottomBarClose);
            BottomPanelViewOpenSignal.AddListener (OnBottomBarOpen);
            OpenLandmarkBarSignal.AddListener(OnOpenLandmarkBar);
            OpenInventoryPanelSignal.AddListener(OnOpenInventoryPanel);
            OpenMissionPanelSignal.AddListener(OnOpenMissionPanel);
            InventoryDataChangedSignal.AddListener(UpdateInventoryIcon);
            LandmarkEnterPlaceDisplaceModeSignal.AddListener(OnLandmarkBarEnterPlaceDisplaceMode);
            LandmarkExitPlaceDisplaceModeSignal.AddListener(OnLandmarkBarExitPlaceDisplaceMode);
            StartRewardVideoCardSequenceSignal.AddListener(OnRewardedVideoStarted);
            ShowGatchaSignal.AddListener(DisableNonInventoryButtons);
            HideGatchaSignal.AddListener(EnableNonInventoryButtons);
            
            // Listens for Opened events of every type except BottomPanel, so the bar's own opening
            // does not make it hide itself.
            _somethingBigHappenedToken = SomethingBigHappenedService.RegisterToAllEventsExceptSome(SomethingBigHappenedActionType.Opened, new List<SomethingBigHappenedType>{ SomethingBigHappenedType.BottomPanel }, OnSomethingBigHappened);

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            BuildingClickedSignal.RemoveListener(OnBuildingSelected);
            MediatedView.OnButtonPressedSignal.RemoveListener(OnButtonPressed);
            LevelUpPanelOpenedSignal.RemoveListener (OnLevelUpAnimationStarted);
            BottomPanelViewCloseSignal.RemoveListener(OnBottomBarClose);
            BottomPanelViewOpenSignal.RemoveListener (OnBottomBarOpen);
            OpenLandmarkBarSignal.RemoveListener(OnOpenLandmarkBar);
            OpenInventoryPanelSignal.RemoveListener(OnOpenInventoryPanel);
            OpenMissionPanelSignal.RemoveListener(OnOpenMissionPanel);
            LandmarkEnterPlaceDisplaceModeSignal.RemoveListener(OnLandmarkBarEnterPlaceDisplaceMode);
            LandmarkExitPlaceDisplaceModeSignal.RemoveListener(OnLandmarkBarExitPlaceDisplaceMode);
            StartRewardVideoCardSequenceSignal.RemoveListener(OnRewardedVideoStarted);
            InventoryDataChangedSignal.RemoveListener(UpdateInventoryIcon);
            ShowGatchaSignal.RemoveListener(DisableNonInventoryButtons);
            HideGatchaSignal.RemoveListener(EnableNonInventoryButtons);
            SomethingBigHappenedService.UnregisterToAllEventsByToken(_somethingBigHappenedToken);
            
            base.OnRemove();
        }

        /// <summary>
        /// Runs after injection. The bar starts hidden, with no current panel, until an open signal
        /// arrives.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _currentViewType = BottomPanelViewType.None;
            gameObject.SafeSetActive(false);
        }

        private void OnSomethingBigHappened(SomethingBigHappenedActionType whatHappened, SomethingBigHappenedType toWhat)
        {
            // Openings of the landmark bar, inventory, coming-soon bar or mission panel are
            // ignored, as is any action other than Opened. Every other opened type hides the bar.
            if (toWhat == SomethingBigHappenedType.LandmarkBar || toWhat == SomethingBigHappenedType.Inventory || toWhat == SomethingBigHappenedType.ComingSoonBottomPanel
                || toWhat == SomethingBigHappenedType.MissionPanel || (whatHappened != SomethingBigHappenedActionType.Opened))
            {
                return;
            }

            // When the shop opens over an open panel, the bar hides but keeps _currentViewType,
            // and one-shot listeners are added so OnCloseShop can reopen that panel unless a party
            // starts first. With no panel open, the else branch calls HideAll, which returns at
            // once for None.
            if (toWhat == SomethingBigHappenedType.Shop && _currentViewType != BottomPanelViewType.None)
            {
                HideAllFromShop();
                PartyAboutToStartSignal.AddOnce(OnPartyStarting);
                ShopClosedSignal.AddOnce(OnCloseShop);
            }
            else
            {
                HideAll();
            }
        }

        private void OnLandmarkBarExitPlaceDisplaceMode()
        {
            SetBackground(true);
        }

        private void OnLandmarkBarEnterPlaceDisplaceMode()
        {
            SetBackground(false);
        }

        private void SetBackground(bool enabled)
        {
            // While the bar is inactive, changes to place/displace mode leave its background
            // alone.
            if (!gameObject.activeSelf)
            {
                return;
            }

            MediatedView.SetBackground(enabled);
        }

        /// <summary>
        /// Reloads the sprite only when the player's avatar id differs from the last one applied,
        /// so repeated inventory changes for the same avatar cost one comparison.
        /// </summary>
        public void UpdateInventoryIcon()
        {
            if (_currentAvatarId.HasValue && _currentAvatarId.Value == PlayerModel.AvatarId)
            {
                return;
            }

            Sprite flatAvatarSprite = AvatarsResourceProvider.GetFlatAvatarSprite(PlayerModel.AvatarId);

            if (flatAvatarSprite != null)
            {
                MediatedView.SetInventoryIcon(flatAvatarSprite);
            }

            // The id is recorded even when no sprite was found, so that id is not looked up again.
            _currentAvatarId = PlayerModel.AvatarId;
        }

        /// <summary>
        /// Shows the bar without its background and dispatches no panel signal; the trigger data
        /// only sets the current type and the state of the landmarks button.
        /// </summary>
        private void OnBottomBarOpen(BottomPanelTriggerData triggerData)
        {
            // Example: opening Missions while the player is engaged gives true even when the
            // trigger does not ask for it; opening Landmarks depends on the trigger alone.
            bool landmarksButtonDisabled = triggerData.DisableLandmarksButton || IsLandmarksViewDisabled(triggerData.BottomPanelViewType);
            _currentViewType = triggerData.BottomPanelViewType;
            SFXManager.Play("OpenPopup", false, null);

            MediatedView.Show(triggerData.BottomPanelViewType, landmarksButtonDisabled, false);
        }

        private void OnRewardedVideoStarted(RewardVideoSequenceTriggerType trigger)
        {
            // Passing _currentViewType always passes OnBottomBarClose's match check, so the bar
            // closes whatever it shows, marked as not user-initiated.
            OnBottomBarClose(_currentViewType, false);
        }

        private void DisableNonInventoryButtons(OpenVendingMachineSourceType unused)
        {
            _gatchaIsShowing = true;
            MediatedView.DisableEnableNonInventoryButtons(false);
        }
        
        private void EnableNonInventoryButtons()
        {
            _gatchaIsShowing = false;
            MediatedView.DisableEnableNonInventoryButtons(true);
        }

        /// <summary>
        /// True only when a view other than Landmarks is requested while the player is engaged or a
        /// quest is being processed. Example: Missions with IsPlayerEngaged true gives true;
        /// Landmarks always gives false.
        /// </summary>
        private bool IsLandmarksViewDisabled(BottomPanelViewType viewType)
        {
            return (viewType != BottomPanelViewType.Landmarks) &&
                   (PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest);
        }

        private void OnLevelUpAnimationStarted()
        {
            HideAll();
        }

        /// <summary>
        /// Handles a tap on a bar button. The current panel, or the placeholder, is closed with
        /// animation before the new one opens.
        /// </summary>
        private void OnButtonPressed(BottomPanelViewType viewType)
        {
            if (!IsPanelAccessible(viewType))
            {
                return;
            }

            MediatedView.SetUpView(viewType);
            
            SFXManager.Play("OpenPopup", false, null);
            
            // Must run before ShowPanel, because it reads _currentViewType to find the panel to
            // close and ShowPanel overwrites that field.
            PlayCloseAnimation(viewType);

            if (!CanOpenView(viewType))
            {
                // Missions always passes CanOpenView, so only Inventory and Landmarks get here,
                // and Inventory maps to the Gatcha placeholder. This overload leaves
                // _currentViewType unchanged.
                ShowComingSoon(viewType == BottomPanelViewType.Landmarks ? ComingSoonType.Landmarks : ComingSoonType.Gatcha, false);
            }
            else
            {
                ShowPanel(viewType, GetPanelButtonContext(viewType));
            }
  
            MediatedView.SetUpView(viewType);
        }

        private bool CanOpenView(BottomPanelViewType viewType)
        {
            // Inventory needs the gatcha unlocked. Landmarks needs the feature cap reached and the
            // feature unlocked. Missions and any other type always open.
            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    return VendingMachineModel.IsGatchaUnlocked;
                case BottomPanelViewType.Landmarks:
                    return LandmarkService.IsLandmarksFeatureCapReached && !LandmarkService.IsLandmarksFeatureLock;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// Entry point for signal-driven opens. Unlike the button path, it does not close the
        /// previous panel first, it shows the bar with its background, and the context decides the
        /// speed of the placeholder's animation.
        /// </summary>
        private void OpenPanel(BottomPanelViewType viewType, object context)
        {
            if (!IsPanelAccessible(viewType))
            {
                return;
            }
            
            MediatedView.SetUpView(viewType);
            
            if (!CanOpenView(viewType))
            {
                // The view-type overload sets _currentViewType and reads ImmediateAnimation from
                // the context.
                ShowComingSoon(viewType, context);
            }
            else
            {
                ShowPanel(viewType, context);
            }
            
            SFXManager.Play("OpenPopup", false, null);
            
            MediatedView.Show(viewType, IsLandmarksViewDisabled(viewType), true);
        }

        private bool IsPanelAccessible(BottomPanelViewType viewType)
        {
            // Example: with the gatcha showing, Missions gives false; Landmarks with the feature
            // locked gives false even when the gatcha is hidden; Inventory is blocked by neither
            // condition.
            return (viewType != BottomPanelViewType.Landmarks || !LandmarkService.IsLandmarksFeatureLock) &&
                   (viewType == BottomPanelViewType.Inventory || !_gatchaIsShowing);
        }

        private void OnOpenLandmarkBar(object context)
        {
            OpenPanel(BottomPanelViewType.Landmarks, context);
        }

        private void OnOpenInventoryPanel(object context)
        {
            OpenPanel(BottomPanelViewType.Inventory, context);
        }

        private void OnOpenMissionPanel()
        {
            // Passes true as the mission panel context, where the bar button path passes false.
            OpenPanel(BottomPanelViewType.Missions, true);
        }

        /// <summary>
        /// If the placeholder is showing, only the placeholder is closed. Otherwise the current
        /// panel closes with a non-immediate animation, and the mission panel is told which view
        /// replaces it.
        /// </summary>
        private void PlayCloseAnimation(BottomPanelViewType panelToBeOpened)
        {
            if (_showingComingSoon)
            {
                HideComingSoon(false);
                return;
            }

            switch (_currentViewType)
            {
                case BottomPanelViewType.Inventory:
                    HideInventoryPanel(true, false);
                    break;
                case BottomPanelViewType.Landmarks:
                    HideLandmarksPanel(false);
                    break;
                case BottomPanelViewType.Missions:
                    HideMissionsPanel(panelToBeOpened, false);
                    break;
            }
        }

        /// <summary>
        /// Contexts for the button path all ask for a non-immediate animation and name the bottom
        /// panel as the trigger. Any type other than the three panels gets null.
        /// </summary>
        private object GetPanelButtonContext(BottomPanelViewType viewType)
        {
            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    return new InventoryPanelTriggerData
                    {
                        Trigger = OpenInventorySourceType.BottomPanel,
                        ImmediateAnimation = false
                    };
                case BottomPanelViewType.Landmarks:
                    return new LandmarkBarTriggerData
                    {
                        TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.BottomPanel,
                        ImmediateAnimation = false
                    };
                case BottomPanelViewType.Missions:
                    return false;
                default:
                    return null;
            }
        }

        private void HideComingSoon(bool immediate)
        {
            if (!_showingComingSoon)
            {
                return;
            }

            CloseUIPanelSignal.Dispatch(UIPanelType.ComingSoonBar, immediate);
            _showingComingSoon = false;
        }

        private void HideInventoryPanel(bool userInitiatedHide, bool immediate)
        {
            InventoryPanelCloseData context = new InventoryPanelCloseData { UserInitiatedHide = userInitiatedHide, ImmediateAnimation = immediate };
            HidePanel(BottomPanelViewType.Inventory, context);
        }

        private void HideLandmarksPanel(bool immediate)
        {
            HidePanel(BottomPanelViewType.Landmarks, immediate);
        }

        private void HideMissionsPanel(BottomPanelViewType openedPanel, bool immediate)
        {
            MissionPanelCloseContext context = new MissionPanelCloseContext
            {
                Immediate = immediate,
                OpenedView = openedPanel
            };

            HidePanel(BottomPanelViewType.Missions, context);
        }

        private void HidePanel(BottomPanelViewType viewType, object context)
        {
            // Dispatches a close only for the panel currently recorded, and only when no
            // placeholder is in front, so a caller can ask to hide every panel type and only the
            // active one is closed.
            if (_currentViewType != viewType || _showingComingSoon)
            {
                return;
            }

            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    CloseUIPanelSignal.Dispatch(UIPanelType.Inventory, context);
                    break;
                case BottomPanelViewType.Landmarks:
                    CloseUIPanelSignal.Dispatch(UIPanelType.LandmarkBar, context);
                    break;
                case BottomPanelViewType.Missions:
                    CloseUIPanelSignal.Dispatch(UIPanelType.MissionPanel, context);
                    break;
            }
        }
        
        /// <summary>
        /// The returned promise settles when the view's hide animation ends.
        /// </summary>
        private IPromise HideBar()
        {
            SFXManager.Play("ClosePopup", false, null);

            return MediatedView.Hide();
        }

        private void StartHideSequence(bool isFromShop, bool userInitiatedHide)
        {
            if(_currentViewType == BottomPanelViewType.None || _isClosing)
            {
                return;
            }

            _isClosing = true;
            // Panels close only after the bar's animation, and with immediate animation.
            // HideComingSoon runs last because HidePanel skips every panel while
            // _showingComingSoon is still true, so when the placeholder is up only the placeholder
            // is closed.
            HideBar().Finally(() =>
            {
                _isClosing = false;
                HideInventoryPanel(userInitiatedHide, true);
                HideLandmarksPanel(true);
                HideMissionsPanel(BottomPanelViewType.None, true);
                HideComingSoon(true);
                // A hide caused by the shop keeps the type for OnCloseShop; any other hide returns
                // the bar to None.
                _currentViewType = isFromShop ? _currentViewType : BottomPanelViewType.None;
            });
        }

        private void OnBuildingSelected(BuildingTileData buildingTileData)
        {
            // A building tap opens the landmark bar for that building only when the landmarks cap
            // is reached and the feature flag allows it; otherwise the bar closes.
            if (!LandmarkService.IsLandmarksFeatureCapReached || !FeatureFlagsModel.IsAbleToClickOnBuildingToShowLandmarks)
            {
                HideAll();
                return;
            }
            
            LandmarkBarTriggerData context = new LandmarkBarTriggerData
            {
                BuildingTileData = buildingTileData,
                TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.BuildingPress,
                ImmediateAnimation = true
            };
            
            OpenPanel(BottomPanelViewType.Landmarks, context);
        }

        private void HideAllFromShop()
        {
            StartHideSequence(true, true);
        }

        private void HideAll()
        {
            StartHideSequence(false, true);
        }

        private void OnBottomBarClose(BottomPanelViewType viewType, bool userInitiatedHide)
        {
            // Example: a close request for Landmarks while Missions is current is ignored; All
            // closes whatever is current.
            if(viewType != _currentViewType && viewType != BottomPanelViewType.All)
            {
                return;
            }

            StartHideSequence(false, userInitiatedHide);
        }
        
        private void OnPartyStarting()
        {
            _partyStarting = true;
        }

        private void OnCloseShop()
        {
            // Runs once for each shop opening that hid a panel. If a party started or is pending,
            // the panel is not reopened and the flag is reset; otherwise _currentViewType reopens
            // with immediate animation.
            if (_partyStarting || PartyModeService.HasPartyPending)
            {
                _partyStarting = false;
                return;
            }

            _partyStarting = false;
            
            object context = null;

            switch (_currentViewType)
            {
                case BottomPanelViewType.Inventory:
                    context = new InventoryPanelTriggerData { ImmediateAnimation = true, Trigger = OpenInventorySourceType.ShopClose };
                    break;
                case BottomPanelViewType.Landmarks:
                    context = new LandmarkBarTriggerData { ImmediateAnimation = true };
                    break;
                case BottomPanelViewType.Missions:
                    context = true;
                    break;
            }

            OpenPanel(_currentViewType, context);
        }
        
        private void ShowPanel(BottomPanelViewType viewType, object context)
        {
            // Makes the panel current and clears the placeholder flag before the open is
            // dispatched; types other than the three panels dispatch nothing.
            _showingComingSoon = false;
            _currentViewType = viewType;

            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    OpenUIPanelSignal.Dispatch(UIPanelType.Inventory, context);
                    break;
                case BottomPanelViewType.Landmarks:
                    OpenUIPanelSignal.Dispatch(UIPanelType.LandmarkBar, context);
                    break;
                case BottomPanelViewType.Missions:
                    OpenUIPanelSignal.Dispatch(UIPanelType.MissionPanel, context);
                    break;
            }
        }

        /// <summary>
        /// Example: OnOpenLandmarkBar with a LandmarkBarTriggerData whose ImmediateAnimation is
        /// false shows the Landmarks placeholder without immediate animation; a context of another
        /// type, or null, keeps immediate true.
        /// </summary>
        private void ShowComingSoon(BottomPanelViewType viewType, object context)
        {
            _currentViewType = viewType;
            bool immediateAnimation = true;
            ComingSoonType comingSoonType = ComingSoonType.Gatcha;

            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    InventoryPanelTriggerData inventoryData = context as InventoryPanelTriggerData;

                    if (inventoryData != null)
                    {
                        immediateAnimation = inventoryData.ImmediateAnimation;
                    }
                    
                    comingSoonType = ComingSoonType.Gatcha;
                    break;
                case BottomPanelViewType.Landmarks:
                    LandmarkBarTriggerData landmarksData = context as LandmarkBarTriggerData;

                    if (landmarksData != null)
                    {
                        immediateAnimation = landmarksData.ImmediateAnimation;
                    }

                    comingSoonType = ComingSoonType.Landmarks;
                    break;
            }

            ShowComingSoon(comingSoonType, immediateAnimation);
        }

        private void ShowComingSoon(ComingSoonType typeToShow, bool immediate)
        {
            // The flag is set before dispatch, so hide calls made while the placeholder opens
            // already see it.
            _showingComingSoon = true;

            OpenUIPanelSignal.Dispatch(UIPanelType.ComingSoonBar, new ComingSoonPanelContext
            {
                ComingSoonType = typeToShow,
                Immediate = immediate
            });
        }
    }
}
