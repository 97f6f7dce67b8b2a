/*
 * Scripted reply to collecting a jail fine, with an optional fixed amount. Skipping the step
 * replays a plain collect request through the tutorial mock server.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Police.Communication;

namespace BoardKings.Tutorial.Server
{
    public class BakedCollectJailFineResponse : BaseBakedResponse<ServerResponseCollectJailFine>
    {
        /// <summary>
        /// Null pays out the fine the player has received.
        /// </summary>
        public BKResource? JailFine { get; set; }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            server.MockCollectJailFine(new BaseServerRequest());
        }
    }
}
