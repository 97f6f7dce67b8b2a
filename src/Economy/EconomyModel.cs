/*
 * Exposes the economy tuning values held by the IEconomyData passed to Initialize and derives
 * per-building cash and score from them. Nearly every IEconomyData property reads straight through
 * to the wrapped object. Initialize must therefore run before any of them, or the bonus or score
 * methods, reach the field, or the null reference throws. A later Initialize swaps all forwarded
 * values at once.
 */
using BoardKings.Building;
using BoardKings.Board;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Logs;
using strange.extensions.injector.api;
using UnityEngine;

namespace BoardKings.Economy
{
    public class EconomyModel : IEconomyData, IEconomyModel
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        /// <summary>
        /// The wrapped tuning data, assigned only by Initialize.
        /// </summary>
        private IEconomyData _economy;

        public EconomyModel()
        {
        }

        public void Initialize(IEconomyData economyData)
        {
            _economy = economyData;
        }

        public BKResource GetLandCashBonus(BuildingData buildingData)
        {
            // Returns Zero for buildings at level 0 or below, for damaged ones, and for types that
            // BuildingUtils reports as neither house nor dependency; none of these touch the
            // wrapped data.
            if (buildingData.Level <= 0 || buildingData.IsDamaged || (!BuildingUtils.IsHouse(buildingData.Type) && !BuildingUtils.IsDependency(buildingData.Type)))
            {
                return BKResource.Zero;
            }

            // Only Cash is set. The bonus is BaseLandBonus scaled by one plus
            // LandAdditionPerUpgrade for each level above 1, then floored. With base 100 and
            // addition 0.5, level 3 gives 100 × (1 + 2 × 0.5) = 200, and level 1 gives exactly
            // 100.
            return new BKResource
            {
                Cash = Mathf.FloorToInt(_economy.BaseLandBonus * (1 + (buildingData.Level - 1) * _economy.LandAdditionPerUpgrade))
            };
        }

        public int GetScoreGainedBySingleBuilding(int buildingLevel)
        {
            // Linear in level through the forwarded BaseBuildingScore: a score of 50 at level 3
            // gives 150.
            return BaseBuildingScore * buildingLevel;
        }

        private int MockGetBoardTileCountForTownHallLevel(int townHallLevel)
        {
            // Levels 1 to 4 map to fixed counts. Any other level, including 0, negatives or
            // anything above 4, returns 40.
            switch (townHallLevel)
            {
                case 1: return 20;
                case 2: return 24;
                case 3: return 32;
                case 4: return 40;
            }
            return 40;
        }

        #region IEconomyData
        public BKResource BaseStep { get { return _economy.BaseStep; } }
        public int BasePassByBonus { get { return _economy.BasePassByBonus; } }
        public int BaseLandBonus { get { return _economy.BaseLandBonus; } }
        public float PassByAdditionPerUpgrade { get { return _economy.PassByAdditionPerUpgrade; } }
        public float LandAdditionPerUpgrade { get { return _economy.LandAdditionPerUpgrade; } }
        public int KeysIncomeByGoTile { get { return _economy.KeysIncomeByGoTile; } }
        /// <summary>
        /// Unlike its neighbours, this is an auto-property with its own storage, starting at 0; it
        /// does not read the wrapped data's value.
        /// </summary>
        public int KeysIncomeByLandingOnGoTile { get; set; }
        public float EnergyRefillTickDurationInSeconds { get { return _economy.EnergyRefillTickDurationInSeconds; } }
        public int MaxPlayerEnergy { get { return _economy.MaxPlayerEnergy; } }

        public float MingleDamagePercent { get { return _economy.MingleDamagePercent; } }
        public float MingleTakeOverPercent { get { return _economy.MingleTakeOverPercent; } }
        public float MingleCashPercent { get { return _economy.MingleCashPercent; } }
        public float MingleKeysPercent { get { return _economy.MingleKeysPercent; } }
        public int MingleCashTileIncome { get { return _economy.MingleCashTileIncome; } }
        public int MingleKeyTileIncome { get { return _economy.MingleKeyTileIncome; } }
        public int MingleDamageBonus { get { return _economy.MingleDamageBonus; } }

        public byte MingleDestroyByDamageFactor { get { return _economy.MingleDestroyByDamageFactor; } }

        public float RemoteBoardKeyStealPercent { get { return _economy.RemoteBoardKeyStealPercent; } }

        public float SimulationBuildingAmountBuyPerSession { get { return _economy.SimulationBuildingAmountBuyPerSession; } }
        public float SimulationBuildingPriceVariationPercent { get { return _economy.SimulationBuildingPriceVariationPercent; } }

        public BKResource StartingJailFine { get { return _economy.StartingJailFine; } }
        public float JailFineReductionRatioForEachRoll { get { return _economy.JailFineReductionRatioForEachRoll; } }

        public int GatchaSlots { get { return _economy.GatchaSlots; } }
        public int GatchaSlotDepth { get { return _economy.GatchaSlotDepth; } }
        public int ThemeCount { get { return _economy.ThemeCount; } }
        public byte MingleDestroyAmount { get { return _economy.MingleDestroyAmount; } }
        public int BaseBuildingScore { get { return _economy.BaseBuildingScore; } }
        public int RollsToUnlockSteal { get { return _economy.RollsToUnlockSteal; } }
        #endregion
    }
}
