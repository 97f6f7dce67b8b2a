namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// The running tournament's leaderboard page inside the tournament UI.
    /// </summary>
    public class TournamentLeaderboardView : BaseTrialLeaderboardView
    {
    }
}
