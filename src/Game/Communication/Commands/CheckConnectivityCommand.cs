/*
 * Startup step that holds the startup sequence when the internet is unreachable or a failure is
 * forced.
 */
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.Configuration;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.command.impl;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Game.Communication.Commands
{
	public class CheckConnectivityCommand : BaseStartupCommand
	{
		[Inject]
		public IConnectivityService ConnectivityService { get; set; }

		protected override void InternalExecute(bool forceFail)
		{
			if (forceFail || !ConnectivityService.IsInternetReachable)
			{
				// Retain keeps the command from completing. The no-connection dialog receives
				// Release as its callback, so the sequence resumes only when the dialog invokes
				// it. A no-connection analytics event is cached on the loading context for later
				// sending.
				Retain();
				ConnectivityService.ShowNoConnection(false, Release);
				LoadingContext.CachedPreloadAnalyticsEvents.Add(new BKAnalyticsEventNoConnection());
			}
		}
	}
}
