/*
 * Takes the two values of the response signal as injected parameters and passes them unchanged to
 * the leaderboard model, which stores each board type's list.
 */
using System.Collections.Generic;
using BoardKings.Player;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Leaderboard.Communication.Commands
{
    /// <summary>
    /// Puts a received leaderboard into the leaderboard model.
    /// </summary>
    public class ResponseLeaderboardCommand : Command
    {
        [Inject]
        public ILeaderboardModel LeaderboardModel { get; private set; }

        /// <summary>
        /// Filled from the signal's list value. Injection matches by type, so the list and the
        /// board type each need a distinct type.
        /// </summary>
        [Inject]
        public List<BasePlayer> ParamLeaderboard { get; private set; }

        [Inject]
        public LeaderBoardType ParamLeaderboardType { get; private set; }

        public override void Execute()
        {
            LeaderboardModel.UpdateLeaderboardList(ParamLeaderboard, ParamLeaderboardType);
        }
    }
}
