/*
 * Landing quest state: its price and the type of building landed on.
 */
using BoardKings.Building;
using BoardKings.Economy;

namespace BoardKings.Quests
{
    public class LandingQuest
    {
        public BKResource Price { get; set; }

        public BuildingType LandedBuildingType { get; set; }
    }
}
