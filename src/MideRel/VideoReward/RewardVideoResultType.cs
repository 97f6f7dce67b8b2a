/*
 * Outcome handed to the callback of a rewarded-video PlayVideo call.
 */
namespace MideRel.VideoReward
{
	public enum RewardVideoResultType
	{
		VideoRewarded,
		VideoNotRewarded,
		VideoPlayError
	}
}
