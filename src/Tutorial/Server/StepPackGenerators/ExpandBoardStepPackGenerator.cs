/*
 * Holds the callback that completes a board expansion step on the mock server. It sets card,
 * carrot king and gatcha buildings to level 1, and sets three rolls to unlock stealing. It assigns
 * the first tutorial player as carrot king and adds the base building score to the response delta
 * and the stored score. It then saves and puts a clone of the board in the response.
 */
using BoardKings.Building;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public partial class ExpandBoardStepPackGenerator : BaseStepPackGenerator<TutorialExpandBoardCommand>
	{
		public ExpandBoardStepPackGenerator()
		{
		}

		private static void OnServerResponse(MockServerPlayerData data, TutorialServerContext context, ServerResponseBuildingUpgrade response)
		{
			foreach (var building in data.BoardData.Buildings) {
				if (building.Type == BuildingType.Card || building.Type == BuildingType.Card ||
                building.Type == BuildingType.CarrotKing || building.Type == BuildingType.Gatcha) {
					building.Level = 1;
				}
			}
			data.RollsToUnlockSteal = 3;
			MinglePlayer carrotKing = context.TutorialModel.GetTutorialPlayer("TutorialFakeId-1");
			data.CarrotKingPlayer = carrotKing;
			// Both the delta and the stored score grow by BaseBuildingScore, and response.Score is
			// read after the add so it carries the new total.
			response.BoardOwnerScoreDelta += context.LoginSettings.BaseBuildingScore;
			data.PlayerData.Score += context.LoginSettings.BaseBuildingScore;
			response.Score = data.PlayerData.Score;
			data.SavePlayerData();
			response.BoardExpansionState = data.BoardData.Clone();
		}
	}
}
