namespace BoardKings.GUI.Invite.Communication
{
    using BoardKings.Game.Communication;

    /// <summary>
    /// Response type that adds nothing to its player-resource response base class.
    /// </summary>
    public class ServerResponseInviteAllFriends : BaseServerPlayerResourceResponse { }
}//namespace BoardKings.GUI.Invite.Communication
