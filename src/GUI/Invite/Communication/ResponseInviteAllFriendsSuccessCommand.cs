/*
 * StrangeIoC command that runs with an invite-all server response. It overwrites the player's
 * resources with the response's current resources, then dispatches PlayerDataChangedSignal so
 * listeners read the updated values.
 */
namespace BoardKings.GUI.Invite.Communication
{
    using BoardKings.Economy;
    using BoardKings.Player.Signals;
    using strange.extensions.command.impl;

    public class ResponseInviteAllFriendsSuccessCommand : Command
    {
        [Inject]
        public ServerResponseInviteAllFriends ParamServerResponseInviteAllFriends { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        public override void Execute()
        {
            ResourcesModel.SetPlayerResources(ParamServerResponseInviteAllFriends.CurrentResources);
            // Dispatched after the resources are set, so listeners never read the old totals.
            PlayerDataChangedSignal.Dispatch();
        }
    }//class ResponseInviteAllFriendsSuccessCommand
}//namespace BoardKings.GUI.Invite.Communication
