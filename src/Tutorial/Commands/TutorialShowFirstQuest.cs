/*
 * Holds the command until the player finishes two moves. It then hides the main button, shows the
 * quest panel, reports the first-quest analytics event and releases. Skipping shows the panel
 * right away, without the analytics event.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Quests;
using BoardKings.Game.DisplayManager;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialShowFirstQuest : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        [Inject] public IDisplayManager DisplayManager { get; private set; }

        private const int COUNT_TO_QUEST_DISPLAY = 2;
        private int _moveCounter = 0;

        #region Internal

        protected override void InternalExecute()
        {
            Retain();
            StartStep();
        }

        #endregion

        #region Skip

        protected override void SkipStep()
        {
            EndStep();
        }

        #endregion

        #region Step

        private void StartStep()
        {
            WaitForMoves(COUNT_TO_QUEST_DISPLAY, OnPlayerFinishedMoves);
        }

        private void OnPlayerFinishedMoves()
        {
            // The panel is shown and the event reported before Release ends the command retained
            // in InternalExecute.
            EndStep();
            ReportToAnalytics(new BKAnalyticsEventTutorial(TutorialEventType.TutorialFirstQuestAvailable));
            Release();
        }

        private void EndStep()
        {
            ChangeMainButtonVisibility(false,false);
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, displayer => { displayer.Show(); });
        }

        #endregion
    }
}
