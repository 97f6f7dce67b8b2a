/*
 * Signal for a change of the active friends badge, carrying the previous location first and the
 * new location second.
 */
using strange.extensions.signal.impl;
using BK.FriendConnector;

namespace BoardKings.FriendConnector.Signals {
    public class CurrentFriendsBadgeChangedSignal : Signal<FriendBadgeLocationType, FriendBadgeLocationType> {
    }
}
