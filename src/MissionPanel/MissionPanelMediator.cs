/*
 * Mediates the mission panel: it builds per-district mission lists and a single mayor mission from
 * the quest and board models, and hands them to the view through IMissionPanelDelegate. OnRegister
 * creates the district entries before missions are sorted into them, then initializes the view;
 * quest-data and layout-quest signals rebuild or patch that data and refresh the view. Opening
 * registers back handling and picks a district to focus; closing hides the view and reports how
 * many missions completed while it was open. Buy clicks are routed by quest type to upgrade
 * requests, popups or service calls, and _currentMission blocks a second purchase until the first
 * promise settles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Path.Data;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.GameCamera;
using BoardKings.GUI;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Game.Signals;
using BoardKings.Layouts;
using BoardKings.LoginSettings;
using BoardKings.MissionPanel.Signals;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Scriptables;
using BoardKings.Services;
using BoardKings.Timing.Timer;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using BKResource = BoardKings.Economy.BKResource;
using BuildingUpgradeData = BoardKings.Building.BuildingUpgradeData;

namespace BoardKings.MissionPanel
{
    public class MissionPanelMediator : strange.extensions.mediation.impl.Mediator, IMissionPanelDelegate
    {
        /// <summary>
        /// Fixed district order: screens are created in this order and GetDistrictToShow checks
        /// districts in this order when choosing the first one with unfinished missions.
        /// </summary>
        private readonly DistrictType[] DISTRICT_TYPES = { DistrictType.TownHall, DistrictType.Police, DistrictType.Piggy, DistrictType.Train };

        /// <summary>
        /// Passed per district to CountAndRemoveExcessMissions after sorting, as the number of
        /// missions kept for display.
        /// </summary>
        private int MAX_NUMBER_OF_MISSIONS_TO_SHOW = 8;

        #region Injections

        [Inject]
        public MissionPanelView MediatedView { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IBuildingPhotoBoothService BuildingPhotoBoothService { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }
        
        [Inject]
        public global::Utils.GUI.ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }
        
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        #endregion

        #region Signals

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }

        [Inject]
        public QuickRecoveryActivatedSignal QuickRecoveryActivatedSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        [Inject]
        public GUI.Signals.BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }
        
        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        [Inject]
        public ShowDistrictAreaSignal ShowDistrictAreaSignal { get; private set; }

        #endregion
        
        /// <summary>
        /// Stays null until a CityUpgrade or NewLayout quest is seen or a layout quest arrives; it
        /// is replaced but never cleared, so an earlier mayor mission remains until another
        /// replaces it.
        /// </summary>
        private MayorData _mayorData;

        /// <summary>
        /// Non-null while a purchase promise is pending; OnUpgradeBuyClick ignores clicks during
        /// that time.
        /// </summary>
        private BasicMissionData _currentMission;
        
        /// <summary>
        /// Reset on each open and incremented by successful purchase callbacks, then sent as part
        /// of the close analytics event.
        /// </summary>
        private int _totalMissionsCompleted;

        private DistrictType _selectedDistrictType;

        /// <summary>
        /// Holds exactly the DISTRICT_TYPES keys; filled once in InitializeDistricts and reused
        /// across mission rebuilds.
        /// </summary>
        private readonly Dictionary<DistrictType, DistrictData> _districtsToData = new Dictionary<DistrictType, DistrictData>();

        public override void OnRegister()
        {
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            MediatedView.OnDistrictSelected.AddListener(OnDistrictSelected);

            LayoutQuestService.LayoutQuestChangedSignal.AddListener(OnLayoutQuestChanged);

            QuestDataChangedSignal.AddListener(OnQuestDataChanged);

            // Districts must exist before InitializeMissions indexes into the dictionary, and both
            // happen before the view is initialized.
            InitializeDistricts();
            InitializeView();

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            MediatedView.OnDistrictSelected.RemoveListener(OnDistrictSelected);

            LayoutQuestService.LayoutQuestChangedSignal.RemoveListener(OnLayoutQuestChanged);

            QuestDataChangedSignal.RemoveListener(OnQuestDataChanged);

            base.OnRemove();
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, after attaching the models, timer and a
        /// fresh resources snapshot to every mission; a district outside DISTRICT_TYPES gives null.
        /// </summary>
        public List<MissionData> GetMissionsForDistrict (DistrictType districtType)
        {
            DistrictData districtData = GetDistrictData(districtType);

            if (districtData == null)
                return null;

            // One resources clone is taken per call and shared by all missions of this district.
            BKResource playerResources = ResourcesModel.GetPlayerResourcesClone();

            for (int i = 0; i < districtData.MissionsData.Count; i++)
            {
                MissionData missionData = districtData.MissionsData[i];

                BuildingUpgradeData upgradeData = missionData.UpgradeData;
                BuildingData buildingData = missionData.BuildingData;

                missionData.QuestModel = QuestModel;
                missionData.LoginSettingsModel = LoginSettingsModel;
                missionData.TimeRunner = TimerRunner;
                missionData.PlayerResources = playerResources;

                // A QuickRecovery quest that has a start timestamp is shown with the rebuild
                // picture; one not yet started is not.
                bool isRebuild = upgradeData.QuestType == QuestType.QuickRecovery && upgradeData.QuickRecoveryStartedTimeStamp.HasValue;
                missionData.BuildingSpritePromise = BuildingPhotoBoothService.GetSpriteForBuilding(buildingData, isRebuild);

                // A profile picture loader is attached only to Release quests whose building has
                // an occupant.
                if (upgradeData.QuestType == QuestType.Release && buildingData.OccupiedBy != null)
                {
                    missionData.ProfilePictureLoader = ProfilePictureProvider.GetProfilePictureLoader(buildingData.OccupiedBy.CloneAsBasePlayer());
                }
            }

            return districtData.MissionsData;
        }

        public DistrictData GetDistrictData(DistrictType districtType)
        {
            DistrictData result;
            _districtsToData.TryGetValue(districtType, out result);

            return result;
        }

        /// <summary>
        /// Returns null when there is no mayor mission; otherwise refreshes the mission's resources
        /// snapshot and models before returning it.
        /// </summary>
        public MayorData GetMayorData()
        {
            if (_mayorData == null)
                return null;

            var mission = _mayorData.MayorMission;

            mission.PlayerResources = ResourcesModel.GetPlayerResourcesClone();
            mission.LoginSettingsModel = LoginSettingsModel;
            mission.QuestModel = QuestModel;

            return _mayorData;
        }

        private void InitializeDistricts ()
        {
            // Districts missing from the login response, or a null map, fall back to the enum
            // name, e.g. "Police".
            Dictionary<DistrictType, string> districts = SessionModel.LastLoginResponse.DistrictNames;

            for (var i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                DistrictType districtType = DISTRICT_TYPES[i];

                string districtName = null;
                if (districts != null)
                {
                    districts.TryGetValue(districtType, out districtName);
                }
                
                var districtTypeColorPair = BKGraphicSettings.Settings.GetDistrictTypeColorPair(districtType);

                var districtData = new DistrictData
                {
                    DistrictName = districtName ?? districtType.ToString(),
                    DarkColor = districtTypeColorPair.DarkColor,
                    LightColor = districtTypeColorPair.LightColor
                };

                // Add rejects a key that already exists, so this method relies on running only
                // once.
                _districtsToData.Add(districtType, districtData);
            }

            InitializeMissions();
        }

        private void InitializeMissions()
        {
            // Mission lists are emptied first because this runs again on every quest data change
            // and after failed purchases.
            ClearPreviousMissions();

            foreach (BuildingUpgradeData upgradeData in QuestModel.BuildingUpgradesData)
            {
#pragma warning disable 0618
                if (upgradeData.QuestType == QuestType.CityUpgrade || upgradeData.QuestType == QuestType.NewLayout)
#pragma warning restore 0618
                {
                    // If several mayor-type quests exist, the last one in the enumeration wins.
                    _mayorData = new MayorData();
                    _mayorData.MayorMission = new BasicMissionData
                    {
                        UpgradeData = upgradeData
                    };
                }
                else
                {
                    PathTileViewData pathTile = BoardModel.GetPathTileByBuildingId(upgradeData.BuildingIndexToUpgrade);
                    // Quests whose building has no tile, or sits on an Empty district, are dropped
                    // and not shown anywhere.
                    if (pathTile != null && pathTile.PathTile.District != DistrictType.Empty)
                    {
                        var mission = new MissionData
                        {
                            TileIndex = pathTile.PathTileIndex,
                            UpgradeData = upgradeData,
                            BuildingData = BoardModel.GetBuildingById(upgradeData.BuildingIndexToUpgrade),
                            DistrictType = pathTile.PathTile.District
                        };

                        _districtsToData[pathTile.PathTile.District].MissionsData.Add(mission);
                    }
                }
            }

            OrderMissionsAndCountDone();
        }

        private void ClearPreviousMissions ()
        {
            for (var i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                DistrictData dataForDistrict = _districtsToData[DISTRICT_TYPES[i]];
                dataForDistrict.ClearMissionData();
            }
        }

        private void OrderMissionsAndCountDone ()
        {
            for (var i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                DistrictData dataForDistrict = _districtsToData[DISTRICT_TYPES[i]];

                dataForDistrict.OrderMissionsInDistrict();
                dataForDistrict.CountAndRemoveExcessMissions(MAX_NUMBER_OF_MISSIONS_TO_SHOW);
            }
        }

        private void SetMayorSprite(QuestType questType)
        {
            if (questType == QuestType.CityUpgrade)
            {
                // A city upgrade shows the current layout's mayor, while a new-layout quest shows
                // the next layout's; other quest types leave the sprite untouched.
                SetMayorSpriteByLayout(BoardModel.LayoutId);
            }
            else if (questType == QuestType.NewLayout)
            {
                string nextLayoutID = LayoutProvider.GetNextLayout(BoardModel.LayoutId);
                if (nextLayoutID == null)
                {
                    // With no next layout the sprite is cleared instead of keeping the old
                    // portrait.
                    MediatedView.SetMayorSprite(null);
                    return;
                }
                SetMayorSpriteByLayout(nextLayoutID);
            }
        }

        private void SetMayorSpriteByLayout(string layoutId)
        {
            // The sprite is set asynchronously when the layout promise resolves, and a null layout
            // clears it.
            LayoutProvider.GetLayout(layoutId).Then(layout =>
            {
                MediatedView.SetMayorSprite(layout == null ? null : layout.MayorPortrait);
            });
        }

        private void OnLayoutQuestChanged()
        {
            // Only a BuildingUpgradeData quest is applied; anything else, including null, is
            // ignored.
            var upgradeData = LayoutQuestService.LayoutQuest as BuildingUpgradeData;
            if (upgradeData == null)
                return;

            if (_mayorData == null)
            {
                _mayorData = new MayorData
                {
                    MayorMission = new BasicMissionData()
                };
            }

            _mayorData.MayorMission.UpgradeData = upgradeData;
            MediatedView.RefreshMayorQuest();
        }

        private void OnQuestDataChanged ()
        {
            InitializeMissions();
            MediatedView.RefreshDistricts();
            MediatedView.RefreshMayorQuest();
        }

        private void InitializeView ()
        {
            MediatedView.Initialize(DISTRICT_TYPES, this, CanvasScreenManager);
        }

        private void OnOpenRequested(bool immediate)
        {
            // The completion count is per opening, so the close event reports only purchases made
            // during this visit.
            _totalMissionsCompleted = 0;

            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
            // These registrations are undone in OnDisable rather than in OnCloseRequested.
            BackManager.RegisterBack(MediatedView, RequestClose, true);

            QuestModel.QuestMenuOpen = true;
            
            NotifyPanelOpened();
            InitializeMayorView();
            MediatedView.Show(immediate);
            // Focuses the first district, in DISTRICT_TYPES order, that still has unfinished
            // missions, or Empty when none qualifies.
            DistrictType districtToShow = GetDistrictToShow();
            MediatedView.FocusOnDistrict(districtToShow);
            MediatedView.RefreshMayorQuest();

            // An explicit district refresh is only requested here when the focus target equals the
            // district recorded as selected last time.
            if (districtToShow == _selectedDistrictType)
            {
                MediatedView.RefreshDistricts();
            }

            // Called directly so the selected district and the highlighted board area follow the
            // focus even without a view event.
            OnDistrictSelected(districtToShow);
            ReportPanelOpened();
        }

        private void InitializeMayorView()
        {
            if (_mayorData != null)
            {
                MediatedView.ShowHideMayor(true);
                SetMayorSprite(_mayorData.MayorMission.UpgradeData.QuestType);
            }
            else
            {
                MediatedView.ShowHideMayor(false);
            }
        }

        private void NotifyPanelOpened()
        {
            UIPanelOpenedSignal.Dispatch(UIPanelType.MissionPanel);
        }

        private DistrictType GetDistrictToShow()
        {
            for (var i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                DistrictType districtType = DISTRICT_TYPES[i];
                DistrictData districtData = _districtsToData[districtType];

                if (districtData == null)
                    continue;

                // A district counts only when DoneMissions has a value below TotalMissions, e.g. 3
                // of 5 qualifies while 5 of 5 or no value is skipped.
                if (districtData.DoneMissions != null && districtData.DoneMissions < districtData.TotalMissions)
                    return districtType;
            }
            return DistrictType.Empty;
        }

        private void OnCloseRequested(MissionPanelCloseContext context)
        {
            NotifyPanelClosed();
            MediatedView.Hide(context.Immediate);

            // The camera is left in place when closing toward the landmarks view and reset for any
            // other target.
            if (context.OpenedView != BottomPanelViewType.Landmarks)
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

            // Inventory maps to the Inventory trigger, Landmarks to Landmarks, and every other
            // view to Exit.
            ReportPanelClosed(context.OpenedView == BottomPanelViewType.Inventory ? BKAnalyticsMissionPanelCloseEvent.CloseTrigger.Inventory : context.OpenedView == BottomPanelViewType.Landmarks ? BKAnalyticsMissionPanelCloseEvent.CloseTrigger.Landmarks : BKAnalyticsMissionPanelCloseEvent.CloseTrigger.Exit);
        }

        private void NotifyPanelClosed ()
        {
            UIPanelClosedSignal.Dispatch(UIPanelType.MissionPanel);
        }

        /// <summary>
        /// Runs when the component is disabled and undoes the back registration, click listener and
        /// menu-open flag set in OnOpenRequested.
        /// </summary>
        private void OnDisable() {
            BackManager.UnregisterBack(MediatedView);
            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);
            QuestModel.QuestMenuOpen = false;
        }

        private void OnBackPanelClicked(Vector2 unused)
        {
            RequestClose();
        }

        private void RequestClose()
        {
            // Closing goes through the bottom panel signal, which leads back to OnCloseRequested
            // through the view.
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Missions, true);
        }

        private void OnDistrictSelected(DistrictType selectedDistrictType)
        {
            _selectedDistrictType = selectedDistrictType;
            // Empty means no district with open missions, so the board overview shows the
            // background area instead.
            DistrictType overviewParam = selectedDistrictType == DistrictType.Empty ? DistrictType.Background : selectedDistrictType;
            ShowDistrictAreaSignal.Dispatch(overviewParam);
        }

        #region IMissionPanelDelegate

        public void OnUpgradeBuyClick(BasicMissionData missionItem)
        {
            // Blocks re-entry while a purchase is pending or the engagement service is already
            // processing a quest; blocked clicks also skip the click sound.
            if (_currentMission != null || PlayerEngagementService.IsProcessingQuest)
                return;

            _currentMission = missionItem;
            MideRel.Extensions.ActionExtentions.SafeInvoke(missionItem.ActionAccepted);

            IPromise actionPromise = null;

            BuildingUpgradeData upgradeData = missionItem.UpgradeData;
            switch (upgradeData.QuestType)
            {
                case QuestType.Regular:
                case QuestType.Repair:
                case QuestType.CityUpgrade:
                case QuestType.Release:
                    actionPromise = OnStandardBuyClick(missionItem);
                    break;
                case QuestType.QuickRecovery:
                    // A recovery quest that has already been started is paid like a normal
                    // upgrade; one not yet started first asks the server to start the rebuild.
                    IPromise promise = upgradeData.QuickRecoveryStartedTimeStamp != null
                        ? OnStandardBuyClick(missionItem)
                        : OnStartRebuildClick(missionItem);
                    actionPromise = promise;
                    break;
                    case QuestType.QuickExpansion:
                    actionPromise = OnQuickExpandClick(missionItem);
                    break;
                case QuestType.NewLayout:
                    // Transitions when enough quest items are held, otherwise buys them; e.g. 10
                    // required with 7 held goes to OnBuyQuestItemsClick.
                    actionPromise = upgradeData.QuestItemsRequired <= upgradeData.QuestItemsBalance ? OnLayoutTransition() : OnBuyQuestItemsClick(missionItem);
                    break;
                default:
                    // Unhandled quest types resolve at once so the pending-purchase guard is
                    // cleared.
                    actionPromise = Promise.Resolved();
                    break;
            }

            // The guard is released whether the purchase succeeds or fails, only after the promise
            // settles.
            actionPromise.Finally(() =>
            {
                _currentMission = null;
            });

            SFXManager.Play("TapClick", false, null);
        }

        /// <summary>
        /// After a failed purchase, the missions are rebuilt from the model and the view redrawn so
        /// stale states disappear.
        /// </summary>
        private void HandleGenericQuestBuyException(Exception exception)
        {
            JalsaVio.Log(exception.Message, LogLevelType.Error);
            InitializeMissions();
            MediatedView.RefreshDistricts();
        }
        
        private IPromise OnQuickExpandClick(BasicMissionData missionItem)
        {
            Promise callbackPromise = new Promise();
            // The failure handler is attached before dispatch, so a rejection raised while the
            // request is handled is still caught.
            callbackPromise.Catch(HandleGenericQuestBuyException);
            
            var upgradeData = missionItem.UpgradeData;
            // Quick expansion shows the quest's own price, unlike the standard path, which uses
            // the mission's visual price.
            RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext()
            {
                QuestData = upgradeData,
                VisualPrice = upgradeData.Price,
                IsFromQuestMenu = true,
                CallbackPromise = callbackPromise
            });

            callbackPromise.Then(CountUpgradedBuilding);

            return callbackPromise;
        }

        private IPromise OnStandardBuyClick(BasicMissionData missionItem)
        {
            var upgradeData = missionItem.UpgradeData;
            bool canAffordMission = ResourcesModel.CanPlayerAffordResource(upgradeData.Price);

            // The && binds tighter than ||: the request proceeds if the price is affordable, or if
            // both gem checks pass.
            if (canAffordMission || QuestModel.GemQuestPreconditionMet() && QuestModel.CanPlayerAffordGemFillerQuest(upgradeData))
            {
                Promise callbackPromise = new Promise();
                callbackPromise.Catch(HandleGenericQuestBuyException);

                RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext()
                {
                    QuestData = upgradeData,
                    VisualPrice = missionItem.VisualPrice,
                    IsFromQuestMenu = true,
                    CallbackPromise = callbackPromise
                });
                
                callbackPromise.Then(CountUpgradedBuilding);

                return callbackPromise;
            }

            // When neither check passes, a gem-filler-eligible player sees the full-wallet popup
            // and others the out-of-coins popup, and the panel closes.
            PopupType popupType = QuestModel.IsEligibleForGemFiller(upgradeData, ResourcesModel.GetPlayerResourcesClone()) ? PopupType.FullWallet : PopupType.OutOfCoins;
            ShowPopupSignal.Dispatch(new ShowPopupData(popupType, PurchaseTriggerType.QuestMenu,
                PopupPriorityType.Critical));

            RequestClose();

            return Promise.Resolved();
        }

        private void CountUpgradedBuilding()
        {
            ++_totalMissionsCompleted;
        }

        private IPromise OnBuyQuestItemsClick(BasicMissionData missionItem)
        {
            var upgradeData = missionItem.UpgradeData;

            // The affordability check covers the full quest price; on success the analytics event
            // reports its premium currency part.
            if (ResourcesModel.CanPlayerAffordResource(upgradeData.Price))
            {
                return LayoutQuestService.RequestBuyQuestItems().Then((response =>
                {
                    AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestCompleted(true, upgradeData.Price.PremiumCurrency));
                    MediatedView.RefreshMayorQuest();

                    return Promise.Resolved();
                }));
            }

            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, PurchaseTriggerType.QuestMenu,
                PopupPriorityType.Critical));
            RequestClose();

            return Promise.Resolved();
        }

        private IPromise OnLayoutTransition()
        {
            // A successful transition counts as a completed quest in session statistics and in
            // this panel's counter, then closes the panel.
            return LayoutQuestService.RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType.Quest_Panel).Then((response =>
            {
                AnalyticsManager.SessionStatistics.IncrementNumberOfCompletedQuests();
                ++_totalMissionsCompleted;
                RequestClose();

                return Promise.Resolved();
            }));
        }
        
        private IPromise OnStartRebuildClick(BasicMissionData missionItem)
        {
            var upgradeData = missionItem.UpgradeData;
            return GameServerMediatorService.RequestStartQuickRecoveryQuest(upgradeData.BuildingIndexToUpgrade).Then((response =>
            {
                // Storing the server timestamp makes the next click on this quest take the
                // standard buy path and switches its picture to rebuild.
                upgradeData.QuickRecoveryStartedTimeStamp = response.QuickRecoveryStartedTimeStamp;
                QuickRecoveryActivatedSignal.Dispatch(upgradeData);
                MediatedView.RefreshDistricts();
                return Promise.Resolved();
            }));
        }
        #endregion

        /// <summary>
        /// Counts only Available, Locked and Done missions across all districts after trimming;
        /// e.g. missions in 2 Available, 1 Locked, 4 Done states report locked 2? no: locked 1,
        /// available 2, done 4.
        /// </summary>
        private void ReportPanelOpened()
        {
            int available = 0;
            int done = 0;
            int locked = 0;

            foreach(DistrictData districtData in _districtsToData.Values)
            {
                available += districtData.MissionsData.Count(mission => mission.UpgradeData.State == QuestState.Available);
                locked += districtData.MissionsData.Count(mission => mission.UpgradeData.State == QuestState.Locked);
                done += districtData.MissionsData.Count(mission => mission.UpgradeData.State == QuestState.Done);
            }

            var eventToSend = new BKAnalyticsMissionPanelOpenEvent(locked, available, done);
            AnalyticsManager.SendSessionEvent(eventToSend);
        }

        private void ReportPanelClosed(BKAnalyticsMissionPanelCloseEvent.CloseTrigger closeTrigger)
        {
            // The completed count includes quick expansions, standard purchases and layout
            // transitions, but not quest item purchases or rebuild starts.
            var eventToSend = new BKAnalyticsMissionPanelCloseEvent(_totalMissionsCompleted, closeTrigger);
            AnalyticsManager.SendSessionEvent(eventToSend);
        }
    }
}
