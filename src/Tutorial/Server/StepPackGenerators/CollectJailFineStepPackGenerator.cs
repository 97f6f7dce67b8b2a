/*
 * Supplies the jail fine collection pack, which holds one collect-jail-fine response built with
 * default property values.
 */
using Police.Communication;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class CollectJailFineStepPackGenerator : BaseStepPackGenerator<TutorialCollectJailFineCommand>
	{
		public CollectJailFineStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				new BakedCollectJailFineResponse()
			};
		}
	}
}
