/*
 * Supplies the manage-friends list with counts, names and pictures for pending invites and
 * friends, each addressed by an int index. It receives the list's accept, ignore, remove and login
 * actions. Pictures arrive through an Action<Sprite> callback, not a return value.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.ManageFriends {
  public interface IManageFriendsListDelegate {
    bool ShouldDisplayFacebookItem { get; }
    int PendingInvitesCount { get; }
    int FriendsCount { get; }

    void ProfilePictureForPendingInvite(int requestIndex, Action<Sprite> callback);
    void ProfilePictureForFriend(int friendIndex, Action<Sprite> callback);

    string NameForPendingInvite(int requestIndex);
    string NameForFriend(int friendIndex);

    bool IsFriendFacebook(int friendIndex);

    void IgnorePendingInviteClicked(int requestIndex);
    void AcceptPendingInviteClicked(int requestIndex);
    void RemoveFriendClicked(int friendIndex);
    void LoginToFacebookClicked();
  }
}
