/*
 * Supplies the steal pack: a throw to path tile 0, then a throw to the carrot king building, then
 * a scripted steal. The steal wins and takes TutorialConsts.StealResources. It lists two other
 * tutorial victims and names the first tutorial player as the next carrot king.
 */
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class StealStepPackGenerator : BaseStepPackGenerator<TutorialStealCommand>
	{
		public StealStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(0),
				StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.CarrotKing),
				new BakedStealResponse {
					PreGeneratedOtherVictimIds = new [] {"TutorialFakeId-5", "TutorialFakeId-6"}, 
					NextCarrotKingId = "TutorialFakeId-1",
					ShouldWin = true, 
					StolenResources = TutorialConsts.StealResources
				}
			};
		}
	}
}
