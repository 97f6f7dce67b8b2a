/*
 * Supplies the first-quest purchase pack: one generated upgrade response whose callback sets the
 * response's new-quest list to a single police build quest from TutorialConsts.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Path.Data;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class BuyFirstQuestStepPackGenerator : BaseStepPackGenerator<TutorialBuyFirstQuestCommand>
	{
		public BuyFirstQuestStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateBakedUpgradeResponse(new byte?(), (response, data, context) => {
					BuildingUpgradeData fakeQuest = TutorialConsts.PoliceBuildQuest(); 
					// A new list is assigned, so any quests already set on NewQuests are replaced.
					response.NewQuests = new List<BuildingUpgradeData>{ fakeQuest };
				}),
			};
		}
	}
}
