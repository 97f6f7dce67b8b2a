namespace BoardKings.GUI.Invite.Communication
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// StrangeIoC signal that carries an invite-all server response as its single payload.
    /// </summary>
    public class ResponseInviteAllFriendsSuccessSignal : Signal<ServerResponseInviteAllFriends> { }
}//namespace BoardKings.GUI.Invite.Communication
