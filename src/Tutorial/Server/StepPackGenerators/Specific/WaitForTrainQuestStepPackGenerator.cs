/*
 * Tutorial step pack that upgrades the train quest's building. Its reply's quests are replaced
 * with the town hall expansion quest, which the shared upgrade action then stores as the current
 * quests.
 */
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
			// Building the train station hands out the town hall expansion quest.
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateBakedUpgradeResponse(TutorialConsts.TrainBuildQuest().BuildingIndexToUpgrade, (response, data, context) => {
					response.NewQuests = new List<BuildingUpgradeData>{ TutorialConsts.TownHallExpansionQuest() };
				}),
			};
		}
	}
}
