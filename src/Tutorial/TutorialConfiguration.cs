/*
 * Holds tutorial start options: force and skip flags, both off by default, and a start step number
 * that defaults to -1.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Tutorial
{
    public class TutorialConfiguration : IConfigurable
    {
        public TutorialConfiguration()
        {
            StartTutorialStepNumber = -1;
            SkipTutorial = false;
            ForceTutorial = false;
        }

        public bool ForceTutorial { get; set; }

        public bool SkipTutorial { get; set; }
        public int StartTutorialStepNumber { get; set; }
    }
}
