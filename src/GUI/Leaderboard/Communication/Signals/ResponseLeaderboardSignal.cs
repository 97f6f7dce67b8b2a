using System.Collections.Generic;
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Leaderboard.Communication.Signals
{
    /// <summary>
    /// A leaderboard the server sent, with the board it belongs to (bound to ResponseLeaderboardCommand).
    /// </summary>
    public class ResponseLeaderboardSignal : Signal<List<BasePlayer>, LeaderBoardType> {}
}
