using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    /// <summary>
    /// A message broadcasted by the server when a player gets out of jail by paying a fine
    /// </summary>
    public class RemotePlayerPayJailFineMessage : BaseResourcesTransferMessage
    {
        public RemotePlayerPayJailFineMessage()
        {
        }
    }
}
