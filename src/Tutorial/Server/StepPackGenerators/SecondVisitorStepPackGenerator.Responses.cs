
namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public partial class SecondVisitorStepPackGenerator
	{
		protected override IBakedResponse[] GetBakedResponses()
		{
			// One throw, after which the second visitor has damaged building 15, then its repair.
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToPathTile(8, postAction: OnServerResponse),
				StepGenerationUtils.GenerateBakedUpgradeResponse(15)
			};
		}
	}
}
