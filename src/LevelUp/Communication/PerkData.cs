/*
 * Describes one offered level-up perk; for one-time resources, Amount and ItemType give what the
 * reward indication shows.
 */
using BoardKings.Economy;

namespace BoardKings.LevelUp.Communication
{
    public class PerkData
    {
        public string BuyToken { get; set; }
        public UpgradePerkType PerkType { get; set; }
        public long Amount { get; set; }
        public int? RefillEnergy { get; set; }
        public bool RefillEnergyToMax { get; set; }
        public PurchaseItemType ItemType { get; set; }
    }
}
