/*
 * TournamentPointsCollect session event recording what earned the points and how many were earned.
 * The trial type becomes an analytics string and defaults to Tournament.
 */
using BoardKings.Challenge.Data;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTournamentPointsCollect : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventTournamentPointsCollect(string trigger, int pointsEarned, TrialTypes trialType = TrialTypes.Tournament) : base("TournamentPointsCollect")
        {
            TriggeredBy = trigger;
            PointsEarned = pointsEarned;
            // AnalyticsUtils turns the trial enum into the string sent as TournamentType.
            TournamentType = AnalyticsUtils.TrialTypeAnalyticsString(trialType);
        }
        
        public string TriggeredBy { get; private set; }
        
        public int PointsEarned { get; private set; }
        
        public string TournamentType { get; private set; }
    }
}
