/*
 * Tutorial step pack with one throw that lands on the first building's tile. After the reply, the
 * building is freed and the player gains the base building score.
 */
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators.Specific
{
	public class TakeBackFromVisitorStepPackGenerator : BaseStepPackGenerator<TutorialTakeBackFromVisitorCommand>
	{
		public TakeBackFromVisitorStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			// Landing on the building the first visitor occupied takes it back, with its score.
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToBuildingIndex(TutorialConsts.FIRST_BUILDING_INDEX, (data, context, response) => {
					var building = data.BoardData.Buildings[TutorialConsts.FIRST_BUILDING_INDEX];
					// If the building is already free, nothing changes, so the score is never
					// added twice.
					if (building.OccupiedBy == null) {
						return;
					}
					building.OccupiedBy = null;
					data.PlayerData.Score += MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
					data.SavePlayerData();
				}),
			};
		}
	}
}
