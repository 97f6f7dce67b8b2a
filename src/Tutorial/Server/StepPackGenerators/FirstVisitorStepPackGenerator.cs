/*
 * Supplies the first visitor pack: two throws, to path tiles 6 and then 10. After the second
 * throw, the callback puts a clone of the first tutorial player on building 15. It then subtracts
 * the default base building score from the player's score and saves.
 */
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class FirstVisitorStepPackGenerator : BaseStepPackGenerator<TutorialFirstVisitorCommand>
	{
		public FirstVisitorStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(6),
				StepGenerationUtils.GenerateDiceThrowToPathTile(10, postAction: (data, context, response) => {
					var mingler = context.TutorialModel.GetTutorialPlayer("TutorialFakeId-1").CloneAsBasePlayer();
					data.BoardData.Buildings[15].OccupiedBy = mingler;
					data.PlayerData.Score -= MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
					data.SavePlayerData();
				}),
			};
		}
	}
}
