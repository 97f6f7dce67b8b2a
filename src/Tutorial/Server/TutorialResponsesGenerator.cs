/*
 * Builds the tutorial's baked response sequence by letting an ordered list of step-pack generators
 * each append their responses to one shared BakedResponsesSequence. The list order is the order
 * the tutorial plays through.
 */
using System.Collections.Generic;
using BoardKings.Tutorial.Server.StepPackGenerators;
using BoardKings.Tutorial.Server.StepPackGenerators.Specific;

namespace BoardKings.Tutorial.Server
{
    public static class TutorialResponsesGenerator
    {
        public static BakedResponsesSequence GenerateNoCashTutorialSequence()
        {
            // Order matters: generators append in this order, so inserting or removing one shifts
            // the position of every later pack and of any start pack index aimed at it.
            var sequencePackGenerators = new List<IStepPackGenerator>
                {
                    new EmptyStepPackGenerator<Commands.StartTutorialCommand>(), //#00
                    new EmptyStepPackGenerator<Commands.TutorialChooseAvatarCommand>(), //#01
                    new NoGainFirstRollStepPackGenerator(), //#02
                    new GetPiggyFromTileStepPackGenerator(), //#03
                    new ShowFirstQuestStepPackGenerator(), //#04
                    new BuyFirstQuestStepPackGenerator(), //#05
                    new WaitForPoliceQuestStepPackGenerator(), //#06
                    new WaitForTrainQuestStepPackGenerator(), //#07
                    new FirstVisitorStepPackGenerator(), //#08
                    new TakeBackFromVisitorStepPackGenerator(), //#09
                    new GenerateCopStepPackGenerator(), //#10
                    new FirstRemoteVisitStepPackGenerator(), //#11
                    new SecondVisitorStepPackGenerator(), //#12
                    new CollectJailFineStepPackGenerator(), //#13
                    new ExpandBoardStepPackGenerator(), //#14
                    new SecondRemoteVisitStepPackGenerator(), //#15
                    new StealStepPackGenerator(), //#16
                    new GetRollsCardStepPackGenerator(), //#17
                    new EmptyStepPackGenerator<Commands.TutorialCompletedCommand>() //#18
                    //this package as a trigger for handling exiting tutorial
                };
            return CreateBakedSequence(sequencePackGenerators);
        }

        private static BakedResponsesSequence CreateBakedSequence(IList<IStepPackGenerator> stepPackGenerators)
        {
            var sequence = new BakedResponsesSequence();
            // All generators append to the same sequence, so a later generator's responses follow
            // an earlier one's.
            foreach (var stepPackGenerator in stepPackGenerators)
            {
                stepPackGenerator.AddBakedResponses(sequence);
            }
            return sequence;
        }
    }
}
