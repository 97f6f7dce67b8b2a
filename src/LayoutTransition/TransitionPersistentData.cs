/*
 * A plain mutable data holder with public setters that groups player, board, resource and
 * dice-throw state under one object.
 */
using BoardKings.Board.Data;
using BoardKings.Economy;

namespace BoardKings.LayoutTransition
{
    public class TransitionPersistentData
    {
        public TransitionPersistentData() { }

        public string PlayerId { get; set; }
        public string LayoutToTransitionTo { get; set; }
        public int CurrentPlayerTile { get; set; }
        public byte NextThrowNumber { get; set; }
        /// <summary>
        /// Starting and current resources are kept as separate properties, so both values stay
        /// available side by side.
        /// </summary>
        public BKResource StartingPlayerResources { get; set; }
        public BKResource CurrentPlayerResources { get; set; }
        public BoardData OldBoardData { get; set; }
        public BKResource[] TileResources { get; set; }
        public byte[] DiceThrows { get; set; }
        public bool BoardSwitched { get; set; }
    }
}
