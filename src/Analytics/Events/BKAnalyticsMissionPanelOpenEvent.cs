/*
 * Quest_Panel_Open session event carrying the counts of locked, active and done quests; each count
 * is left out of the serialized event when it is 0.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsMissionPanelOpenEvent : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public int LockedQuests { get; private set; }
        [DefaultValue(0)]
        public int ActiveQuests { get; private set; }
        [DefaultValue(0)]
        public int DoneQuests { get; private set; }

        public BKAnalyticsMissionPanelOpenEvent(int lockedQuests, int activeQuests, int doneQuests)
        : base("Quest_Panel_Open")
        {
            LockedQuests = lockedQuests;
            ActiveQuests = activeQuests;
            DoneQuests = doneQuests;
        }
    }
}
