/*
 * Holds quick recovery timing and pricing: seconds per level, a flat price per level and a base
 * price.
 */
using BoardKings.Economy;

namespace BoardKings.Building.Communication
{
    public class BuildingFormula
    {
        public int QuickRecoverySecondsPerLevel { get; set; }
        public BKResource QuickRecoveryFlatPricePerLevel { get; set; }
        public BKResource QuickRecoveryBasePrice { get; set; }
    }
}
