/*
 * Queues a post-login sequence step that plays the main panel's hide-friends-badge animation when
 * the login response explicitly turns the friend icon off. Execute only decides whether to enqueue
 * the command. The sequencer later calls Run, and NotifyDone is signalled once the animation
 * promise resolves.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GUI.MainPanel;
using MideRel.Logs;
using strange.extensions.promise.api;
using BoardKings.StartupSequence.Commands;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class HideFriendBadgeCommand : BasePostLoginSequenceItemCommand, IDisplayBorrower
    {
        #region Dependencies
        [Inject]
        public LoginContext LoginContext { get; private set; }
        [Inject]
        public IPostLoginSequencer PostLoginSequencer { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        #endregion Dependencies

        #region Constructor
        public HideFriendBadgeCommand()
        {
        }
        #endregion Constructor

        #region Command
        public override void Execute()
        {
            // A missing ShowFriendIcon value queues nothing. Only an explicit false adds this
            // step.
            if (LoginContext.LoginResponse.ShowFriendIcon.HasValue && !LoginContext.LoginResponse.ShowFriendIcon.Value)
            {
                PostLoginSequencer.AddToSequence(this);
            }
        }

        //-------------------------------------------------------------------------------------------------------------
        public override void Run()
        {
            PlayHideAnimation();
        }
        #endregion Command

        //-------------------------------------------------------------------------------------------------------------
        private void PlayHideAnimation()
        {
            // NotifyDone is chained inside the displayer callback, so the step completes only when
            // that callback runs and the animation promise resolves.
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, (displayer) =>
            {
                displayer.PlayHideFriendsBadge().Then(NotifyDone);
            });
        }
    }
}
