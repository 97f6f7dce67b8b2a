
/*
 * Settable values for the video cap, the refill amount and the refill time in seconds.
 */
namespace BoardKings.VideoReward
{
    public class VideoRewardsSettings
    {
        public int MaxVideoAmount { get; set; }

        public int VideoRefillAmount { get; set; }

        public int VideoRefillDurationInSeconds { get; set; }
    }
}
