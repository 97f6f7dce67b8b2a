/*
 * None is 0 and the default; Broken is 1.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileBrokenStateType
    {
        None,
        Broken
    }
}
