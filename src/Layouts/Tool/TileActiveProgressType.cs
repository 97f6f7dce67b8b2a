/*
 * None is 0 and the default; Left and Right are 1 and 2.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileActiveProgressType
    {
        None,
        Left,
        Right
    }
}
