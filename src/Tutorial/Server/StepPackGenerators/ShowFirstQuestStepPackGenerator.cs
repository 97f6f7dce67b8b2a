/*
 * Supplies the pack for showing the first quest: two throws, to path tile 3 and then to path tile
 * 9.
 */
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class ShowFirstQuestStepPackGenerator : BaseStepPackGenerator<TutorialShowFirstQuest>
	{
		public ShowFirstQuestStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new[] { 
				StepGenerationUtils.GenerateDiceThrowToPathTile(3),
				StepGenerationUtils.GenerateDiceThrowToPathTile(9)	
			};
		}
	}
}
