/*
 * Connects LeaderboardUIView to the leaderboard model, the panel signals and the analytics, share
 * and Facebook services. On construction and each time the show signal fires, it empties the model
 * and view lists, puts all three boards into their loading state and dispatches
 * RequestLeaderboardSignal. Every LeaderboardModelUpdated then pushes up to 100 wrapped rows of
 * that board into the view and turns its loading indicator off. When the side panel moves away
 * from the leaderboard, the player's three ranks are sent as an analytics event. Invite rows start
 * a game share, and the view's Facebook connect event is forwarded as ConnectToFacebookSignal.
 */
namespace BoardKings.GUI.Leaderboard
{
    using External.Facebook;
    using External.Facebook.Signals;
    using BoardKings.Analytics;
    using BoardKings.Analytics.Events;
    using BoardKings.Audio.SFX;
    using BoardKings.GUI.Leaderboard.Communication.Signals;
    using BoardKings.GUI.Leaderboard.PlayerList;
    using BoardKings.GUI.SidePanel;
    using BoardKings.GUI.SidePanel.Signals;
    using global::Utils.GUI;
    using Game.Session;
    using MideRel.Extensions;
    using Player;
    using Player.Profile;
    using Player.Signals;
    using BoardKings.Utils.StrangeIOC;
    using Services;
    using System.Collections.Generic;
    using System.Linq;
    using BoardKings.Utils.GUI;

    public class LeaderboardUIMediator : BaseMediator<LeaderboardUIView>
    {
        /// <summary>
        /// Per-board caps on how many players are handed to the view; a friends board can show one
        /// extra invite row beyond its cap.
        /// </summary>
        const int MAX_FRIEND_LEADERBOARD_DISPLAY_AMOUNT = 100;
        const int MAX_REGIONAL_LEADERBOARD_DISPLAY_AMOUNT = 100;
        const int MAX_GLOBAL_LEADERBOARD_DISPLAY_AMOUNT = 100;

        #region Dependencies

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public ILeaderboardModel LeaderboardModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; set; }

        [Inject]
        public IShareGameService ShareGameService { get; set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public RequestLeaderboardSignal RequestLeaderboardSignal { get; set; }

        [Inject]
        public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; private set; }

        [Inject]
        public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// The view gets the picture provider before the first load, so rows created from later
        /// updates can fetch profile pictures.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedView.Initialize(ProfilePictureProvider);
            LoadLeaderboardItems();
        }

        /// <summary>
        /// The listeners added here are removed again in OnRemove. The screen-size adjustment runs
        /// only once, at registration.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            LeaderboardModel.LeaderboardModelUpdated.AddListener(OnLeaderboardUpdated);
            ShowLeaderboardPanelSignal.AddListener(ShowPanel);
            SidePanelContentWillChangeSignal.AddListener(OnSidePanelContentChange);
            MediatedView.FacebookConnectClicked += OnFacebookConnectClicked;

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            MediatedView.FacebookConnectClicked -= OnFacebookConnectClicked;
            SidePanelContentWillChangeSignal.RemoveListener(OnSidePanelContentChange);
            LeaderboardModel.LeaderboardModelUpdated.RemoveListener(OnLeaderboardUpdated);
            ShowLeaderboardPanelSignal.RemoveListener(ShowPanel);
            base.OnRemove();
        }
        #endregion

        #region UI state

        /// <summary>
        /// Each opening throws away the previous data and requests all boards again, instead of
        /// reusing what is loaded.
        /// </summary>
        private void ShowPanel()
        {
            SFXManager.Play("OpenPopup");
            LoadLeaderboardItems();
        }

        private void OnHidePanel()
        {
            ReportToAnalytics();
        }

        /// <summary>
        /// Reads the ranks at hide time from whatever the model currently holds. A board still
        /// loading reports 0, because LoadLeaderboardItems emptied the model.
        /// </summary>
        private void ReportToAnalytics()
        {
            int friendRank = LeaderboardModel.GetFriendLeaderboardPlayerPlace();
            int globalRank = LeaderboardModel.GetGlobalLeaderboardPlayerPlace();
            int regionalRank = LeaderboardModel.GetRegionalLeaderboardPlayerPlace();

            BKAnalyticsEventLeaderboard leaderboardEvent = new BKAnalyticsEventLeaderboard(friendRank, globalRank, regionalRank);

            BKAnalyticsManager.SendSessionEvent(leaderboardEvent);
        }

        /// <summary>
        /// Only a change away from the leaderboard sends analytics, whatever the new content is;
        /// changes toward the leaderboard are ignored here.
        /// </summary>
        private void OnSidePanelContentChange(SidePanelContentType from, SidePanelContentType to)
        {
            if (from != SidePanelContentType.Leaderboard)
            {
                return;
            }

            OnHidePanel();
        }
        #endregion

        #region View callbacks

        /// <summary>
        /// The order matters: the model is cleared first so stale ranks are not reported, and the
        /// view is emptied and set to loading before the request is dispatched, so each response
        /// turns off its own loading indicator. The Facebook rewards panel is shown only when the
        /// user is not logged in.
        /// </summary>
        private void LoadLeaderboardItems()
        {
            LeaderboardModel.ClearLists();
            MediatedView.ClearLists();
            MediatedView.ApplyLoadingStateToAll();
            MediatedView.SetFacebookRewardsComponentVisibility(!BKFacebookService.IsLoggedIn);
            RequestLeaderboardSignal.Dispatch();
        }

        /// <summary>
        /// An unknown type is logged and the view is left untouched, so that board keeps showing
        /// its loading indicator.
        /// </summary>
        private void OnLeaderboardUpdated(Communication.LeaderBoardType leaderboardType)
        {
            List<BasePlayer> targetList;
            int displayAmount;

            switch (leaderboardType)
            {
                case Communication.LeaderBoardType.Global:
                    targetList = LeaderboardModel.GlobalLeaderboardList;
                    displayAmount = MAX_GLOBAL_LEADERBOARD_DISPLAY_AMOUNT;
                    break;
                case Communication.LeaderBoardType.Regional:
                    targetList = LeaderboardModel.RegionalLeaderboardList;
                    displayAmount = MAX_REGIONAL_LEADERBOARD_DISPLAY_AMOUNT;
                    break;
                case Communication.LeaderBoardType.Friends:
                    targetList = LeaderboardModel.FriendsLeaderboardList;
                    displayAmount = MAX_FRIEND_LEADERBOARD_DISPLAY_AMOUNT;
                    break;
                default:
                    MideRel.Logs.JalsaVio.Log("Unrecognized leaderboard type !", MideRel.Logs.LogLevelType.Error);
                    return;
            }

            // Take limits the rows, so a 130-entry board shows 100 player rows. A non-empty
            // friends board also gets a trailing Invite row (up to 101 rows) and hides the rewards
            // panel; an empty friends board gets no invite row and leaves the panel as
            // LoadLeaderboardItems set it.
            List<LeaderboardListItemWrapper> wrappedPlayerList = GetWrappedPlayerList(targetList.Take(displayAmount).ToList());
			if(leaderboardType == Communication.LeaderBoardType.Friends && wrappedPlayerList.Count > 0)
            {
                wrappedPlayerList.Add(new LeaderboardListItemWrapper() { ItemType = LeaderboardListItemType.Invite });
                MediatedView.SetFacebookRewardsComponentVisibility(false);
            }

            // ShareGame is passed for every board, but only invite rows call it.
            MediatedView.LoadLeaderboardItems(wrappedPlayerList, leaderboardType, ShareGame);
            MediatedView.ApplyLoadingState(leaderboardType, false);
        }

        /// <summary>
        /// A null or empty list gives an empty result; otherwise each player becomes a Player-type
        /// wrapper, in the same order, so the list index stays the rank index.
        /// </summary>
        private List<LeaderboardListItemWrapper> GetWrappedPlayerList(List<BasePlayer> playerList)
        {
            List<LeaderboardListItemWrapper> wrapeedPlayerList = new List<LeaderboardListItemWrapper>();

            if (!playerList.IsNullOrEmpty())
            {
                for (int i = 0; i < playerList.Count; i++)
                {
                    wrapeedPlayerList.Add(new LeaderboardListItemWrapper() { PlayerData = playerList[i], ItemType = LeaderboardListItemType.Player });
                }
            }

            return wrapeedPlayerList;
        }
        #endregion

        #region Share functionality

        /// <summary>
        /// The analytics event carrying the share URL is sent before the share itself starts.
        /// </summary>
        private void ShareGame()
        {
            LoginSettings.InviteMetaData inviteMetaData = SessionModel.LastLoginResponse.InviteMetaData;

            SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);
            ShareGameService.ShareGame(SessionModel.LastLoginResponse.InviteMetaData);
        }

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
           BKAnalyticsEventInviteFriendClicked inviteEvent = new BKAnalyticsEventInviteFriendClicked(shareURL, BKAnalyticsEventInviteFriendClicked.TriggeredByType.Leaderboard);
            BKAnalyticsManager.SendSessionEvent(inviteEvent);
        }
        #endregion

        #region Facebook Rewards

        /// <summary>
        /// The view only raises the event; the Facebook connection is handled by whoever listens to
        /// the signal.
        /// </summary>
        private void OnFacebookConnectClicked()
        {
            ConnectToFacebookSignal.Dispatch();
        }
        #endregion
    }
}
