/*
 * Two board kinds, Regular and Transition; Regular is zero and the default.
 */
namespace BoardKings.Board
{
    public enum BoardType
    {
        Regular,
        Transition
    }
}
