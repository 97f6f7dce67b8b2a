/*
 * Scripted dice-throw reply carrying the dice results, an optional card and a gains flag. Skipping
 * the step replays a plain throw request through the mock server.
 */
using System.Collections.Generic;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
    public class BakedThorwResponse : BaseBakedResponse<ServerResponseDiceThrow>
    {
        public List<byte> DiceResults { get; set; }
        public CardData Card { get; set; }
        public bool WithGains { get; set; }

        public BakedThorwResponse()
        {
            // Gains are on unless a step turns them off.
            WithGains = true;
        }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            server.MockThrow(new ServerRequestThrowDice());
        }
    }
}
