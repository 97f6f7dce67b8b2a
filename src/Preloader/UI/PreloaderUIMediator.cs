/*
 * Runs the preloader screen. After a short pause it picks a session type automatically or shows
 * the login buttons. Once a type is chosen it records the choice, loads the main scene and shows
 * an empty progress bar. The automatic choice prefers BKLogoutContext.AutoUseSessionType, then the
 * saved last-used type, and falls back to manual selection. The bootstrap object is kept across
 * the scene load so this screen can follow LoadingService progress; when loading completes, the
 * view fades out and the bootstrap object is destroyed. Preloading analytics events are collected
 * in the loading context rather than sent from here.
 */
using BoardKings.Game;
using BoardKings.Logs;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils.GUI;

namespace BoardKings.Preloader.UI
{
	public class PreloaderUIMediator : BaseMediator<PreloaderUIView>
	{
		private const string LOGGER_PREFIX = "Preloader";
		private const string MAIN_SCENE_NAME = "main_scene";
		private const float PAUSE_BEFORE_LOGIN_CONTROLS = 0.4f;

		private BKPreloaderBootstrap _bootstrapContainer;
		private IJellyLogger _logger;

		[Inject]
		public BKLoadingContext LoadingContext { get; private set; }
		
		[Inject]
		public IBKLoadingService LoadingService { get; private set; }
		
		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }

		[PostConstruct]
		public void Setup()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
			// The login controls stay hidden during the pause, so an automatic login never shows
			// them.
			MediatedView.HideLoginSelectionControls();
			StartCoroutine(SetupCoroutine());

			CacheStartAnalyticsEvent();
		}

		public override void OnRegister()
		{
			LoadingService.ProgressUpdated += OnProgressUpdated;
			LoadingService.ProgressComplete += OnProgressComplete;
			MediatedView.OnSessionTypeSelect += OnSelectSessionType;
			_bootstrapContainer = FindObjectOfType<BKPreloaderBootstrap>();
			// Keeps the preloader context alive through SceneManager.LoadScene, which would
			// otherwise unload it together with this mediator and view.
			DontDestroyOnLoad(_bootstrapContainer.gameObject);
			MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
		}

		public override void OnRemove()
		{
			LoadingService.ProgressUpdated -= OnProgressUpdated;
			LoadingService.ProgressComplete -= OnProgressComplete;
			MediatedView.OnSessionTypeSelect -= OnSelectSessionType;
		}
		
		private BKSessionType? LoadLastUsedSessionType()
		{
			// A missing entry reads as -1, the same value PreloaderUtils writes for a null session
			// type, and both give null here.
			var lastUsedSessionType = MideRel.SaveManger.LanviTor.Load(PreloaderUtils.PLAYER_PREFS_LAST_USED_SESSION_TYPE, -1);
			if (lastUsedSessionType < 0)
			{
				return null;
			}

			return (BKSessionType)lastUsedSessionType;
		}

		private BKSessionType GetAutomaticLoginSessionType()
		{
			// A session type set by the logout context overrides the saved one.
			if(BKLogoutContext.AutoUseSessionType.HasValue)
				return BKLogoutContext.AutoUseSessionType.Value;
			
			var lastUsedSessionType = LoadLastUsedSessionType();
			if(lastUsedSessionType.HasValue)
				return lastUsedSessionType.Value;
			else
				return BKSessionType.ManualLoginSelection;
		}
		
		private System.Collections.IEnumerator SetupCoroutine()
		{
			// Waits 0.4 seconds before choosing, so the login controls appear, or the automatic
			// login starts, only after that delay.
			yield return new WaitForSeconds(PAUSE_BEFORE_LOGIN_CONTROLS);
			var autoLoginSessionType = GetAutomaticLoginSessionType();
			
			if (autoLoginSessionType == BKSessionType.ManualLoginSelection)
			{
				_logger.Log("Displaying login selection options", LogLevelType.Log);
				MediatedView.ShowLoginSelectionControls();
			}
			else
			{
				_logger.Log("Auto-connecting to to session: " + autoLoginSessionType, LogLevelType.Log);
				SelectSessionType(autoLoginSessionType);
			}
		}

		private void OnProgressUpdated(float progress)
		{
			MediatedView.SetProgressSliderValue(progress);
		}

		private void OnProgressComplete()
		{
			CompleteLoadingAndRevealGame();
		}

		private void ShowEmptyProgressBar()
		{
			// The view never lowers its progress destination, so this 0 only resets the bar if
			// nothing higher was reported before.
			MediatedView.SetProgressSliderValue(0);
			MediatedView.SetProgressSliderVisibility(true);
		}

		private void OnSelectSessionType(BKSessionType sessionType)
		{
			 // Only a button press records a login-buttons analytics event; the automatic path in
			 // SetupCoroutine calls SelectSessionType directly.
			 CacheButtonsAnalyticsEvent(sessionType);
			 SelectSessionType(sessionType); 
		}
		
		private void SelectSessionType(BKSessionType sessionType)
		{
			// The session type is stored in the loading context and saved before the main scene
			// load begins.
			LoadingContext.SessionType = sessionType;
			PreloaderUtils.SaveLastUsedSessionType(sessionType);
			// LoadScene finishes on a later frame, so the UI updates after it still run on the
			// preloader view.
			SceneManager.LoadScene(MAIN_SCENE_NAME);
			MediatedView.HideLoginSelectionControls();
			ShowEmptyProgressBar();
		}

		private void CacheStartAnalyticsEvent()
		{
			var startEvent = new Analytics.Events.Preloading.BKAnalyticsEventApplicationStart();
			CachePreloadingAnalyticsEvent(startEvent);
		}

		private void CacheButtonsAnalyticsEvent(BKSessionType sessionType)
		{
			var buttonsPressedEvent = new Analytics.Events.Preloading.BKAnalyticsEventLoginButtonsPressed(sessionType);
			CachePreloadingAnalyticsEvent(buttonsPressedEvent);
		}

		private void CachePreloadingAnalyticsEvent(Analytics.Events.Preloading.BaseBKPreloadAnalyticsEvent analyticsEvent)
		{
			LoadingContext.CachedPreloadAnalyticsEvents.Add(analyticsEvent);
		}

		private void CompleteLoadingAndRevealGame()
		{
			// The bootstrap object is destroyed only after the fade finishes, so the loading
			// screen stays visible until then.
			MediatedView.FadeOut(OnFadeOutComplete);
		}

		private void OnFadeOutComplete()
		{
			Destroy(_bootstrapContainer.gameObject);
		}
	}
}
