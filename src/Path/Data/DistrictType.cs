/*
 * District kinds with explicit values; Background is one though listed last.
 */
namespace BoardKings.Path.Data 
{
    public enum DistrictType 
    {
        Empty = 0,
        Train = 2,
        Piggy = 3,
        Police = 4,
        TownHall = 6,
        Background = 1
    }
}
