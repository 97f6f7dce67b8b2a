/*
 * Twenty-one tile types numbered 0 to 20 by position, with Regular as the default. Inserting a
 * member shifts every later value; WildCard is 20 only while the twenty members before it stay.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileType
    {
        Regular,
        Townhall,
        Police,
        Train,
        Piggy,
        Card,
        Steal,
        Gatcha,
        LandmarkRegular,
        LandmarkCard,
        MingleOccupy,
        MingleDestroy,
        MingleDamage,
        MingleGem,
        MingleCoin,
        MinglePiggy,
        Empty,
        Transition,
        LandmarkSpecial,
        LayoutGame,
        WildCard
    }
}
