/*
 * Sealed message adding no fields to BaseResourcesTransferMessage; it only overrides ToString to
 * show the sender's public player id.
 */
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    public sealed class RemotePlayerStealCarrotKingMessage : BaseResourcesTransferMessage
    {
        public override string ToString()
        {
            return string.Format("[RemotePlayerStealCarrotKingMessage:{0}]",SenderPublicPlayerId);
        }
    }
}
