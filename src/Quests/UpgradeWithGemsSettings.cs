/*
 * Holds settable values: a PLevel, a price percentage threshold and a maximum gem price.
 */
using UnityEngine;

namespace BoardKings.Quests
{
    public class UpgradeWithGemsSettings
    {
        public int PLevel { get; set; }
        public float PricePrecentageToAllowUpgrades { get; set; }
        public int MaximumGemPrice { get; set; }
    }
}
