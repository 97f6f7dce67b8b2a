/*
 * Supplies the first roll pack, a single scripted dice throw to path tile 15.
 */
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class FirstRollStepPackGenerator : BaseStepPackGenerator<TutorialFirstRollCommand>
	{
		public FirstRollStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(15)
			};
		}
	}
}
