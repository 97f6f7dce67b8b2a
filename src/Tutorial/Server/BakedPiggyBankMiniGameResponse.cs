/*
 * Scripted reply to the piggy bank mini game, with optional fixed gained resources. Skipping the
 * step replays an empty mini-game request through the mock server.
 */
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;

namespace BoardKings.Tutorial.Server
{
    public class BakedPiggyBankMiniGameResponse : BaseBakedResponse<ServerResponsePiggyBankMiniGame>
    {
        public BKResource? GainedResources { get; set; }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            server.MockPiggyBankMiniGame(new ServerRequestPiggyBankMiniGame());
        }
    }
}
