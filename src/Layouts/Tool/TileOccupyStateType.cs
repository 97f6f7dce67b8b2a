/*
 * None is 0 and the default; Occupied is 1.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileOccupyStateType
    {
        None,
        Occupied
    }
}
