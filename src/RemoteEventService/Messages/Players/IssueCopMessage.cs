/*
 * Player message that carries the tile index and the kind of cop issued; the event service raises
 * BoardOwnerIssuedCop with it.
 */
using BoardKings.Police;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    public class IssueCopMessage : BaseRemotePlayerMessage
    {
        public IssueCopMessage() : base()
        {
        }

        public byte TileIndex { get; set; }
        public CopType CopType { get; set; }
    }
}
