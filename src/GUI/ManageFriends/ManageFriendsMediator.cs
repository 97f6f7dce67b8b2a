/*
 * Mediator that feeds the manage-friends view from the friends management service and acts as the
 * list's delegate. It re-initializes the view when the service's data finishes loading, when
 * friends or invites change, and when the side panel switches to manage-friends content after a
 * service update. The delegate members index straight into the service's Invites and Friends
 * lists, so list indexes must match those lists at call time. Row actions play a tap sound and
 * then run a service request behind a transparent overlay with an analytics event, show a popup,
 * or dispatch a Facebook connect signal.
 */
using BK.FriendConnector;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Player.Profile;
using BoardKings.Services;
using BoardKings.Utils.StrangeIOC;
using Utils.GUI;
using MideRel.Extensions;
using BoardKings.LoginSettings;
using RSG;
using UnityEngine;
using BoardKings.Audio.SFX;
using BoardKings.FriendConnector;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using DataObjects.Player;

namespace BoardKings.GUI.ManageFriends
{
    public class ManageFriendsMediator: BaseMediator<ManageFriendsView>, IManageFriendsListDelegate
    
    {
        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public IBKFacebookService BkFacebookService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager {get; private set;}

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal {get; private set;}

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IShareGameService ShareGameService {get; private set;}

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }
        
        [Inject]
        public ShowPopupSignal ShowPopupSignal {get; private set;}

        [Inject]
        public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal {get; private set;}

        [Inject]
        public IFriendshipPrizeService FriendshipPrizeService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            
            // An RSG promise that has already resolved runs its Then handler at once, so
            // registering after loading still refreshes the view.
            FriendsManagementService.DataInitialized.Then(service => RefreshData());

            AddListener(FriendsManagementService.FriendsChanged, RefreshData);
            AddListener(FriendsManagementService.InvitesChanged, RefreshData);

            // Only switches into ManageFriends trigger a data update; switching away is ignored.
            this.AddListener<SidePanelContentWillChangeSignal, SidePanelContentType, SidePanelContentType>((from, to) =>
            {
                if (to == SidePanelContentType.ManageFriends)
                {
                    // The view is rebuilt only after BeginDataUpdate resolves; if the update is
                    // rejected, the refresh is skipped.
                    FriendsManagementService.BeginDataUpdate().Then(RefreshData);
                }
            });

            AddListener(MediatedView.InviteClickedSignal, () =>
            {
                SFXManager.Play("TapClick");
                // Both the analytics URL and the shared invite data come from the last login
                // response.
                InviteMetaData metaData = SessionModel.LastLoginResponse.InviteMetaData;
                SendInviteClickedAnalyticEvent(metaData.ShareURL);

                ShareGameService.ShareGame(SessionModel.LastLoginResponse.InviteMetaData);
            });

            AddListener(MediatedView.SearchClickedSignal, () =>
            {
                SFXManager.Play("TapClick");
                this.GetSignal<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.SearchInGameFriends, null, PopupPriorityType.Regular));
            });
        }

        /// <summary>
        /// Re-initializing the view rebuilds the list from this delegate and resizes it for the
        /// screen. The incentive text shows only while the available friend-invite prize amount is
        /// above 0.
        /// </summary>
        private void RefreshData()
        {
            MediatedView.Initialize(this);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            bool shouldDisplayIncentivizeText = FriendshipPrizeService.GetPrizeTypeAmount(FriendInvitePrizeType.Available) > 0;
            MediatedView.ShowIncentivizeText = shouldDisplayIncentivizeText;
        }

        #region IManageFriendsListDelegate
        public bool ShouldDisplayFacebookItem
        {
            get 
            { 
                // The login row shows only while the player is not logged in to Facebook.
                return !BkFacebookService.IsLoggedIn;
            }
        }

        public int PendingInvitesCount
        {
            get 
            {
                return FriendsManagementService.Invites.Count;
            }
        }

        public int FriendsCount
        {
            get { return FriendsManagementService.Friends.Count; }
        }

        public void ProfilePictureForPendingInvite(int index, System.Action<Sprite> callback)
        {
            // Each call assigns UpdateSprite on the loader for that player. Null sprites are
            // dropped, so the row keeps its current image.
            ProfilePictureProvider.GetProfilePictureLoader(FriendsManagementService.Invites[index].Player).UpdateSprite = sprite =>
            {
                if (sprite == null)
                {
                    return;
                }

                callback.SafeInvoke<Sprite>(sprite);
            };
        }

        public void ProfilePictureForFriend(int index, System.Action<Sprite> callback)
        {
            ProfilePictureProvider.GetProfilePictureLoader(FriendsManagementService.Friends[index]).UpdateSprite = sprite =>
            {
                if (sprite == null)
                {
                    return;
                }

                callback.SafeInvoke<Sprite>(sprite);
            };
        }

        public string NameForPendingInvite(int index)
        {
            FriendRequestData data = FriendsManagementService.Invites[index];
            return data.Player.Name;
        }

        public string NameForFriend(int index)
        {
            return FriendsManagementService.Friends[index].Name;
        }

        public void IgnorePendingInviteClicked(int requestIndex)
        {
            SFXManager.Play("TapClick");
            // The id is read now rather than inside the callback, because the invite at this index
            // may differ once the request completes.
            string playerId = FriendsManagementService.Invites[requestIndex].Player.PublicPlayerId;

            // The event is logged in Finally, so it is sent whether the request succeeds or fails.
            ShowOverlayForPromise(FriendsManagementService.IgnoreRequest(playerId), ()=>
            {
                SendFriendIgnoredAnalyticEvent(playerId); 
            });
        }

        public void AcceptPendingInviteClicked(int requestIndex)
        {
            SFXManager.Play("TapClick");
            string playerId = FriendsManagementService.Invites[requestIndex].Player.PublicPlayerId;

            ShowOverlayForPromise(FriendsManagementService.ApproveRequest(playerId), ()=>
            {
                SendFriendApprovedAnalyticEvent(playerId);
            });
        }

        public void RemoveFriendClicked(int friendIndex)
        {
            SFXManager.Play("TapClick");
            // The popup receives the friend entry at this index as its data, not the index itself,
            // and uses Critical priority.
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.DeleteFriend, FriendsManagementService.Friends[friendIndex], PopupPriorityType.Critical));
        }


        /// <summary>
        /// Shows a transparent overlay until the promise settles. Finally then hides the overlay by
        /// its token and runs onDone, on success and on failure alike.
        /// </summary>
        public void ShowOverlayForPromise(IPromise promise, System.Action onDone)
        {
            string token;
            OverlayManager.Show(OverlayType.Transparent, out token, null, true);
            promise.Finally(() => 
            {
                OverlayManager.Hide(token);
                onDone.SafeInvoke();
            });
        }

        public void LoginToFacebookClicked()
        {
            SFXManager.Play("TapClick");
            ConnectToFacebookSignal.Dispatch();
        }

        public bool IsFriendFacebook(int friendIndex)
        {
            return BkFacebookService.IsFacebookFriend(FriendsManagementService.Friends[friendIndex]);
        }
        #endregion

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
            // The event is tagged as triggered from the manage-friends screen.
            BKAnalyticsEventInviteFriendClicked inviteClickBkAnalyticsEvent = new BKAnalyticsEventInviteFriendClicked(
                shareURL,
                BKAnalyticsEventInviteFriendClicked.TriggeredByType.ManageFriendsScreen
            );

            BKAnalyticsManager.SendSessionEvent(inviteClickBkAnalyticsEvent);
        }

        private void SendFriendApprovedAnalyticEvent(string playerId)
        {
            BKAnalyticsEventFriendApproved friendApprovedBkAnalyticsEvent = new BKAnalyticsEventFriendApproved(playerId);
            BKAnalyticsManager.SendSessionEvent(friendApprovedBkAnalyticsEvent);
        }

        private void SendFriendIgnoredAnalyticEvent(string playerId)
        {
            BKAnalyticsEventFriendDeclined friendDeclinedBkAnalyticsEvent = new BKAnalyticsEventFriendDeclined(playerId);
            BKAnalyticsManager.SendSessionEvent(friendDeclinedBkAnalyticsEvent);
        }
    }
}
