
namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public partial class ExpandBoardStepPackGenerator
	{
		protected override IBakedResponse[] GetBakedResponses()
		{
			// The town hall expansion quest is built, and the reply carries the expanded board.
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateBakedUpgradeResponse(0, (response, data, context) => OnServerResponse(data, context, response))
			};
		}
	}
}
