/*
 * Sends the player back to the preloader to reconnect, choosing which session type the reload
 * resumes with.
 */
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
    public class ReconnectCommand : Command
    {
        [Inject]
        public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }

        [Inject]
        public LoginContext LoginContext { get; set; }

        [Inject]
        public BKLoadingContext LoadingContext { get; private set; }

        public override void Execute()
        {
            var data = new LogoutToPreloaderData();
            // If login never finished, the reload goes to manual login selection instead of
            // retrying an incomplete session; otherwise it reuses the loading context's session
            // type.
            if (!LoginContext.LoginSequenceFinished)
            {
                data.SessionType = BKSessionType.ManualLoginSelection;
            }
            else
            {
                data.SessionType = LoadingContext.SessionType;
            }
            LogoutToPreloaderSignal.Dispatch(data);
        }
    }
}
