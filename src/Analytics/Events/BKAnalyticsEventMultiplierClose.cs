/*
 * Records the multipliers menu closing with the path tile ID and the chosen multiplier, which
 * stays null when the caller passes none.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventMultiplierClose : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventMultiplierClose(int tileId, int? multiplierChosen) : base("Multipliers_Menu_Close")
        {
            Multiplier_Chosen = multiplierChosen;
            PathTileId = tileId;
        }

        public int? Multiplier_Chosen { get; private set; }
        public int PathTileId { get; private set; }
    }
}
