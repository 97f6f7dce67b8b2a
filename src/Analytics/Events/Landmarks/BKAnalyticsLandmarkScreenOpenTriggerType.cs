/*
 * Lists the five places a landmark screen can be opened from.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public enum BKAnalyticsLandmarkScreenOpenTriggerType
    {
        MenuBar,

        BuildingPress,
        PromotionPopup,
        BottomPanel,
        Board
    }
}
