/*
 * Expands the board to new data, optionally moving the player to a new position.
 */
using RSG;
using BoardKings.Board.Data;

namespace BoardKings.Board
{
    public interface IBoardExpansionService
    {
        IPromise ExpandBoard(BoardData newBoardData, int? playerNewPosition);
    }
}
