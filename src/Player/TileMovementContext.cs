/*
 * Plain holder grouping move data with path, steal and board models; QueueMoveRemotePlayer throws
 * on a null context.
 */
using BoardKings.Board;
using BoardKings.Path;
using BoardKings.Steal;

namespace BoardKings.Player
{
    public class TileMovementContext {

        public PlayerMoveData PlayerMoveData;
        public IPathTileStackManager PathTileStackManager;
        public IKingStealModel StealModel;
        public IBoardModel BoardModel;
    }
}
