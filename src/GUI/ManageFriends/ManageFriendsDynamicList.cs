/*
 * Dynamic scroll list for the manage-friends screen that also serves as its own item provider.
 * Count and CreateItem lay out, in order, an optional Facebook login row, a pending-invites header
 * with its invite rows, then a friends header with its friend rows, all from the Delegate's counts
 * and lookups. The login and header rows are fixed scene objects reused by activation. Invite and
 * friend rows are instantiated from prefabs, wired to Delegate callbacks, and unwired in
 * DisposeItem. CreateItem relies on the header flags that Count last set, so Count has to be read
 * before items are created.
 */
using System;
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.GUI.ManageFriends
{
    public class ManageFriendsDynamicList: BaseDynamicScrollList<BaseManageFriendsListItem>, IDynamicListProvider<BaseManageFriendsListItem>
    {
        public event Action<int> DisposeRequest;
        
        /// <summary>
        /// These are scene instances, not prefabs: they are reused for the login row and the two
        /// section headers, and hidden in Setup.
        /// </summary>
        [SerializeField] private BaseManageFriendsListItem _facebookLoginItem;
        [SerializeField] private BaseManageFriendsListItem _pendingInvitesHeader;
        [SerializeField] private BaseManageFriendsListItem _friendsHeader;
        [SerializeField] private GameObject _pendingInvitesItemPrefab;
        [SerializeField] private GameObject _friendItemPrefab;
        [Tooltip("The height / spacing between items (in a vertical list)")]
        [SerializeField] private float _itemHeight = 30f;
        
        /// <summary>
        /// Set as a side effect of Count and read by the index math in CreateItem.
        /// </summary>
        private bool _showFriendsHeader;
        private bool _showInvitesHeader;
        
        public IManageFriendsListDelegate Delegate { get; set; }
        
        public float ItemHeight { get { return _itemHeight; } }
        public float ItemWidth { get; private set; }
        
        public override void Setup(IDynamicListProvider<BaseManageFriendsListItem> provider)
        {
            // Hides the reusable login and header rows; CreateItem reactivates each one it
            // returns.
            _facebookLoginItem.gameObject.SetActive(false);
            _friendsHeader.gameObject.SetActive(false);
            _pendingInvitesHeader.gameObject.SetActive(false);
            base.Setup(provider);
        }

        public int Count
        {
            get
            {
                // With no Delegate the list is empty, and the header flags keep their previous
                // values.
                if (Delegate == null)
                {
                    return 0;
                }
                
                // Example: 3 friends, 2 invites and not logged in to Facebook gives 3 + 2 + 1
                // login row + 1 friends header + 1 invites header = 8 rows.
                int count = Delegate.FriendsCount + Delegate.PendingInvitesCount;
                if (Delegate.ShouldDisplayFacebookItem)
                {
                    count ++;
                }

                _showFriendsHeader = Delegate.FriendsCount > 0;
                if (_showFriendsHeader)
                {
                    count++;
                }
                
                _showInvitesHeader = Delegate.PendingInvitesCount > 0;
                if (_showInvitesHeader)
                {
                    count++;
                }

                return count;
            }
        }

        public BaseManageFriendsListItem CreateItem(int index)
        {
            int facebookItemCount = Delegate.ShouldDisplayFacebookItem ? 1 : 0;
            // pendingInviteStartIndex is the first index past the invite section, where the
            // friends header sits. In the 8-row example, facebookItemCount is 1 and
            // pendingInviteStartIndex is 1 + 2 + 1 = 4.
            int pendingInviteStartIndex = facebookItemCount + Delegate.PendingInvitesCount + (_showInvitesHeader ? 1 : 0);
            
            // This matches only index 0 when the login row is shown; with no login row,
            // facebookItemCount - 1 is -1 and no index matches.
            bool shouldDisplayFacebookItems = index == facebookItemCount - 1;
            if (shouldDisplayFacebookItems)
            {
                _facebookLoginItem.gameObject.SetActive(true);
                return _facebookLoginItem;
            }

            // Indexes below pendingInviteStartIndex belong to the invite section (header plus
            // rows); all others belong to the friends section. With no invites, the friends header
            // starts right after the login row.
            bool isInviteItem = index < pendingInviteStartIndex;
            // The row is instantiated before the header check, so at header positions it is
            // destroyed again and the scene header is returned instead.
            BaseManageFriendsListItem listItem = Instantiate(isInviteItem ? _pendingInvitesItemPrefab : _friendItemPrefab).GetComponent<BaseManageFriendsListItem>();

            if (isInviteItem)
            {
                PendingInviteListItem inviteItem = (PendingInviteListItem)listItem;
                // inviteIndex 0 is the invites header, so invite k sits at inviteIndex k+1.
                // Example: with the login row shown, index 2 gives inviteIndex 1 and invite data
                // index 0.
                int inviteIndex = index - facebookItemCount;
                if (inviteIndex == 0)
                {
                    Destroy(listItem.gameObject);
                    _pendingInvitesHeader.gameObject.SetActive(true);
                    return _pendingInvitesHeader;
                }

                InitializeInviteItem(inviteItem, inviteIndex - 1);
            } else
            {
                FriendListItem friendItem = (FriendListItem)listItem;
                // friendIndex 0 is the friends header. In the 8-row example, index 5 gives
                // friendIndex 1 and friend data index 0.
                int friendIndex = index - pendingInviteStartIndex;
                if (friendIndex == 0)
                {
                    Destroy(listItem.gameObject);
                    _friendsHeader.gameObject.SetActive(true);
                    return _friendsHeader;
                }
                InitializeFriendItem(friendItem, friendIndex - 1);
            }

            return listItem.GetComponent<BaseManageFriendsListItem>();
        }


        /// <summary>
        /// The click closures capture friendIndex, so they act on whichever friend is at that index
        /// in the Delegate when the click happens.
        /// </summary>
        private void InitializeFriendItem(FriendListItem friendItem, int friendIndex)
        {
            friendItem.XButtonVisible = false;
            friendItem.PlayerName = Delegate.NameForFriend(friendIndex);
            friendItem.FriendItemClickedSignal.AddListener(()=>
                {
                    // A click hides the X button on every other friend row under this list and
                    // toggles its own. Since new rows start with it hidden, at most one delete
                    // button is open at a time.
                    foreach (FriendListItem item in transform.GetComponentsInChildren<FriendListItem>())
                    {
                        if(item == friendItem)
                        {
                            continue;
                        }
                        item.XButtonVisible = false;
                    }

                    friendItem.XButtonVisible = !friendItem.XButtonVisible;
                });
            
            friendItem.DeleteClickedSignal.AddListener(
                () => {
                    Delegate.RemoveFriendClicked(friendIndex);
                }
            );
            
            // The picture arrives through a callback, so the row's sprite may be set after
            // CreateItem has returned.
            Delegate.ProfilePictureForFriend(friendIndex, (Sprite sprite) => {
                friendItem.Sprite = sprite;           
            });
            
            friendItem.FacebookIconVisible = Delegate.IsFriendFacebook(friendIndex);
        }

        /// <summary>
        /// Invite rows forward accept and ignore clicks to the Delegate using the captured invite
        /// index.
        /// </summary>
        private void InitializeInviteItem(PendingInviteListItem inviteItem, int inviteIndex)
        {
            inviteItem.PlayerName = Delegate.NameForPendingInvite(inviteIndex);
            inviteItem.AcceptClickedSignal.AddListener(
                () => {
                    Delegate.AcceptPendingInviteClicked(inviteIndex);
                }
            );

            inviteItem.IgnoreClickedSignal.AddListener(
                () => {
                    Delegate.IgnorePendingInviteClicked(inviteIndex);
                }
            );

            Delegate.ProfilePictureForPendingInvite(inviteIndex, (Sprite sprite) => {
                inviteItem.Sprite = sprite;
            });
        }


        /// <summary>
        /// Hides the row and removes the signal listeners added when it was built, so handlers tied
        /// to its old index no longer fire.
        /// </summary>
        public void DisposeItem(BaseManageFriendsListItem item)
        {
            item.gameObject.SetActive(false);

            // This matches exact runtime types, so the base-typed header and login rows are only
            // hidden.
            if (item.GetType() == typeof(PendingInviteListItem))
            {
                PendingInviteListItem castedItem = item as PendingInviteListItem;
                castedItem.AcceptClickedSignal.RemoveAllListeners();
                castedItem.IgnoreClickedSignal.RemoveAllListeners();
            } else if (item.GetType() == typeof(FriendListItem))
            {
                FriendListItem castedItem = item as FriendListItem;
                castedItem.DeleteClickedSignal.RemoveAllListeners();
                castedItem.FriendItemClickedSignal.RemoveAllListeners();
            }
        }

        public void DidClickLoginToFacebook()
        {
            Delegate.LoginToFacebookClicked();
        }
    }
}
