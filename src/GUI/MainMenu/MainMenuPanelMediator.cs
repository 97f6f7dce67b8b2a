/*
 * Connects the main menu side panel to the rest of the game. OnRegister subscribes to the view's
 * button signals and to game-wide signals and services, and OnRemove drops the same listeners.
 * Button handlers dispatch the signal that opens the matching panel, then
 * MainMenuIconClickedSignal with a fixed flag per button. Data-change signals refresh the income,
 * cop count, player name, profile picture and button interactivity on the view, and side panel
 * appear and disappear signals play its show and hide animations.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Gatcha;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Logs;
using BoardKings.MissionPanel.Signals;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Player.Signals;
using BoardKings.PopulationMoral;
using BoardKings.Police;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.TrainSystem;
using BoardKings.Utils.StrangeIOC;
using BoardKings.VideoReward;
using MideRel.Logs;
using System;
using UnityEngine;

namespace BoardKings.GUI.MainMenu
{
    public class MainMenuPanelMediator : BaseMediator<MainMenuPanelView>
    {
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject]
        public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

        [Inject]
        public ShowNewsPanelSignal ShowNewsPanelSignal { get; set; }

        [Inject]
        public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; set; }

        [Inject]
        public OpenShopSignal OpenShopSignal { get; set; }

        [Inject]
        public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }

        [Inject]
        public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }

        [Inject]
        public IPlayerModel Player { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; set; }

        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; set; }

        [Inject]
        public SidePanelWillAppearSignal SidePanelWillAppearSignal { get; set; }

        [Inject]
        public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; set; }

        [Inject]
        public ShowSettingsSignal ShowSettingsSignal { get; set; }

        [Inject]
        public ShowInvitePanelSignal ShowInvitePanelSignal { get; set; }

        [Inject]
        public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; set; }

        [Inject]
        public MainMenuIconClickedSignal MainMenuIconClickedSignal { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IPopulationMoralService PopulationMoralService { get; private set; }

        [Inject]
        public InstantLoginCompletedSignal InstantLoginCompletedSignal { get; private set; }

        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        public MainMenuPanelMediator() : base()
        {
        }

        public override void OnRegister()
        {
            // View button signals go to handlers that each open one panel.
            MediatedView.LeaderboardClicked.AddListener(ShowLeaderboard);
            MediatedView.NewsClicked.AddListener(ShowNews);
            MediatedView.StoreClicked.AddListener(ShowStore);
            MediatedView.QuestsClicked.AddListener(ShowQuests);
            MediatedView.CollectionClicked.AddListener(ShowCollection);
            MediatedView.SettingsClicked.AddListener(ShowSettings);
            MediatedView.InviteClicked.AddListener(ShowInvite);
            MediatedView.ExtraCardClicked.AddListener(GetExtraCard);
            MediatedView.LandmarksClicked.AddListener(OnLandmarksClicked);

            // Both board updates and quest or morale changes below redraw the income and cops
            // section.
            PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
            BoardDataUpdatedSignal.AddListener(RefreshTileAndCopsCounts);

            SidePanelWillAppearSignal.AddListener(OnSidePanelWillAppear);
            SidePanelWillDisappearSignal.AddListener(OnSidePanelWillDisappear);

            // Startup completion, instant login and inventory changes each request the profile
            // picture again.
            StartupSequenceCompleteSignal.AddListener(GetProfilePicture);
            InstantLoginCompletedSignal.AddListener(GetProfilePicture);
            InventoryDataChangedSignal.AddListener(GetProfilePicture);

            QuestDataChangedSignal.AddListener(RefreshTileAndCopsCounts);
            PopulationMoralService.OnMoralChangedSignal.AddListener(RefreshTileAndCopsCounts);

            // Train departures can change whether quests and inventory may be used, so the buttons
            // are re-evaluated.
            TrainSystemService.StartSequenceDepartToRemoteBoard.AddListener(CheckMenuButtonsInteractivity);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.AddListener(CheckMenuButtonsInteractivity);
        }

        public override void OnRemove()
        {
            // Removes exactly the listeners added in OnRegister, so that signals do not keep
            // calling into this mediator after the view is gone.
            MediatedView.LeaderboardClicked.RemoveListener(ShowLeaderboard);
            MediatedView.NewsClicked.RemoveListener(ShowNews);
            MediatedView.StoreClicked.RemoveListener(ShowStore);
            MediatedView.QuestsClicked.RemoveListener(ShowQuests);
            MediatedView.CollectionClicked.RemoveListener(ShowCollection);
            MediatedView.SettingsClicked.RemoveListener(ShowSettings);
            MediatedView.InviteClicked.RemoveListener(ShowInvite);
            MediatedView.ExtraCardClicked.RemoveListener(GetExtraCard);
            MediatedView.LandmarksClicked.RemoveListener(OnLandmarksClicked);


            PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
            BoardDataUpdatedSignal.RemoveListener(RefreshTileAndCopsCounts);

            SidePanelWillAppearSignal.RemoveListener(OnSidePanelWillAppear);
            SidePanelWillDisappearSignal.RemoveListener(OnSidePanelWillDisappear);

            StartupSequenceCompleteSignal.RemoveListener(GetProfilePicture);
            InstantLoginCompletedSignal.RemoveListener(GetProfilePicture);
            InventoryDataChangedSignal.RemoveListener(GetProfilePicture);

            QuestDataChangedSignal.RemoveListener(RefreshTileAndCopsCounts);
            PopulationMoralService.OnMoralChangedSignal.RemoveListener(RefreshTileAndCopsCounts);

            TrainSystemService.StartSequenceDepartToRemoteBoard.RemoveListener(CheckMenuButtonsInteractivity);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.RemoveListener(CheckMenuButtonsInteractivity);
        }

        /// <summary>
        /// Only hides the video button; nothing here shows it again once hidden.
        /// </summary>
        private void CheckVideosAvailability()
        {
            if (!BKVideoRewardAdapter.IsEnabled)
            {
                MediatedView.HideVideoButton();
            }
        }

        /// <summary>
        /// Brings the video button, income, cops and button states up to date before the show
        /// animation starts, then sets the inventory label from whether the gatcha is unlocked.
        /// </summary>
        private void OnSidePanelWillAppear()
        {
            CheckVideosAvailability();

            RefreshTileAndCopsCounts();

            CheckMenuButtonsInteractivity();

            MediatedView.AnimateVisibility(true);
            MediatedView.DisplayInventoryText(VendingMachineModel.IsGatchaUnlocked);
        }

        /// <summary>
        /// Landmarks follow only the feature lock; quests and inventory need the player on their
        /// own board and not on the train.
        /// </summary>
        private void CheckMenuButtonsInteractivity()
        {
            MediatedView.ApplyLandmarksInteractivity(!LandmarkService.IsLandmarksFeatureLock);
            MediatedView.ApplyQuestsInteractivity(BoardModel.IsOwnBoard && !TrainSystemService.IsOnTrain);
            MediatedView.ApplyInventoryInteractivity(BoardModel.IsOwnBoard && !TrainSystemService.IsOnTrain);
        }

        private void OnSidePanelWillDisappear()
        {
            MediatedView.AnimateVisibility(false);
        }

        /// <summary>
        /// Gets a loader for a copy of the player's base data and assigns a callback; the sprite
        /// reaches the view only through that callback.
        /// </summary>
        private void GetProfilePicture()
        {
            Action<UnityEngine.Sprite> onSpriteLoaded = (sprite) =>
            {
                MediatedView.ProfileImage = sprite;
            };


            var profilePictureLoader = ProfilePictureProvider.GetProfilePictureLoader(Player.GetBasePlayerClone());
            profilePictureLoader.UpdateSprite = onSpriteLoaded;
        }

        /// <summary>
        /// Leaderboard, news, settings and invite dispatch the icon signal with true; the store,
        /// quests, collection, extra card and landmarks handlers dispatch false.
        /// </summary>
        private void ShowLeaderboard()
        {
            ShowLeaderboardPanelSignal.Dispatch();
            MainMenuIconClickedSignal.Dispatch(true);
        }
        private void ShowNews()
        {
            ShowNewsPanelSignal.Dispatch();
            MainMenuIconClickedSignal.Dispatch(true);
        }

        /// <summary>
        /// Starts the reward video card sequence, marked as triggered from the menu bar.
        /// </summary>
        private void GetExtraCard()
        {
            StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.MenuBar);
            MainMenuIconClickedSignal.Dispatch(false);
        }
        /// <summary>
        /// Marks the landmark bar as opened from the menu bar.
        /// </summary>
        private void OnLandmarksClicked()
        {
            LandmarkBarTriggerData triggerData = new LandmarkBarTriggerData()
            {
                TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.MenuBar
            };

            OpenLandmarkBarSignal.Dispatch(triggerData);
            MainMenuIconClickedSignal.Dispatch(false);
        }
        /// <summary>
        /// Opens the inventory with its animation played immediately, marked as opened from the
        /// menu.
        /// </summary>
        private void ShowCollection()
        {
            InventoryPanelTriggerData triggerData = new InventoryPanelTriggerData()
            {
                Trigger = OpenInventorySourceType.Menu,
                ImmediateAnimation = true
            };
            OpenInventoryPanelSignal.Dispatch(triggerData);
            MainMenuIconClickedSignal.Dispatch(false);
        }

        /// <summary>
        /// Called by several signals; any exception is logged here instead of being thrown back to
        /// the dispatching signal.
        /// </summary>
        private void RefreshTileAndCopsCounts()
        {
            try
            {
                // Passes the income percentage, the current income keys and the population morale
                // to the income section.
                MediatedView.DisplayTileIncome(PopulationMoralService.CurrentIncomePercentage, ResourcesModel.CurrentIncome.Keys, PopulationMoralService.PopulationMoral);

                int boardCarpacity = BoardModel.CopCapacity;
                // With a cop capacity of 0 the cops label is not updated and keeps its previous
                // text.
                if (boardCarpacity != 0)
                {
                    MediatedView.DisplayCopsCount(LocalPlayerPoliceModel.PoliceCount, BoardModel.CopCapacity);
                }
            }
            catch (Exception e)
            {
                BKLoggingService.Log(e.ToString(), LogLevelType.Exception);
            }

        }

        /// <summary>
        /// Opens the shop at its beginning section, with the menu as purchase trigger.
        /// </summary>
        private void ShowStore()
        {
            OpenShopSignal.Dispatch(
                new ShopOpenParameters(
                    PurchaseTriggerType.Menu,
                    ShopSectionType.Beggining
                )
            );
            MainMenuIconClickedSignal.Dispatch(false);
        }

        private void ShowQuests()
        {
            OpenMissionPanelSignal.Dispatch();
            MainMenuIconClickedSignal.Dispatch(false);
        }

        private void ShowSettings()
        {
            ShowSettingsSignal.Dispatch();
            MainMenuIconClickedSignal.Dispatch(true);
        }

        private void ShowInvite()
        {
            // The invite button alone plays a tap sound here before opening its panel.
            SFXManager.Play("TapClick");
            ShowInvitePanelSignal.Dispatch(InviteSourceType.Menu);
            MainMenuIconClickedSignal.Dispatch(true);
        }

        /// <summary>
        /// Each assignment makes the view rebuild its greeting text.
        /// </summary>
        private void OnPlayerDataChanged()
        {
            MediatedView.PlayerName = Player.Name;
            MediatedView.IsFacebookUser = BKFacebookService.IsLoggedIn;
        }
    }
}
