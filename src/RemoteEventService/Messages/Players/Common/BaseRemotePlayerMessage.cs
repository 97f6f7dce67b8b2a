/*
 * Shared fields of every player event message: sender, target board, player, owner score change
 * and sender resource change. The event service drops messages whose TargetPublicBoardId does not
 * match the registered board.
 */
using BoardKings.Economy;
using BoardKings.Player;

namespace BoardKings.RemoteEventService.Messages.Players.Common
{
    public abstract class BaseRemotePlayerMessage
    {
        protected BaseRemotePlayerMessage()
        {
        }

        // The id of the player whose movement triggered the message
        public string SenderPublicPlayerId { get; set; }
        public string TargetPublicBoardId { get; set; }

        public BasePlayer Player { get; set; }
        public int BoardOwnerScoreDelta { get; set; }
        public BKResource SenderPlayerResourceDelta { get; set; }
    }
}
