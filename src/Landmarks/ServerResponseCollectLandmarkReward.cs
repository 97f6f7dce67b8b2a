using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
    /// <summary>
    /// Reply to a reward collection; the resource fields it carries come from the base response.
    /// </summary>
    public class ServerResponseCollectLandmarkReward : BaseServerPlayerResourceResponse
    {
        /// <summary>
        /// The timestamp of the reward's next reward collection refresh.
        /// </summary>
        public long? NextCollectionUnixTimestamp { get; set; }
        /// <summary>
        /// Null when the reply carries no new position.
        /// </summary>
        public byte? NewCopPosition { get; set; }
        /// <summary>
        /// Kept non-nullable, so an absent value reads as zero.
        /// </summary>
        public int CollectionIntervalInSeconds { get; set; }
    }
}
