/*
 * Drives the side panel. Show signals for settings, invites, news, friend management and the
 * leaderboard either open the panel with that content or, if content is already showing, push it
 * and play a forward transition. _contentStack holds the contents opened since the panel appeared,
 * so Back can pop to the previous one and close the panel once only one remains. Hide clears that
 * stack, unregisters the back handlers and announces the exit. Leaving invite or friend management
 * content sends closing analytics events, and the mediator registers itself as the
 * ISidePanelDisplayer.
 */
using System.Linq;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.FriendConnector.Signals;
using BoardKings.Utils;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.MainMenu.Signals;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using BoardKings.GUI.Settings.Signals;
using BoardKings.Analytics;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.GUI.Signals; 
using BoardKings.Types;

namespace BoardKings.GUI.SidePanel
{
    public class SidePanelMediator : BaseMediator<SidePanelView>, ISidePanelDisplayer
    {
        /// <summary>
        /// Content history, oldest first, whose last entry is the content on screen. Opening the
        /// menu gives [MainMenu], and then settings gives [MainMenu, Settings]. Back pops to
        /// [MainMenu] and transitions back, and a further Back closes the panel.
        /// </summary>
        private List<SidePanelContentType> _contentStack = new List<SidePanelContentType>();

        [Inject]
        public Audio.SFX.ISFXManager SFXManager { get; set; }

        [Inject]
        public Game.DisplayManager.IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public ShowSettingsSignal ShowSettingsSignal { get; set; }

        [Inject]
        public ShowInvitePanelSignal ShowInvitePanelSignal { get; set; }

        [Inject]
        public ShowFriendsManagementSignal ShowManageFriendsSignal { get; set; }

        [Inject]
        public ShowNewsPanelSignal ShowNewsPanelSignal { get; set; }

        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }
        
        [Inject]
        public MainMenuIconClickedSignal MainMenuIconClickedSignal { get; set; }

        [Inject]
        public SidePanelWillAppearSignal SidePanelWillAppearSignal { get; set; }

        [Inject]
        public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; set; }

        [Inject]
        public CreditsClickedSignal CreditsClickedSignal { get; set; }

        [Inject]
        public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

        [Inject]
        public Avatars.IAvatarsResourceProvider AvatarsResourceProvider { get; set; }

        [Inject]
        public Player.IPlayerModel PlayerModel { get; set; }

        [Inject]
        public Back.IBackManager BackManager { get; private set; }

        [Inject]
        public Analytics.IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public BK.FriendConnector.IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public BK.FriendConnector.IFriendshipPrizeService FriendshipPrizeService { get; private set; }

        [Inject]
        public Services.IBKEventService BKEventService { get; private set; }

        [Inject]
        public global::Utils.GUI.ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public MainMenuButtonClickedSignal MainButtonClickedSignal { get; set; }

        [Inject]
        public ShowMainMenuSignal ShowMainMenuSignal { get; set; }

        [Inject]
        public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; set; }

        /// <summary>
        /// Runs after injection, so DisplayManager is set when the mediator registers itself as the
        /// side panel displayer.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<ISidePanelDisplayer>(this);
        }

        /// <summary>
        /// Subscribes to the global show and close signals and to the view's own back panel and
        /// content change signals; each listener added here has a matching removal in OnRemove.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            //Listening to show signal
            ShowSettingsSignal.AddListener(OnShowSettings);
            ShowInvitePanelSignal.AddListener(OnShowInvite);
            ShowNewsPanelSignal.AddListener(OnShowNews);
            MainButtonClickedSignal.AddListener(OnMainButtonClick);
            ShowMainMenuSignal.AddListener(ShowMainMenu);
            ShowLeaderboardPanelSignal.AddListener(OnShowLeaderboard);

            //listen to Revent to figure out if we need to close the side panel
            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);

            ShowManageFriendsSignal.AddListener(OnShowManageFriends);

            MainMenuIconClickedSignal.AddListener(OnMainMenuIconClicked);

            MediatedView.BackPanelClicked.AddListener(Hide);
            MediatedView.ContentWillChange.AddListener(OnContentWillChange);
            CreditsClickedSignal.AddListener(Hide);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        /// <summary>
        /// Removes every listener added in OnRegister before the base cleanup, so no signal reaches
        /// this mediator after its view is removed.
        /// </summary>
        public override void OnRemove()
        {
            ShowSettingsSignal.RemoveListener(OnShowSettings);
            ShowInvitePanelSignal.RemoveListener(OnShowInvite);
            ShowNewsPanelSignal.RemoveListener(OnShowNews);
            MainButtonClickedSignal.RemoveListener(OnMainButtonClick);
            ShowMainMenuSignal.RemoveListener(ShowMainMenu);
            ShowLeaderboardPanelSignal.RemoveListener(OnShowLeaderboard);

            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);

            ShowManageFriendsSignal.RemoveListener(OnShowManageFriends);

            MainMenuIconClickedSignal.RemoveListener(OnMainMenuIconClicked);

            MediatedView.BackPanelClicked.RemoveListener(Hide);
            MediatedView.ContentWillChange.RemoveListener(OnContentWillChange);
            CreditsClickedSignal.RemoveListener(Hide);
            base.OnRemove();
        }

        /// <summary>
        /// Each show handler changes the content first and then registers OnBackAction for this
        /// mediator, so a back action from the back manager follows the Back button rules.
        /// </summary>
        private void OnShowSettings()
        {
            OnShowOrTransition(SidePanelContentType.Settings);
            BackManager.RegisterBack(this, OnBackAction, true);
        }

        /// <summary>
        /// The enter event is sent after the content change and is tagged with the source of the
        /// request.
        /// </summary>
        private void OnShowInvite(InviteSourceType source)
        {
            OnShowOrTransition(SidePanelContentType.Invite);
            BackManager.RegisterBack(this, OnBackAction, true);
            SendOpenFriendPanelAnalyticEvent(source);
        }

        private void OnShowNews()
        {
            OnShowOrTransition(SidePanelContentType.News);
            BackManager.RegisterBack(this, OnBackAction, true);
        }

        private void OnShowManageFriends(ManageFriendsTriggeredBy triggeredBy)
        {
            OnShowOrTransition(SidePanelContentType.ManageFriends);
            BackManager.RegisterBack(this, OnBackAction, true);
            SendOpenFriendManagementAnalyticEvent(triggeredBy);
        }

        /// <summary>
        /// Reports the opening of the invite panel with the pending invite, claimable prize and
        /// friend counts; the next prize's type and amount are sent as null when there is no next
        /// prize.
        /// </summary>
        private void SendOpenFriendPanelAnalyticEvent(InviteSourceType source)
        {
            var nextPrize = FriendshipPrizeService.GetNextPrize();
            PurchaseItemType? nextPrizeItemType = null;
            if (nextPrize != null)
            {
                nextPrizeItemType = nextPrize.Prize.GetPurchaseItemType();
            }
            long? nextPrizeAmount = null;
            if (nextPrize != null)
            {
                nextPrizeAmount = nextPrize.Prize.GetPurchaseItemAmount();
            }

            var eventEnter = new BKAnalyticsEventInviteFriendsEnter(source,
                FriendsManagementService.Invites.Count,
                FriendshipPrizeService.GetClaimablePrizesCount(),
                FriendsManagementService.Friends.Count,
                nextPrizeItemType,
                nextPrizeAmount);
            BKAnalyticsManager.SendSessionEvent(eventEnter);
        }

        private void SendCloseFriendPanelAnalyticEvent()
        {
            var eventExit = new BKAnalyticsEventInviteFriendsExit(FriendsManagementService.Friends.Count);
            BKAnalyticsManager.SendSessionEvent(eventExit);
        }

        private void SendOpenFriendManagementAnalyticEvent(ManageFriendsTriggeredBy triggeredBy)
        {
            var eventEnter = new BKAnalyticsEventManageFriendsEnter(triggeredBy,
                FriendsManagementService.Invites.Count,
                FriendsManagementService.Friends.Count);
            BKAnalyticsManager.SendSessionEvent(eventEnter);
        }

        /// <summary>
        /// Sent when friend management content is left, with the friend, invite and claimable prize
        /// counts.
        /// </summary>
        private void SendCloseFriendManagementAnalyticEvent()
        {
            var eventExit = new BKAnalyticsEventManageFriendsExit(
                FriendsManagementService.Friends.Count,
                FriendsManagementService.Invites.Count,
                FriendshipPrizeService.GetClaimablePrizesCount());
            BKAnalyticsManager.SendSessionEvent(eventExit);
        }

        private void OnShowLeaderboard()
        {
            OnShowOrTransition(SidePanelContentType.Leaderboard);
            BackManager.RegisterBack(this, OnBackAction, true);
        }

        /// <summary>
        /// A back action from the back manager is handled exactly like the main button in its Back
        /// state.
        /// </summary>
        private void OnBackAction()
        {
            OnMainButtonClick(MainMenuButtonStateType.Back);
        }

        /// <summary>
        /// With no active content, the panel opens on this content, which Show makes the first
        /// stack entry. Otherwise the content is pushed and the view animates from the current
        /// content to it.
        /// </summary>
        private void OnShowOrTransition(SidePanelContentType sidePanelContentType)
        {
            if (MediatedView.ActiveContent == SidePanelContentType.None)
            {
                Show(sidePanelContentType);
            }
            else
            {
                _contentStack.Add(sidePanelContentType);
                MediatedView.PlayContentTransitionForward(MediatedView.ActiveContent, sidePanelContentType);
            }
        }
        
        private void OnBackPanelClicked(Vector2 clickPosition)
        {
            Hide();
        }

        /// <summary>
        /// Icons that open side panel content leave the panel in place; any other icon drops the
        /// modal state and closes the panel.
        /// </summary>
        private void OnMainMenuIconClicked(bool isSidePanelContent)
        {
            if (isSidePanelContent == false)
            {
                MediatedView.ModalActive = false;
                Hide();
            }
        }

        /// <summary>
        /// Called by the view before it switches content. Leaving the invite content closes its
        /// analytics session. Leaving friend management closes that one and, when the next content
        /// is the invite panel, opens an invite session with Menu as its source. In every case the
        /// change is then forwarded to other listeners.
        /// </summary>
        private void OnContentWillChange(SidePanelContentType from, SidePanelContentType to)
        {
            if (from == SidePanelContentType.Invite)
            {
                SendCloseFriendPanelAnalyticEvent();
            }
            else if (from == SidePanelContentType.ManageFriends)
            {
                SendCloseFriendManagementAnalyticEvent();
                if (to == SidePanelContentType.Invite)
                {
                    SendOpenFriendPanelAnalyticEvent(InviteSourceType.Menu);
                }
            }
            SidePanelContentWillChangeSignal.Dispatch(from, to);
        }

        /// <summary>
        /// Does nothing when no content is active. Otherwise it starts the hide animation,
        /// announces it, removes the back handlers registered for both the view and this mediator,
        /// empties the content history and publishes ExitSidePanel.
        /// </summary>
        private void Hide()
        {
            if (MediatedView.ActiveContent != SidePanelContentType.None)
            {
                MediatedView.PlayHideAnimation();

                SidePanelWillDisappearSignal.Dispatch();

                BackManager.UnregisterBack(MediatedView);
                BackManager.UnregisterBack(this);
                _contentStack.Clear();

                BKEventService.PublishEvent(BKEventType.ExitSidePanel);
            }
        }

        /// <summary>
        /// Adds the initial content as the stack's first entry, makes the panel modal, plays the
        /// show animation with the player's avatar and registers Hide as the back action for the
        /// view.
        /// </summary>
        private void Show(SidePanelContentType initialContentType = SidePanelContentType.MainMenu)
        {
            _contentStack.Add(initialContentType);
            SFXManager.Play("MenuOpen", false);
            MediatedView.ModalActive = true;
            Sprite avatarSprite = AvatarsResourceProvider.GetAvatarSprite(PlayerModel.AvatarId);
            MediatedView.PlayShowAnimation(avatarSprite, initialContentType);

            SidePanelWillAppearSignal.Dispatch();
            BackManager.RegisterBack(MediatedView, Hide, true);
        }

        private void OnMainButtonClick(MainMenuButtonStateType mainButtonState)
        {
            // the rules here are as follows: close button always closes the side menu, back button goes back
            // the main menu button opens the side menu.

            switch (mainButtonState)
            {
                case MainMenuButtonStateType.Back:
                    SFXManager.Play("GeneralClick", false, null);
                    // Pops the current content; with only one entry left the whole panel closes
                    // instead.
                    if (_contentStack.Count <= 1)
                    {
                        Hide();
                        break;
                    }
                    // Pops the current content and animates back to the new top. The registration
                    // for this mediator is dropped, while the view's Hide registration from Show
                    // is left.
                    _contentStack.RemoveAt(_contentStack.Count - 1);
                    MediatedView.PlayContentTransitionBackward(MediatedView.ActiveContent, _contentStack.Last());
                    BackManager.UnregisterBack(this);
                    break;

                case MainMenuButtonStateType.Close:
                    // Close discards the whole history before hiding, whatever depth the panel is
                    // at.
                    _contentStack.Clear();
                    SFXManager.Play("GeneralClick", false, null);
                    Hide();
                    break;

                case MainMenuButtonStateType.MainMenu:
                    Show(SidePanelContentType.MainMenu);
                    break;
                // Live news only closes an open panel; it never opens one.
                case MainMenuButtonStateType.LiveNews:
                    bool isOpen = MediatedView.ActiveContent != SidePanelContentType.None;
                    if (isOpen)
                    {
                        Hide();
                    }
                    break;
            }
        }

        private void ShowMainMenu()
        {
            Show(SidePanelContentType.MainMenu);
        }

        public void PlayInviteButtonPulse()
        {
            MediatedView.PlayInviteButtonPulseAnimation();
        }
    }
}
