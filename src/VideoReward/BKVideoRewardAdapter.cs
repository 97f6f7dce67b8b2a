/*
 * Wraps a platform video adapter built by the configuration and adds a local quota on top of it. A
 * video counts as available only when the inner adapter is enabled and has a video and the quota
 * is above zero. Watching a video spends one unit, and ticks of a gain timer add units back up to
 * a maximum. InitializeAndEnable must supply the inner adapter and the timer before Enable,
 * Disable or PlayVideo can run. Count changes raise AvailableVideoCountUpdated and then
 * VideoAvailabilityChanged, and the inner adapter's availability changes are passed on through
 * VideoAvailabilityChanged.
 */
using BoardKings.Timing.Timer;
using BoardKings.VideoReward.Communication;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using MideRel.VideoReward;
using MideRel.VideoReward.Adapters;
using MideRel.VideoReward.Adapters.Disabled;
using MideRel.VideoReward.Adapters.SupersonicVideo;
using System;
using UnityEngine;

using Timer = BoardKings.Timing.Timer.Timer;

namespace BoardKings.VideoReward
{
    public class BKVideoRewardAdapter : IVideoRewardAdapter, IBKVideoRewardAdapter
    {
        readonly BKVideoRewardConfiguration _configuration;
        IVideoRewardAdapter _internalAdapter;
        int _availableVideoCount;
        int _maxAvailableVideos;
        int _videoGainAmount;
        Timer _videoGainTimer;
        
        public BKVideoRewardAdapter(BKVideoRewardConfiguration configuration)
        {
            _configuration = configuration;
        }

        #region ADAPTER:Imlpementation

        public event Action<bool>       VideoAvailabilityChanged;
        public event Action<int>        AvailableVideoCountUpdated;

        public bool IsEnabled { get { return _internalAdapter != null && _internalAdapter.IsEnabled; } }

        public bool IsVideoAvailable { get { return CanPlayVideo; } }

        //IBKVideoRewardAdapter

        public int MaxAvailableVideos { get { return _maxAvailableVideos; } }

        /// <summary>
        /// Reports zero whenever a video cannot be played, even if the stored quota is higher.
        /// </summary>
        public int AvailableVideoCount { get { return CanPlayVideo ? _availableVideoCount : 0; } }

        //IBKVideoRewardAdapter
        
        public bool IsCurrentlyPlayingVideo { get { return _internalAdapter != null && _internalAdapter.IsCurrentlyPlayingVideo; } }
        public bool InternalAdapterVideosAvailable { get { return _internalAdapter != null && _internalAdapter.IsVideoAvailable; } }
        
        protected bool CanPlayVideo { get {  return _internalAdapter != null &&
                                                    _internalAdapter.IsVideoAvailable && 
                                                    _availableVideoCount > 0 && 
                                                    IsEnabled; } }

        //IBKVideoRewardAdapter
        public TimeSpan TimeToNextVideoGain { get { return _availableVideoCount == _maxAvailableVideos ? TimeSpan.Zero : _videoGainTimer.TimeToNextTick; } }

        #endregion
        #region IBKVideoRewardAdapter

        /// <summary>
        /// Fields are set before the count update because the raised events read
        /// AvailableVideoCount and IsVideoAvailable, which consult the inner adapter; Enable then
        /// needs both the timer and the inner adapter.
        /// </summary>
        public void InitializeAndEnable(string playerId, 
                                        int availableVideoCount,
                                        int maxAvailableVideos,
                                        Timer gainTimer,
                                        int videoGainAmount,
                                        IJellyLogger logger = null)
        {
            _videoGainAmount = videoGainAmount;
            _maxAvailableVideos = maxAvailableVideos;
            _videoGainTimer = gainTimer;
            _internalAdapter = _configuration.InstantiateVideoRewardAdapter(playerId, logger);
            UpdateAvailableVideoCount(availableVideoCount);
            Enable();
        }

        public void UpdateAvailableVideoCount(int newCount)
        {
            _availableVideoCount = newCount;
            AvailableVideoCountUpdated.SafeInvoke(AvailableVideoCount);
            ReportVideoAvailabilityChanged();
        }

        /// <summary>
        /// Checks only the inner adapter's availability, not the quota; when the inner adapter has
        /// no video, nothing plays and onVideoEnded is not called. The quota is updated before the
        /// caller's callback runs.
        /// </summary>
        public void PlayVideo(Action<RewardVideoResultType> onVideoEnded)
        {
            ThrowIfNotInitialized();
            if (_internalAdapter.IsVideoAvailable)
            {
               _internalAdapter.PlayVideo(result =>
               {
                   OnVideoWatched(result);
                   if (onVideoEnded != null)
                   {
                       onVideoEnded(result);
                   }
               });
            }
        }

        #endregion
        #region ADAPTER:Logic

        /// <summary>
        /// Each call adds another timer subscription and another availability subscription, so
        /// calls should alternate with Disable; the last step pushes the current availability to
        /// listeners.
        /// </summary>
        public void Enable()
        {
            ThrowIfNotInitialized();
            _videoGainTimer.TimerTickOccured += OnVideoGainTimerTickOccured;
            _internalAdapter.Enable();
            _internalAdapter.VideoAvailabilityChanged += OnInternalAdapterVideoAvailabilityChanged;
            OnInternalAdapterVideoAvailabilityChanged(_internalAdapter.IsVideoAvailable);
        }

        /// <summary>
        /// After detaching, availability is reported again; the value sent is computed from current
        /// state, not from the false argument.
        /// </summary>
        public void Disable()
        {
            _videoGainTimer.TimerTickOccured -= OnVideoGainTimerTickOccured;
            ThrowIfNotInitialized();
            _internalAdapter.VideoAvailabilityChanged -= OnInternalAdapterVideoAvailabilityChanged;
            _internalAdapter.Disable();
            OnInternalAdapterVideoAvailabilityChanged(false);
        }

        #endregion
        #region INTERNAL HANDLES

        /// <summary>
        /// Spends one unit for every result, errors included. A rewarded watch made at or above the
        /// cap restarts the gain timer's base at the current UTC time; for example, at 5 of 5 the
        /// count drops to 4 and gains are counted from that moment.
        /// </summary>
        void OnVideoWatched(RewardVideoResultType resultType)
        {
            if (resultType == RewardVideoResultType.VideoRewarded && _availableVideoCount >= _maxAvailableVideos)
            {
                _videoGainTimer.ResetBase(DateTime.UtcNow);
            }
            
            UpdateAvailableVideoCount(_availableVideoCount - 1);
        }

        void OnVideoGainTimerTickOccured()
        {
            // Example: 3 elapsed cycles with a gain of 2 give 6; with 1 available and a maximum of
            // 5, the count becomes min(5, 7) = 5. The cap is the larger of the current count and
            // the maximum, so a tick never lowers a count that is already above the maximum.
            int potentialVideoGainAmount = _videoGainTimer.CyclesSinceBase * _videoGainAmount;
            if (potentialVideoGainAmount > 0)
            {
                int maximumAllowedVideoGainAmount = Math.Max(_availableVideoCount, _maxAvailableVideos);
                _availableVideoCount = Math.Min(maximumAllowedVideoGainAmount, _availableVideoCount + potentialVideoGainAmount);
                // Cycles are cleared only after a positive gain is applied, so ticks that yield no
                // gain let cycles keep adding up.
                _videoGainTimer.ResetCycleCount();
                UpdateAvailableVideoCount(_availableVideoCount);
            }
        }

        void OnInternalAdapterVideoAvailabilityChanged(bool value)
        {
            ReportVideoAvailabilityChanged();
        }

        void ReportVideoAvailabilityChanged()
        {
            VideoAvailabilityChanged.SafeInvoke(IsVideoAvailable);
        }

        void ThrowIfNotInitialized()
        {
            if(_internalAdapter == null)
            {
                throw new InvalidOperationException("Internal video adapter was not initialized");
            }
        }

        #endregion
    }
}
