/*
 * Base for startup commands. Execute asks the admin model whether this command type should fail,
 * unless the NoAdmin feature flag is on. It logs a warning when it should fail and passes the
 * answer to InternalExecute. Afterward it clears the admin failure, so a forced failure hits only
 * one run. The analytics helpers queue preload events in LoadingContext until
 * ReportCachedAnalyticsEvents flushes them in insertion order. After that flush, events are sent
 * directly.
 */
using System;
using BoardKings.Admin;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.StartupSequence.Commands;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Logs;
using MideRel.SaveManger;
using MideRel.ServerComms.Interfaces;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public abstract class BaseStartupCommand : Command
	{
		protected const   string FORCE_FAIL_MESSAGE = "Failed startup command manually";
		private   const   string WILL_FAIL_FORMAT   = "Will fail {0}";

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public BKLoadingContext LoadingContext { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public IAdminModel AdminModel { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
		
		/// <summary>
		/// Sealed so subclasses cannot bypass the failure check. The clear runs as soon as
		/// InternalExecute returns, even if the subclass retained itself and is still in progress.
		/// </summary>
		public sealed override void Execute()
		{
			bool shouldFail = !FeatureFlagsModel.NoAdmin 
				&& AdminModel.ShouldStartaupCommandFail(GetType());
			if (shouldFail)
			{
				JalsaVio.Log(string.Format(WILL_FAIL_FORMAT, GetType().Name), LogLevelType.Warn);
			}

			InternalExecute(shouldFail);

			if (shouldFail)
			{
				AdminModel.ClearStartupFailure();
			}
		}

		/// <summary>
		/// Subclasses decide how a forced failure behaves; CheckStartTutorialCommand, for example,
		/// retains and returns without releasing.
		/// </summary>
		protected abstract void InternalExecute(bool forceFail);

		#region Analytics
		/// <summary>
		/// Until the cache is flushed, events are queued so they are later sent in the order they
		/// were reported.
		/// </summary>
		protected void ReportPreloadingAnalyticsEvent(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent)
		{
			if (LoadingContext.DidSendCachedEvents)
			{
				SendPreloadingEvent(preloadAnalyticsEvent);
			}
			else
			{
				LoadingContext.CachedPreloadAnalyticsEvents.Add(preloadAnalyticsEvent);
			}
		}

		protected void PopulateErrorProperties(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent, ClientReportableEventType clientEventType, Exception errorException, int subErrorCode = 0)
		{
			// A null exception gives a null ErrorMessage while still setting the error code.
			string errorMessage = errorException?.Message;
			PopulateErrorProperties(preloadAnalyticsEvent, clientEventType, errorMessage, subErrorCode);
		}
		
		protected void PopulateErrorProperties(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent, 
			ClientReportableEventType clientEventType, string errorMessage , int subErrorCode = 0)
		{
			preloadAnalyticsEvent.ErrorCode    = ErrorCodeUtils.GetClientErrorCode(clientEventType, subErrorCode).ToString();
			preloadAnalyticsEvent.ErrorMessage = errorMessage;
		}
		
		/// <summary>
		/// Idempotent: the flag is set even when the queue is empty, so later calls send nothing
		/// and new events go out directly.
		/// </summary>
		protected void ReportCachedAnalyticsEvents()
		{
			if (LoadingContext.DidSendCachedEvents)
			{
				return;
			}
			
			if (LoadingContext.CachedPreloadAnalyticsEvents.IsNullOrEmpty())
			{
				LoadingContext.DidSendCachedEvents = true;
				return;
			}

			foreach (BaseBKPreloadAnalyticsEvent analyticsEvent in LoadingContext.CachedPreloadAnalyticsEvents)
			{
				SendPreloadingEvent(analyticsEvent);
			}
			
			LoadingContext.CachedPreloadAnalyticsEvents.Clear();
			LoadingContext.DidSendCachedEvents = true;
		}

		private void SendPreloadingEvent(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent)
		{
			BKAnalyticsManager.SendPreloadingEvent(preloadAnalyticsEvent);
		}
		#endregion // Analytics
	}
}
