using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators.Specific
{
	public class WaitForTrainQuestStepPackGenerator : BaseStepPackGenerator<TutorialWaitForTrainQuestCommand>
	{
		public WaitForTrainQuestStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			// Building the train station leaves the player's own quests in place.
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateBakedUpgradeResponse(TutorialConsts.TrainBuildQuest().BuildingIndexToUpgrade, (response, data, context) => {
					response.NewQuests = new List<BuildingUpgradeData>();
				}),
			};
		}
	}
}
