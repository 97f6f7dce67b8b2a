/*
 * Adds the target player's resource change for events that move resources between players.
 */
using BoardKings.Economy;

namespace BoardKings.RemoteEventService.Messages.Players.Common
{
    public abstract class BaseResourcesTransferMessage : BaseRemotePlayerMessage
    {
        protected BaseResourcesTransferMessage()
        {
        }

        public BKResource TargetPlayerResourcesDelta { get; set; }
    }
}
