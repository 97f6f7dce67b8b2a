using System.Collections.Generic;

namespace BoardKings.LevelUp.Communication
{
    /// <summary>
    /// Holds the data of perks that can be shown to the player, when showing the popup.
    /// </summary>
    public class UpgradePerkPopupData
    {
        /// <summary>
        /// The options offered in the level-up popup.
        /// </summary>
        public List<PerkData> Perks { get; set; }
    }
}
