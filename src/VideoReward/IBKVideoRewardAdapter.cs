using System;
using MideRel.Logs;
using MideRel.VideoReward;
using Timer = BoardKings.Timing.Timer.Timer;

namespace BoardKings.VideoReward
{
    /// <summary>
    /// The game's reward video adapter: the platform adapter plus a local stock of videos that a
    /// timer refills.
    /// </summary>
    public interface IBKVideoRewardAdapter
    {
        event Action<bool> VideoAvailabilityChanged;
        event Action<int> AvailableVideoCountUpdated;

        bool IsEnabled { get; }
        bool IsVideoAvailable { get; }
        bool InternalAdapterVideosAvailable { get; }
        int MaxAvailableVideos { get; }
        int AvailableVideoCount { get; }
        TimeSpan TimeToNextVideoGain { get; }

        void InitializeAndEnable(string playerId, int availableVideoCount, int maxAvailableVideos, Timer gainTimer,
            int videoGainAmount, IJellyLogger logger = null);
        void PlayVideo(Action<RewardVideoResultType> onVideoEnded);
    }
}
