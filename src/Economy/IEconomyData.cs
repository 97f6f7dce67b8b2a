/*
 * Tuning values for the game economy: base step reward, pass-by and land bonuses with per-upgrade
 * additions, keys from the go tile, energy refill tick and cap, the Mingle destroy, damage,
 * takeover, cash and keys settings, remote key steal share, simulation pricing, jail fine with its
 * per-roll reduction, gatcha slots, theme count, base building score and rolls to unlock stealing.
 * All are read-only except KeysIncomeByLandingOnGoTile, which has a setter.
 */
namespace BoardKings.Economy
{
    public interface IEconomyData
    {
        BKResource BaseStep { get; }

        int BasePassByBonus { get; }
        int BaseLandBonus { get; }

        float PassByAdditionPerUpgrade { get; }
        float LandAdditionPerUpgrade { get; }

        int KeysIncomeByGoTile { get; }
        int KeysIncomeByLandingOnGoTile { get; set; }

        float EnergyRefillTickDurationInSeconds { get; }
        int MaxPlayerEnergy { get; }

        byte MingleDestroyAmount { get; }
        float MingleDamagePercent { get; }
        float MingleTakeOverPercent { get; }
        float MingleCashPercent { get; }
        float MingleKeysPercent { get; }
        int MingleCashTileIncome { get; }
        int MingleKeyTileIncome { get; }
        int MingleDamageBonus { get; }
        byte MingleDestroyByDamageFactor { get; }
        float RemoteBoardKeyStealPercent { get; }

        float SimulationBuildingAmountBuyPerSession { get; }
        float SimulationBuildingPriceVariationPercent { get; }

        BKResource StartingJailFine { get; }
        float JailFineReductionRatioForEachRoll { get; }

        int GatchaSlots { get; }
        int GatchaSlotDepth { get; }

        int ThemeCount { get; }
        int BaseBuildingScore { get; }

        int RollsToUnlockSteal { get; }
    }
}
