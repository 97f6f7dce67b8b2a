/*
 * Builds the second remote visit pack in order: a throw to the airport, then a move to the third
 * tutorial opponent's board. Attack throws follow to tiles 28 and 34, then an attack throw to the
 * piggy bank and a piggy bank mini-game with a fixed result. Last come an attack throw to tile 8
 * and a jail choice of going home. The tile 28 callback marks the building linked to that tile as
 * damaged on the attacked board and saves.
 */
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Path.Data;
using BoardKings.Tutorial.Commands;
using Police.Communication;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class SecondRemoteVisitStepPackGenerator : BaseStepPackGenerator<TutorialSecondRemoteVisitCommand>
	{
		public SecondRemoteVisitStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.Airport),
				GetSecondVisitResponse(),
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(28, postAction: (data, context, response) =>
				{
					// The damaged building is whichever one tile 28 links to through
					// LinkedBuildingIndex on the attacked player's board, not on the player's own
					// board.
					PathTileData tile = data.AttackPlayerBoardData.Tiles[28];
					data.AttackPlayerBoardData.Buildings[tile.LinkedBuildingIndex].IsDamaged = true;
					data.SavePlayerData();
				}),
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(34),
				StepGenerationUtils.GenerateAttackDiceThrowToBuildingOfType(BuildingType.PiggyBank),
				new BakedPiggyBankMiniGameResponse { 
					GainedResources = TutorialConsts.PiggyBankMiniGameResult
				},
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(8),
				new BakedChooseJailActionResponse {
					BakedChosenAction = JailActionType.GoHome
				}
			};
			
		}

		private BakedGoToBoardResponse GetSecondVisitResponse()
		{
			BakedGoToBoardResponse response = new BakedGoToBoardResponse {
				TargetPlayerId = "TutorialFakeId-3",
				TargetBoard = TutorialConsts.SecondVisitBoard()
			};
			// The distribution is set in PreAction, so SecondVisitDistribution runs when the step
			// executes rather than when the pack is built.
			response.PreAction = (data, context) =>
			{
				var distribtuion = TutorialConsts.SecondVisitDistribution();
				response.MingleTilesDistribution = distribtuion;
			};
			return response;
		}
	}
}
