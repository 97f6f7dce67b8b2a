/*
 * Builds the first remote visit pack as six responses in this order: a throw to path tile 12, then
 * a move to the first tutorial opponent's board. Four attack throws follow, to tiles 15, 5, 9 and
 * 12. The last attack throw copies the player's current quests into the response's return quests.
 */
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class FirstRemoteVisitStepPackGenerator : BaseStepPackGenerator<TutorialFirstRemoteVisitCommand>
	{
		public FirstRemoteVisitStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(12),
				GetFirstVisitResponse(),
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(15),
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(5),
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(9),
				StepGenerationUtils.GenerateAttackDiceThrowToPathTile(12, postAction: (data, context, response) =>
				{
					response.ReturnQuests = data.CurrentQuests;
				}),
			};
		}

		private BakedGoToBoardResponse GetFirstVisitResponse()
		{
			BakedGoToBoardResponse response = new BakedGoToBoardResponse {
				TargetPlayerId = "TutorialFakeId-1",
				TargetBoard = TutorialConsts.FirstVisitBoard()
			};
			// The tile distribution is set in PreAction, so FirstVisitDistribution is called when
			// the step runs rather than when the pack is built.
			response.PreAction = (data, context) =>
			{
				var distribtuion = TutorialConsts.FirstVisitDistribution();
				response.MingleTilesDistribution = distribtuion;
			};
			return response;
		}
	}
}
