/*
 * Supplies the piggy bank pack: a throw to path tile 0 whose callback adds the town hall expansion
 * quest and sets the first piggy bank building to level 1. It then saves and returns the full
 * quest list in the response.
 */
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class GetPiggyBankStepPackGenerator : BaseStepPackGenerator<TutorialGetPiggyBankCommand>
	{
		public GetPiggyBankStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(0, postAction: (data, context, throwResponse) => {
					BuildingUpgradeData quest = TutorialConsts.TownHallExpansionQuest();
					data.CurrentQuests.Add(quest);
					foreach (BuildingData building in data.BoardData.Buildings) {
						if (building.Type  == BuildingType.PiggyBank) {
							building.Level = 1;
							// The break stops at the first piggy bank found, so any later piggy
							// bank keeps its level.
							break;
						}	
					}
					data.SavePlayerData();
					throwResponse.FullQuests = data.CurrentQuests;
				})
			};
		}
	}
}
