using BoardKings.Analytics.Events;
using strange.extensions.signal.impl;

namespace BoardKings.FriendConnector.Signals {
    /// <summary>
    /// Signal that informs that someone wants to see the friend management panel.
    /// </summary>
    public class ShowFriendsManagementSignal : Signal<ManageFriendsTriggeredBy> {
    }
}
