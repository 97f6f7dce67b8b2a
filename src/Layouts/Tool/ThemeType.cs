/*
 * Fourteen themes numbered 0 to 13 by position, so inserting one shifts all later values.
 */
namespace BoardKings.Layouts.Tool
{
    public enum ThemeType
    {
        Basic,
        Pirates,
        CandyLand,
        Futuristic,
        Inferno,
        WildWest,
        Polar,
        Swaga, 
        MetalJacket,
        Medieval,
        SpaceTrip,
        Bunsylvania,
        Arabunnian,
        Moonbase

    }
}
