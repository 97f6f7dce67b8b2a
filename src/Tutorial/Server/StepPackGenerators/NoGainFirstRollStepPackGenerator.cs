/*
 * Supplies a first roll pack without gains: one throw to path tile 1 whose pre-action sets
 * WithGains to false on the baked response before the throw is produced.
 */
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class NoGainFirstRollStepPackGenerator : BaseStepPackGenerator<TutorialNoGainFirstRollCommand>
	{
		public NoGainFirstRollStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(1, preAction: (playerData, bakedResponse) => bakedResponse.WithGains = false),
			};
		}
	}
}
