/*
 * Sent when the board owner builds: it carries the new building and its index, the resulting board
 * state, the remote path tile data and the cop positions. The event service raises
 * BoardOwnerBuiltBuilding with it.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Mingleboard.Data;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    public class OwnerBuiltBuildingMessage : BaseRemotePlayerMessage
    {
        public OwnerBuiltBuildingMessage() : base()
        {
        }

        public BuildingData NewBuildingData { get; set; }
        public short BuildingIndex { get; set; }
        public BoardKings.Board.Data.BoardData NewBoardState { get; set; }
        public List<RemotePathTileData> RemoteBoardTileData { get; set; }
        public List<byte> NewCopPositions { get; set; }
    }
}
