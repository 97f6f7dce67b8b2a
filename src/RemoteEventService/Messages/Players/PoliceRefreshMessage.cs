/*
 * Carries a refreshed list of cop positions as a public field of bytes; the event service
 * dispatches it on RemotePlayerPoliceRefresh.
 */
using System.Collections.Generic;
using BoardKings.Mingleboard.Data;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    public class PoliceRefreshMessage : BaseRemotePlayerMessage
    {
        public List<byte> CopsPositions;

        public PoliceRefreshMessage() : base()
        {
        }
    }
}
