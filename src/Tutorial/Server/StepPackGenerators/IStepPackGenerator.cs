/*
 * Adds one tutorial step's baked replies to a shared sequence.
 */
namespace BoardKings.Tutorial.Server.StepPackGenerators
{
    public interface IStepPackGenerator
    {
        void AddBakedResponses(BakedResponsesSequence target);
    }
}
