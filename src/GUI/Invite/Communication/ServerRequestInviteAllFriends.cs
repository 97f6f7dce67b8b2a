namespace BoardKings.GUI.Invite.Communication
{
    using BoardKings.Game.Communication;

    /// <summary>
    /// Request type that adds no members to BaseServerRequest; only its type distinguishes it.
    /// </summary>
    public class ServerRequestInviteAllFriends : BaseServerRequest { }//class ServerRequestInviteAllFriends
}//namespace BoardKings.GUI.Invite.Communication
