/*
 * Prepares and plays a board layout transition. PrepareTransition takes the next board with tile
 * resources and dice throws, while PrepareOngoingTransition takes only the board. Both take an
 * optional player position that defaults to null, and PlaySequence returns a promise.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Economy;
using RSG;

namespace BoardKings.LayoutTransition
{
    public interface ITransitionManager
    {
        bool DoesPlayerHaveOngoingTransition(string playerId);
        TransitionPersistentData GetTransitionData();
        IPromise PrepareTransition(BoardData nextBoardData, List<BKResource> tileResources, List<byte> diceThrows, int? newPlayerTilePosition = null);
        IPromise PrepareOngoingTransition(BoardData nextBoardData, int? playerPosition = null);
        IPromise PlaySequence();
        bool RequestDiceThrow();
    }
}
