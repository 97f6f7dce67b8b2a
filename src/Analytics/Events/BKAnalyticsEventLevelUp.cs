/*
 * Records a level-up as LevelUp. It holds the upgraded building mapped to a reward category, the
 * chosen and the skipped perk, whether a multiplier was unlocked, the original coin price, and the
 * coins and gems actually paid.
 */
using BoardKings.LevelUp.Communication;
using BoardKings.Economy;
using System.ComponentModel;
using BoardKings.Building;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLevelUp : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLevelUp(BuildingType? upgradeBuildingType, PerkData selectedPerk, PerkData otherPerk, bool unlockedMultiplier, long originalCoinsPrice, long coinsPaid, int gemsPaid) : base("LevelUp")
        {
            LevelUpType levelUpType = GetLevelUpType(upgradeBuildingType);

            LevelUpType = levelUpType.ToString();
            OriginalPriceCoins = originalCoinsPrice;
            PriceCoins = coinsPaid;
            PriceGems = gemsPaid;

            // A missing selected perk leaves ItemType null and ItemAmount at 0. A missing other
            // perk leaves OtherItem null.
            if (selectedPerk != null)
            {
                ItemType = AnalyticsUtils.PerkTypeToAnalyticsString(selectedPerk.PerkType, selectedPerk.ItemType);
                ItemAmount = selectedPerk.Amount;
            }

            if (otherPerk != null)
            {
                OtherItem = AnalyticsUtils.PerkTypeToAnalyticsString(otherPerk.PerkType, otherPerk.ItemType);
            }

            // MultiplierAdded is nullable and is only ever set to true, so a level-up without a
            // new multiplier reports null rather than false.
            if (unlockedMultiplier)
            {
                MultiplierAdded = true;
            }

            // This is true only when the upgraded building is TownHall. A null building compares
            // unequal, so it yields false.
            CompletedBoardLevel = upgradeBuildingType == BuildingType.TownHall && upgradeBuildingType != null;
        }

        /// <summary>
        /// Maps the building to a reward category: Airport to Rolls, PiggyBank to Coins, Police to
        /// Police, TownHall to Gems, and null or any other building to None. The enum is qualified
        /// with the Analytics namespace because the string property LevelUpType shares its name.
        /// </summary>
        private LevelUpType GetLevelUpType(BuildingType? upgradeBuildingType)
        {
            if (!upgradeBuildingType.HasValue)
            {
                return Analytics.LevelUpType.None;
            }

            switch (upgradeBuildingType.Value)
            {
                case BuildingType.Airport:
                    return Analytics.LevelUpType.Rolls;
                case BuildingType.PiggyBank:
                    return Analytics.LevelUpType.Coins;
                case BuildingType.Police:
                    return Analytics.LevelUpType.Police;
                case BuildingType.TownHall:
                    return Analytics.LevelUpType.Gems;
                default:
                    return Analytics.LevelUpType.None;
            }
        }

        public string LevelUpType { get; private set; }

        [DefaultValue(false)]
        public bool CompletedBoardLevel { get; private set; }

        [DefaultValue(null)]
        public string ItemType { get; private set; }

        [DefaultValue(0)]
        public long ItemAmount { get; private set; }

        [DefaultValue(null)]
        public string OtherItem { get; private set; }

        public bool? MultiplierAdded { get; private set; }

        public long OriginalPriceCoins { get; private set; }

        [DefaultValue(0)]
        public long PriceCoins { get; private set; }

        [DefaultValue(0)]
        public int PriceGems { get; private set; }
    }
}
