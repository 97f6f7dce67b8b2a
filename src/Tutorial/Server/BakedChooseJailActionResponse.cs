/*
 * Scripted tutorial reply to choosing a jail action. Skipping the step replays the choice with the
 * baked action through the mock server.
 */
using BoardKings.Game.ServerMock.Server;
using Police.Communication;

namespace BoardKings.Tutorial.Server
{
    public class BakedChooseJailActionResponse : BaseBakedResponse<ServerResponseChooseJailAction>
    {
        public JailActionType BakedChosenAction { get; set; }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            server.MockServerRequestChooseJailAction(new ServerRequestChooseJailAction { ActionType = BakedChosenAction });
        }
    }
}
