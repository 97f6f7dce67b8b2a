/*
 * Invite row for the manage-friends list that turns accept and ignore button clicks into signals.
 * The list subscribes to these signals when it builds the row and clears them when it disposes of
 * the row.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.ManageFriends
{
    public class PendingInviteListItem: BaseManageFriendsListItem
    {
        
        public readonly Signal AcceptClickedSignal = new Signal();
        public readonly Signal IgnoreClickedSignal = new Signal();

        public void OnAcceptClicked()
        {
            AcceptClickedSignal.Dispatch();
        }

        public void OnIgnoreClicked()
        {
            IgnoreClickedSignal.Dispatch();
        }
    }
}
