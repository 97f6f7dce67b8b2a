using BoardKings.Game.Commands;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Logs;
using BoardKings.Preloader.Signals;
using BoardKings.Services;
using BoardKings.Utils.DelayDispatch;
using MideRel.Appsflyer;
using MideRel.Configuration.Concrete;
using MideRel.Configuration.Interfaces;
using MideRel.SaveManger;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace BoardKings.Game
{
	/// <summary>
	/// Bindings shared by the preloader and the game contexts: configuration, logging, loading progress and the logout flow.
	/// </summary>
	public class BKCommonContext : MVCSContext
	{
		public BKCommonContext(MonoBehaviour view) : base(view)
		{
		}

		public BKCommonContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
		{
		}

		protected override void mapBindings()
		{
			base.mapBindings();

			// Made once and shared with the contexts that follow (the preloader's with the game's), so loading
			// progress, the session choice and the loading tips carry from one scene to the next.
			if (injectionBinder.GetBinding<IBKLoadingService>() == null)
			{
				injectionBinder.Bind<IConfigurationManager>().To<ConfigurationManager>().ToSingleton().CrossContext();
				injectionBinder.Bind<IBKLoggingService>().To<BKLoggingService>().ToSingleton().CrossContext();
				injectionBinder.Bind<IBKLoadingService>().ToValue(CreateLoadingService()).CrossContext();
				injectionBinder.Bind<BKLoadingContext>().ToValue(CreateLoadingContext()).CrossContext();
				injectionBinder.Bind<IQualitySettingsService>().To<QualitySettingsService>().ToSingleton().CrossContext();
				injectionBinder.Bind<IAppsflyerManager>().To<AppsflyerManager>().ToSingleton().CrossContext();
				injectionBinder.Bind<LoadLoadingTipsSignal>().ToSingleton().CrossContext();
			}
			injectionBinder.Bind<IDelayedDispatcher>().To<DelayedDispatcher>().ToSingleton();

			commandBinder.Bind<LogoutToPreloaderSignal>().To<LogoutToPreloaderCommand>();
		}

		/// <summary>
		/// The session starts as the one chosen at logout or used last; with neither, or when the choice was left to the
		/// player, it is a device session.
		/// </summary>
		private static BKLoadingContext CreateLoadingContext()
		{
			BKSessionType? sessionType = BKLogoutContext.AutoUseSessionType;
			if (!sessionType.HasValue)
			{
				int lastUsed = LanviTor.Load(PreloaderUtils.PLAYER_PREFS_LAST_USED_SESSION_TYPE, -1);
				sessionType = lastUsed < 0 ? (BKSessionType?)null : (BKSessionType)lastUsed;
			}
			if (!sessionType.HasValue || sessionType.Value == BKSessionType.ManualLoginSelection)
			{
				sessionType = BKSessionType.Device;
			}
			return new BKLoadingContext { SessionType = sessionType.Value };
		}

		/// <summary>
		/// Every step that reports loading progress is registered here, weighted by how long it usually takes.
		/// </summary>
		private static BKLoadingService CreateLoadingService()
		{
			var loadingService = new BKLoadingService();
			loadingService.RegisterProgressUpdater<PreLoginCommand>();
			loadingService.RegisterProgressUpdater<LoadConfigurationCommand>();
			loadingService.RegisterProgressUpdater<StartSocialLoginCommand>();
			loadingService.RegisterProgressUpdater<InitializeResourceProvidersCommand>(2);
			loadingService.RegisterProgressUpdater<ResourcePredictPreloadCommand>();
			loadingService.RegisterProgressUpdater<FacebookLoginCommand>();
			loadingService.RegisterProgressUpdater<LoginCommand>(3);
			loadingService.RegisterProgressUpdater<InitializeVideoRewardAdapterCommand>();
			loadingService.RegisterProgressUpdater<PostLoginCommand>(3);
			loadingService.RegisterProgressUpdater<CheckStartTutorialCommand>();
			loadingService.RegisterProgressUpdater<StartupSequenceCompleteCommand>();
			return loadingService;
		}
	}
}
