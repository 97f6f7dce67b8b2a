/*
 * Classifies how occupation differs between sides A and B, including an occupier id mismatch.
 */
namespace BoardKings.Board.DeltaUtils
{
    public enum OccupyDelta
    {
        None,
        AOccupiedBUnoccupied,
        BOccupiedAUnoccupied,
        OccupierIdMismatch
    }
}
