/*
 * Remote configuration service that returns a fixed set of economy values instead of fetched ones.
 * The data is built into a static field on the first request. The same instance is returned on
 * every later call, whether from this service or from the static GenerateMockEconomyData, so any
 * change made to it is seen by every caller.
 */
using BoardKings.Economy;

namespace BoardKings.Game.RemoteConfiguration
{
    public class MockRemoteConfigurationService : IRemoteConfigurationService
    {
        private static EconomyData _mockData = null;
        
        public IEconomyData GetEconomyConfiguration()
        {
            return GenerateMockEconomyData();
        }

        public static EconomyData GenerateMockEconomyData()
        {
            if (_mockData == null)
            {
                // EnergyRefillTickDurationInSeconds of 960 is 16 minutes per tick, and the mingle
                // cash and keys shares of 0.7 and 0.3 add up to 1.
                _mockData = new EconomyData
                {
                    BaseStep = new BKResource {Cash = 150}, // Must be a bigger value than 0.
                    BaseLandBonus = 50,
                    BasePassByBonus = 50,
                    PassByAdditionPerUpgrade = 0.1f,
                    LandAdditionPerUpgrade = 0.1f,
                    KeysIncomeByGoTile = 5,
                    KeysIncomeByLandingOnGoTile = 10,
                    EnergyRefillTickDurationInSeconds = 960,
                    MaxPlayerEnergy = 30,
                    MingleDestroyAmount = 1,
                    MingleCashPercent = 0.7f,
                    MingleKeysPercent = 0.3f,
                    MingleDamageBonus = 5000,
                    MingleDestroyByDamageFactor = 2,
                    MingleCashTileIncome = 1000,
                    MingleKeyTileIncome = 10,
                    SimulationBuildingAmountBuyPerSession = 5000,
                    SimulationBuildingPriceVariationPercent = 0.35f,
                    MingleDamagePercent = 0.18f,
                    MingleTakeOverPercent = 0.18f,
                    RemoteBoardKeyStealPercent = 0.5f,
                    StartingJailFine = new BKResource{Keys = 20},
                    JailFineReductionRatioForEachRoll = 0.1f,
                    GatchaSlots = 9,
                    GatchaSlotDepth = 3,
                    ThemeCount = 4,
                    AvatarsPerThemeCount = 5,
                    DicePerThemeCount = 1,
                    BaseBuildingScore = 5,
                    RollsToUnlockSteal = 10,
                };
            }
            return _mockData;
        }
    }
}
