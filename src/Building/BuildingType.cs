/*
 * Byte-backed kinds of board building; values follow declaration order from Regular at 0, so
 * inserting a member shifts the numeric value of every later one.
 */
namespace BoardKings.Building
{
    public enum BuildingType : byte
    {
        Regular,
        Card,
        Airport,
        PiggyBank,
        Police,
        Gatcha,
        TownHall,
        CarrotKing,
        Empty,
        Babel,
        Condo1,
        Condo3,
        Condo4,
        Condo5_BayView,
        Condo9,
        GasStation2x2_V2,
        Heli2x2_V4,
        Hospital,
        LandingTile,
        None,
        Park,
        Park2x2_V2,
        PermanentTownhall,
        SkatePark,
        Tile,
        TrainStation,
        Work1,
        Work13,
        Work5
    }
}
