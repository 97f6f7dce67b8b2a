/*
 * Records the player running out of rolls as Out_Of_Rolls, with no extra fields.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOutOfRolls : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventOutOfRolls() : base("Out_Of_Rolls")
        {
        }
    }
}
