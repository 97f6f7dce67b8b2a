/*
 * Contract exposing a single flag that reports whether a comparison found any difference.
 */
namespace BoardKings.Board.DeltaUtils
{
    public interface IDeltaComparer
    {
        bool HasDelta { get; }
    }
}
