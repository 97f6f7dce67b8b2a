/*
 * Enumerates how two boolean values differ, and which side holds true.
 */
namespace BoardKings.Board.DeltaUtils
{
    public enum BoolDeltaType
    {
        None,
        AFalseBTrue,
        BFalseATrue
    }
}
