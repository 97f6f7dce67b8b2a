/*
 * A serializable bag of economy tuning values that implements IEconomyData. EconomyModel receives
 * one through Initialize and reads it through forwarding properties. Every property is a plain
 * auto-property with no validation.
 */
using System;

namespace BoardKings.Economy
{
    [Serializable]
    public class EconomyData : IEconomyData
    {
        public EconomyData() { }

        public BKResource BaseStep { get; set; }
        public int BasePassByBonus { get; set; }
        public int BaseLandBonus { get; set; }
        public float PassByAdditionPerUpgrade { get; set; }
        /// <summary>
        /// In EconomyModel.GetLandCashBonus this fraction is added to BaseLandBonus once for each
        /// level above 1, and the result is floored to whole cash.
        /// </summary>
        public float LandAdditionPerUpgrade { get; set; }
        public int KeysIncomeByGoTile { get; set; }
        public int KeysIncomeByLandingOnGoTile { get; set; }
        public float EnergyRefillTickDurationInSeconds { get; set; }
        public int MaxPlayerEnergy { get; set; }

        /// <summary>
        /// Stored as a byte, so the value is limited to 0 through 255.
        /// </summary>
        public byte MingleDestroyAmount { get; set; }

        public float MingleDamagePercent { get; set; }
        public float MingleTakeOverPercent { get; set; }

        public float MingleCashPercent { get; set; }
        public float MingleKeysPercent { get; set; }
        public int MingleCashTileIncome { get; set; }
        public int MingleKeyTileIncome { get; set; }
        public int MingleDamageBonus { get; set; }

        public byte MingleDestroyByDamageFactor { get; set; }

        public float RemoteBoardKeyStealPercent { get; set; }

        public float SimulationBuildingAmountBuyPerSession { get; set; }
        public float SimulationBuildingPriceVariationPercent { get; set; }

        public BKResource StartingJailFine { get; set; }
        public float JailFineReductionRatioForEachRoll { get; set; }

        public int GatchaSlots { get; set; }
        public int GatchaSlotDepth { get; set; }

        public int ThemeCount { get; set; }
        public int AvatarsPerThemeCount { get; set; }
        public int DicePerThemeCount { get; set; }

        /// <summary>
        /// Multiplied by a building's level in EconomyModel.GetScoreGainedBySingleBuilding.
        /// </summary>
        public int BaseBuildingScore { get; set; }

        public int RollsToUnlockSteal { get; set; }
    }
}
