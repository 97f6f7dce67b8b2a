/*
 * Base for tutorial step generators: AddBakedResponses asks the subclass for its canned responses
 * and registers that array on the target sequence as a pack keyed by command type T.
 */
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
    public abstract class BaseStepPackGenerator<T> : IStepPackGenerator
        where T : class
    {
        protected BaseStepPackGenerator()
        {
        }

        public void AddBakedResponses(BakedResponsesSequence target)
        {
            target.RegisterPack<T>(GetBakedResponses());
        }

        protected abstract IBakedResponse[] GetBakedResponses();
    }
}
