/*
 * Supplies the cop pack: one throw to path tile 4 whose callback moves the cop to
 * TutorialConsts.CopPosition whatever position the throw produced.
 */
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;
using Police;
using BoardKings.Dice.Communication;
using BoardKings.Police;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class GenerateCopStepPackGenerator : BaseStepPackGenerator<TutorialGenerateCopCommand>
	{
		public GenerateCopStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			IBakedResponse[] result = new[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(4, postAction: OnServerResponse)
			};
			return result;
		}

		private static void OnServerResponse(MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow response) {
			// Clears the cop from the tile the throw reported. If that tile is CopPosition, the
			// next lines set it again.
			if (response.NewCopPosition != null) {
					data.BoardData.Tiles[response.NewCopPosition.Value].HasCop = false;
					data.BoardData.Tiles[response.NewCopPosition.Value].CopType = null;
			}
			
			data.BoardData.Tiles[TutorialConsts.CopPosition].HasCop = true;
			data.BoardData.Tiles[TutorialConsts.CopPosition].CopType = CopType.RegularCop; 
			// The reported position is overwritten so the response matches the saved board.
			response.NewCopPosition = TutorialConsts.CopPosition;
			data.SavePlayerData();
		}
	}
}
