/*
 * Says where a landmark removal came from: the landmark menu or a quest.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public enum BKAnalyticsLandmarkRemoveTriggerType
    {
        LandmarkMenu,
        LandmarkQuest,
    }
}
