/*
 * Reply data built on the player-resource response base, adding nullable round income and maximum
 * round income plus an array of new quest upgrade data.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
    public class ServerResponseRemoveLandmark : BaseServerPlayerResourceResponse
    {
        public BKResource? RoundIncome { get; set; }
        public BKResource? MaxRoundIncome { get; set; }

        public BuildingUpgradeData[] NewQuests { get; set; }
    }
}
