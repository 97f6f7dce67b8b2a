/*
 * Supplies the rolls card pack: one throw to a card building that hands out
 * TutorialConsts.EnergyCardData as its card, with no callback.
 */
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class GetRollsCardStepPackGenerator : BaseStepPackGenerator<TutorialGetCardCommand>
	{
		public GetRollsCardStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.Card,  card: TutorialConsts.EnergyCardData)
			};
		}
	}
}
