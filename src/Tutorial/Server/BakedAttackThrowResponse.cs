using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
    public class BakedAttackThrowResponse : BaseBakedResponse<ServerResponseAttackThrowDice>
    {
        public List<byte> DiceResults { get; set; }
        /// <summary>
        /// Quests handed back when this throw ends the visit; null keeps the generated ones.
        /// </summary>
        public List<BuildingUpgradeData> ReturnQuests { get; set; }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            server.MockAttackThrowDice(new ServerRequestAttackThrowDice());
        }
    }
}
