/*
 * Plays rewarded videos through the IronSource SDK and reports one result per show to the caller.
 * The constructor initializes the SDK and a hidden persistent object carrying IronSourceEvents and
 * SuperSonicPauseHelper. Enable subscribes to SDK and pause events, which keep availability
 * current and pass pause state to the SDK. PlayVideo stores the callback and shows the ad, and the
 * reward or failure events record a result. On close, a coroutine on JellyMonoHelper waits up to
 * the reward timeout for that result before invoking the callback.
 */
using System;
using System.Collections;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace MideRel.VideoReward.Adapters.SupersonicVideo
{
	public class SupersonicVideoRewardAdapter : IVideoRewardAdapter
	{
		#region Constants

		private const string DEFAULT_LOGGER_NAME = "IronSourceVideoRewardAdapter";

		#endregion

		#region Helper fields

		private readonly IJellyLogger _logger;

		private readonly string _appKey;
		private readonly string _userId;
		private readonly float _rewardTimeout;
		private readonly bool _validateIntegration;

		private Action<RewardVideoResultType> _callback;
		/// <summary>
		/// Null until the reward or failure event for the current show arrives. PlayVideo resets it
		/// so a result from an earlier show is not reused.
		/// </summary>
		private RewardVideoResultType? _lastVideoResult;

		#endregion

		#region MonoBehaviours

		/// <summary>
		/// Static, so the helper object is built once per process even when there are several
		/// adapter instances.
		/// </summary>
		private static GameObject _helperGameObject = null;

		#endregion

		#region Events

		public event Action<bool> VideoAvailabilityChanged;
		public event Action<IronSourcePlacement> IronSourceVideoRewarded;
		public event Action<IronSourceError> IronSourceVideoFailed;

		#endregion

		#region Setup

		public SupersonicVideoRewardAdapter(string appKey, string userId, float rewardTimeout, bool validate, IJellyLogger logger = null)
		{
			_logger = logger != null ? logger : new UnityLogger(DEFAULT_LOGGER_NAME);

			_appKey = appKey;
			_userId = userId;
			_rewardTimeout = rewardTimeout;
			_validateIntegration = validate;

			// InitializeAdapter already calls SetupIronSourceEventsObject first, so this second
			// call finds the object built and only logs a warning.
			InitializeAdapter();
			SetupIronSourceEventsObject();
		}
		#endregion

		#region Properties
		public bool IsEnabled { get; protected set; }

		public bool IsVideoAvailable { get; protected set; }

		public bool IsCurrentlyPlayingVideo { get; protected set; }

		#endregion

		#region IVideoRewardAdapter Functions
		public void PlayVideo(Action<RewardVideoResultType> callback)
		{
			// Rejects a show while no video is ready or one is still playing, answering at once
			// with a play error and leaving the stored callback untouched. IsVideoAvailable only
			// becomes true through the availability event subscribed in Enable, so every call
			// before Enable takes this path.
			if (!IsVideoAvailable || IsCurrentlyPlayingVideo)
			{
				if(callback != null)
				{
					callback(RewardVideoResultType.VideoPlayError);
				}
				return;
			}
			// Marks the show as in progress until HandlePostVideo clears it after the ad closes.
			IsCurrentlyPlayingVideo = true;
			_lastVideoResult = null;
			_callback = callback;
			IronSource.Agent.showRewardedVideo();
		}

		public void Enable()
		{
			if(IsEnabled)
			{
				_logger.Log("Adapter is already enabled.", LogLevelType.Warn);
				return;
			}

			// Enable and Disable add and remove the same eight subscriptions. The IsEnabled guard
			// keeps a second Enable from adding each handler twice.
			IronSourceEvents.onRewardedVideoAdClosedEvent += OnVideoAdClosed;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnVideoAvailabilityChanged;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += OnVideoRewarded;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnVideoFailed;

			SuperSonicPauseHelper.ApplicationFocused += OnAppResumed;
			SuperSonicPauseHelper.ApplicationUnpaused += OnAppResumed;

			SuperSonicPauseHelper.ApplicationUnfocused += OnAppPaused;
			SuperSonicPauseHelper.ApplicationPaused += OnAppPaused;

			IsEnabled = true;
		}

		public void Disable()
		{
			if(!IsEnabled)
			{
				_logger.Log("Adapter is already disabled.", LogLevelType.Warn);
				return;
			}

			IronSourceEvents.onRewardedVideoAdClosedEvent -= OnVideoAdClosed;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnVideoAvailabilityChanged;
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnVideoRewarded;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnVideoFailed;

			SuperSonicPauseHelper.ApplicationFocused -= OnAppResumed;
			SuperSonicPauseHelper.ApplicationUnpaused -= OnAppResumed;

			SuperSonicPauseHelper.ApplicationUnfocused -= OnAppPaused;
			SuperSonicPauseHelper.ApplicationPaused -= OnAppPaused;

			IsEnabled = false;
		}
		#endregion

		private void SetupIronSourceEventsObject()
		{
			if(_helperGameObject != null)
			{
				_logger.Log("IronSource helper game object is already setup.", LogLevelType.Warn);
				return;
			}

			var helperGameObject = new GameObject();

			// IronSourceEvents is added only when none exists in the scene, while
			// SuperSonicPauseHelper is always added.
			var ironSourceEventsComponent = MonoBehaviour.FindObjectOfType<IronSourceEvents>();
			if(ironSourceEventsComponent == null)
			{
				helperGameObject.AddComponent<IronSourceEvents>();
			}
			helperGameObject.AddComponent<SuperSonicPauseHelper>();
			
			MonoBehaviour.DontDestroyOnLoad(helperGameObject);
			// HideAndDontSave keeps the object out of the hierarchy and out of scene saves.
			helperGameObject.hideFlags = HideFlags.HideAndDontSave;
			_helperGameObject = helperGameObject;
		}
		
		private void OnAppPaused()
		{
			IronSource.Agent.onApplicationPause(true);
		}

		private void OnAppResumed()
		{
			IronSource.Agent.onApplicationPause(false);
		}

		private void OnVideoRewarded(IronSourcePlacement obj)
		{
			_lastVideoResult = RewardVideoResultType.VideoRewarded;
			IronSourceVideoRewarded.SafeInvoke(obj);
		}

		private void OnVideoFailed(IronSourceError IronSourceError)
		{
			_lastVideoResult = RewardVideoResultType.VideoPlayError;
			IronSourceVideoFailed.SafeInvoke(IronSourceError);
		}

		private void InitializeAdapter()
		{
			SetupIronSourceEventsObject();

			if(_validateIntegration)
			{
				IronSource.Agent.validateIntegration();
			}

			IronSource.Agent.init(_appKey);

			if(!_userId.IsNullOrEmpty())
			{
				IronSource.Agent.setUserId(_userId);
			}
		}

		private void OnVideoAvailabilityChanged(bool isAvailable)
		{
			IsVideoAvailable = isAvailable;

			VideoAvailabilityChanged.SafeInvoke(isAvailable);
		}

		/// <summary>
		/// The rewarded event can arrive after close. The result is settled in a coroutine on
		/// JellyMonoHelper, since this class is not a MonoBehaviour.
		/// </summary>
		private void OnVideoAdClosed()
		{
			// The time at close starts the clock for the reward timeout.
			JellyMonoHelper.HelperGameObject.StartCoroutine(HandlePostVideo(Time.time));
		}

		private IEnumerator HandlePostVideo(float videoEndTime)
		{
			// Waits one frame at a time. For example, with a 3-second timeout and a close at time
			// 20, a reward arriving at 21.5 gives VideoRewarded, while no event by 23 gives
			// VideoNotRewarded.
			while (!_lastVideoResult.HasValue && Time.time - videoEndTime < _rewardTimeout)
			{
				yield return null;
			}

			if (!_lastVideoResult.HasValue)
			{
				_lastVideoResult = RewardVideoResultType.VideoNotRewarded;
			}

			// Cleared before the callback, so a handler can start another show from within it.
			IsCurrentlyPlayingVideo = false;
			InvokeCallback(_lastVideoResult.Value);
		}

		private void InvokeCallback(RewardVideoResultType resultType)
		{
			// Cleared before the call so the caller is notified only once per show.
			var callback = _callback;
			_callback = null;
			callback.SafeInvoke(resultType);
		}
	}
}
