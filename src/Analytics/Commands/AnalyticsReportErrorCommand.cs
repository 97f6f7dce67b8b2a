/*
 * Decides whether a reported error event is sent and routes it. Configuration can switch error
 * reports off entirely or exclude specific error ids, and an event that passes goes out as a
 * session event when a session is active and as an anonymous event otherwise.
 */
using System.Linq;
using BoardKings.Analytics.Events;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Analytics.Commands
{
	public class AnalyticsReportErrorCommand : Command
	{

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public BKAnalyticsEventError ParamReportedErrorEvent { get; private set; }

		public override void Execute()
		{
			if (!ShouldReport(ParamReportedErrorEvent.ErrorId))
			{
				return;
			}

			if (!BKAnalyticsManager.IsInSession)
			{
				BKAnalyticsManager.SendAnonymousEvent(ParamReportedErrorEvent);
				return;
			}
			BKAnalyticsManager.SendSessionEvent(ParamReportedErrorEvent);
		}

		/// <summary>
		/// Order matters: the global switch wins, then a null or empty exclusion list means every
		/// code is reported.
		/// </summary>
		private bool ShouldReport(int errorCode)
		{
			var analyticsConfiguration = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();
			if (analyticsConfiguration.DisableErrorReports)
			{
				return false;
			}
			if (analyticsConfiguration.ExcludedErrorCodes.IsNullOrEmpty())
			{
				return true;
			}
			return !analyticsConfiguration.ExcludedErrorCodes.Contains(errorCode);
		}
	}
}
