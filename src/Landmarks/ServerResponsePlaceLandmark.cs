/*
 * Plain data for a server reply: nullable round income and maximum round income, an optional
 * next-collection Unix timestamp with its interval in seconds, and an array of new quest upgrade
 * data.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
    public class ServerResponsePlaceLandmark : BaseServerResponse
    {
        public BKResource? RoundIncome { get; set; }
        public BKResource? MaxRoundIncome { get; set; }

        public long? NextCollectionUnixTimestamp { get; set; }
        public int CollectionIntervalInSeconds { get; set; }

        public BuildingUpgradeData[] NewQuests { get; set; }
    }
}
