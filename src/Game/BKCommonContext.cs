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

			// The first context (the preloader's) binds what the contexts share: the game context's
			// startup reports its progress, session type and tips to the preloader's screen.
			if (injectionBinder.GetBinding<BKLoadingContext>() == null)
			{
				injectionBinder.Bind<IConfigurationManager>().To<ConfigurationManager>().ToSingleton().CrossContext();
				injectionBinder.Bind<IBKLoggingService>().To<BKLoggingService>().ToSingleton().CrossContext();
				injectionBinder.Bind<IBKLoadingService>().ToValue(CreateLoadingService()).CrossContext();
				injectionBinder.Bind<BKLoadingContext>().ToSingleton().CrossContext();
				injectionBinder.Bind<LoadLoadingTipsSignal>().ToSingleton().CrossContext();
			}
			injectionBinder.Bind<IDelayedDispatcher>().To<DelayedDispatcher>().ToSingleton();
			injectionBinder.Bind<IQualitySettingsService>().To<QualitySettingsService>().ToSingleton();
			injectionBinder.Bind<IAppsflyerManager>().To<AppsflyerManager>().ToSingleton();

			commandBinder.Bind<LogoutToPreloaderSignal>().To<LogoutToPreloaderCommand>();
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
