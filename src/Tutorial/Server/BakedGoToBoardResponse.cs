/*
 * Scripted reply to visiting another player's board, carrying that board and its mingle tile
 * distribution. PreProcess looks up the target player by id in the tutorial model before the base
 * pre-action runs, so TargetPlayer is only set once the reply is prepared. Skipping replays a
 * go-to-board request for the same id.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;

namespace BoardKings.Tutorial.Server
{
    public class BakedGoToBoardResponse : BaseBakedResponse<ServerResponseGoToBoard>
    {
        public string TargetPlayerId { get; set; }
        public BoardData TargetBoard { get; set; }
        public List<RemotePathTileData> MingleTilesDistribution { get; set; }
        public MinglePlayer TargetPlayer { get; private set; }

        public override void PreProcess(MockServerPlayerData playerData, TutorialServerContext context)
        {
            TargetPlayer = context.TutorialModel.GetTutorialPlayer(TargetPlayerId);
            base.PreProcess(playerData, context);
        }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            server.MockGoToBoard(new ServerRequestGoToBoard { FriendPublicPlayerId = TargetPlayerId });
        }
    }
}
