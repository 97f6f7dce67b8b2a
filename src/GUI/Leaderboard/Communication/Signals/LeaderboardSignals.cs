using strange.extensions.signal.impl;

namespace BoardKings.GUI.Leaderboard.Communication.Signals
{
    /// <summary>
    /// Asks the server for fresh leaderboards (bound to RequestLeaderboardCommand).
    /// </summary>
    public class RequestLeaderboardSignal : Signal {}

    public class ShowLeaderboardPanelSignal : Signal {}
}
