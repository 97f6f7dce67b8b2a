/*
 * Economy data initialized from another IEconomyData, adding a land cash bonus per building and a
 * score per building level.
 */
using BoardKings.Building;

namespace BoardKings.Economy
{
    public interface IEconomyModel : IEconomyData
    {
        void Initialize(IEconomyData economyData);
        BKResource GetLandCashBonus(BuildingData buildingData);

        int GetScoreGainedBySingleBuilding(int buildingLevel);
    }
}
