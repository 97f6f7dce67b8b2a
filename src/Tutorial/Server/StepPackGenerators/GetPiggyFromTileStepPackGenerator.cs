/*
 * Supplies the piggy-from-tile pack: a throw to path tile 8 with WithGains turned off. Its
 * callback then sets the first piggy bank building to level 1 and grants the default piggy bank
 * land bonus.
 */
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class GetPiggyFromTileStepPackGenerator : BaseStepPackGenerator<TutorialGetPiggyBankCommand>
	{
		public GetPiggyFromTileStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(8, preAction: (data, response) => response.WithGains = false , postAction: (data, context, throwResponse) => {
					foreach (BuildingData building in data.BoardData.Buildings) {
						if (building.Type  == BuildingType.PiggyBank) {
							building.Level = 1;
							break;
						}	
					}
					BKResource landBonus = MockLoginSettings.GetDefaultLoginSettings().LandBonuses.PiggyBank;
					throwResponse.LandedTileBonus = landBonus;
					// Adds the bonus to the stored resources and puts both the bonus and the new
					// total in the response before saving.
					data.PlayerData.Resources += landBonus;
					throwResponse.CurrentResources = data.PlayerData.Resources;
					data.SavePlayerData();
				})
			};
		}
	}
}
