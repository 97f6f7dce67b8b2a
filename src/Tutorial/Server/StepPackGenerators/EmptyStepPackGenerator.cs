/*
 * Generic generator that registers an empty pack for any command type T, so that command gets no
 * baked responses.
 */
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class EmptyStepPackGenerator<T> : BaseStepPackGenerator<T> where T : class
{
		public EmptyStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
			};
		}
	}
}
