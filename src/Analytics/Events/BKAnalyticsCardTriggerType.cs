/*
 * Separates two card triggers: landing on a card tile or on a landmark.
 */
namespace BoardKings.Analytics.Events
{
    public enum BKAnalyticsCardTriggerType
    {
        CardTileLand,
        LandmarkLand,
    }
}
