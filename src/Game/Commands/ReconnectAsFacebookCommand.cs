/*
 * Requests a logout back to the preloader with Facebook as the session type, so the reload resumes
 * with a Facebook session.
 */
using strange.extensions.command.impl;
using UnityEngine;
using BoardKings.External.Facebook;
using BoardKings.Game.Signals;

namespace BoardKings.Game.Commands
{
    public class ReconnectAsFacebookCommand : Command
    {
        [Inject]
        public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; private set; }

        public override void Execute()
        {
			LogoutToPreloaderData logoutToPreloaderData = new LogoutToPreloaderData()
			{
				SessionType = BKSessionType.Facebook
			};

			LogoutToPreloaderSignal.Dispatch(logoutToPreloaderData);
		}
    }
}
