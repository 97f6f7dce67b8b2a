/*
 * A video reward adapter that is always off. Every state property reports false and Enable and
 * Disable do nothing. PlayVideo answers at once with a play error, so callers still get a result.
 */
using System;
using MideRel.Extensions;

// ReSharper disable once CheckNamespace
namespace MideRel.VideoReward.Adapters.Disabled
{
	public class DisabledVideoRewardAdapter : IVideoRewardAdapter
	{
		#region Events
		public event Action<bool> VideoAvailabilityChanged;
		#endregion

		#region Properties
		public bool IsEnabled
		{
			get { return false; }
		}

		public bool IsVideoAvailable
		{
			get { return false; }
		}

		public bool IsCurrentlyPlayingVideo
		{
			get { return false; }
		}

		#endregion

		#region IVideoRewardAdapter functions

		public void PlayVideo(Action<RewardVideoResultType> callback)
		{
			callback.SafeInvoke(RewardVideoResultType.VideoPlayError);
		}

		public void Enable()
		{
		}

		public void Disable()
		{
		}
		#endregion
	}
}
