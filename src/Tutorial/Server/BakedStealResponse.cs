/*
 * Scripted reply to a steal that fixes whether it wins, the optional stolen resources and which
 * tutorial players appear. PreProcess turns the configured ids into players from the tutorial
 * model before the base pre-action runs, so that action can see them. A null id list or a null
 * king id leaves the matching player null.
 */
using System.Linq;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Steal.Communication;

namespace BoardKings.Tutorial.Server
{
    public class BakedStealResponse : BaseBakedResponse<ServerResponseSteal>
    {
        public string[] PreGeneratedOtherVictimIds { get; set; }
        public string NextCarrotKingId { get; set; }
        public bool ShouldWin { get; set; }
        public BKResource? StolenResources { get; set; }

        public MinglePlayer[] PreGeneragedOtherVictims { get; private set; }
        public MinglePlayer NextCarrotKing { get; private set; }

        public override void PreProcess(MockServerPlayerData playerData, TutorialServerContext context)
        {
            PreGeneragedOtherVictims = PreGeneratedOtherVictimIds == null
                ? null
                : PreGeneratedOtherVictimIds.Select(id => context.TutorialModel.GetTutorialPlayer(id)).ToArray();
            NextCarrotKing = NextCarrotKingId == null ? null : context.TutorialModel.GetTutorialPlayer(NextCarrotKingId);
            base.PreProcess(playerData, context);
        }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            // Skipping replays a steal request that uses slot 0.
            server.MockStealFromKing(new ServerRequestSteal { StealIndex = 0 });
        }
    }
}
