/*
 * Tutorial step pack that upgrades the police quest's building. Its reply's quests are replaced
 * with the train quest, which the shared upgrade action then stores as the player's current
 * quests.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators.Specific
{
	public class WaitForPoliceQuestStepPackGenerator : BaseStepPackGenerator<TutorialWaitForPoliceQuestCommand>
	{
		public WaitForPoliceQuestStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			// Building the police station hands out the train quest.
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateBakedUpgradeResponse(TutorialConsts.PoliceBuildQuest().BuildingIndexToUpgrade, (response, data, context) => {
					response.NewQuests = new List<BuildingUpgradeData>{ TutorialConsts.TrainBuildQuest() };
				}),
			};
		}
	}
}
