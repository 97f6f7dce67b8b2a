/*
 * Tells whether a building is affordable outright, only with gems, or not at all.
 */
namespace BoardKings.Building
{
    public enum BuildingAffordableType
    {
        NotAffordable,
        AffordableWithGems,
        Affordable
    }
}
