/*
 * Finishes an instant login by reporting a Facebook-connected analytics event when this login
 * earned the Facebook reward, then signalling completion and marking the shared login context as
 * finished.
 */
using BoardKings.Analytics.Signals;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
    public class CompleteInstantLoginCommand : Command
    {
        [Inject]
        public InstantLoginCompletedSignal InstantLoginCompletedSignal { get; private set; }

        [Inject]
        public ReportAnalyticsFacebookConnectedSignal ReportAnalyticsFacebookConnectedSignal { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; set; }

        public override void Execute()
        {
            if (LoginContext.RecivedFacebookReward)
            {
                ReportAnalyticsFacebookConnectedSignal.Dispatch();
            }

            InstantLoginCompletedSignal.Dispatch();
            // ReconnectCommand reads this flag to choose between manual login selection and
            // reusing the loaded session type.
            LoginContext.LoginSequenceFinished = true;
        }
    }
}
