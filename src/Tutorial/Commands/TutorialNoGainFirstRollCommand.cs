/*
 * Shows the main button and holds the command until the player finishes one move; skipping only
 * shows the button.
 */
namespace BoardKings.Tutorial.Commands
{
    public class TutorialNoGainFirstRollCommand : BaseWaitForThrowsTutorialCommand
    {
        #region Internal

        protected override void InternalExecute()
        {
            Retain();
            StartStep();
            WaitForMoves(1, Release);
        }

        private void StartStep()
        {
            ChangeMainButtonVisibility(true);
        }

        #endregion

        #region Skip

        protected override void SkipStep()
        {
            StartStep();
        }

        #endregion
    }
}
