using BoardKings.Game.Communication;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Leaderboard.Communication.Commands
{
    /// <summary>
    /// Asks the server for the global, regional and friends leaderboards; each answer arrives on ResponseLeaderboardSignal.
    /// </summary>
    public class RequestLeaderboardCommand : Command
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        public override void Execute()
        {
            GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Global);
            GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Regional);
            GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Friends);
        }
    }
}
