using System;

namespace MideRel.VideoReward.Adapters
{
	/// <summary>
	/// A rewarded-video service: whether a video can be shown now, and playing one with its result.
	/// </summary>
	public interface IVideoRewardAdapter
	{
		event Action<bool> VideoAvailabilityChanged;

		bool IsEnabled { get; }
		bool IsVideoAvailable { get; }
		bool IsCurrentlyPlayingVideo { get; }

		void PlayVideo(Action<RewardVideoResultType> callback);
		void Enable();
		void Disable();
	}
}
