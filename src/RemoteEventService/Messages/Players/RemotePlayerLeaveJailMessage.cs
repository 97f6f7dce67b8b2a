using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    /// <summary>
    /// A message broadcasted by the server when a player gets out of jail
    /// </summary>
    public sealed class RemotePlayerLeaveJailMessage : BaseRemotePlayerMessage
    {
        public RemotePlayerLeaveJailMessage()
        {
        }

        public override string ToString()
        {
            return string.Format("[RemotePlayerLeaveJailMessage:{0}]", SenderPublicPlayerId);
        }
    }
}
