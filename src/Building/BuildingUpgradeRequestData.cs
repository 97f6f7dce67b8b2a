using BoardKings.Economy;

namespace BoardKings.Building
{
    /// <summary>
    /// POCO containing information about the request that's currently being fired
    /// </summary>
    public class BuildingUpgradeRequestData
    {
        /// <summary>
        /// Declared as the base quest type, so it may hold quest data other than
        /// BuildingUpgradeData.
        /// </summary>
        public BaseQuestData BuildingUpgradeData;
        /// <summary>
        /// When a pig is being repaired
        /// If a house or island is being repaired/upgraded
        /// If a house build was completed
        /// If a destruction was started
        /// If a destruction was completed
        /// </summary>
        public BKResource VisualPrice;

        /// <summary>
        /// Where the initial request was fired from (Quest windows = true)
        /// </summary>
        public bool IsFiredFromQuestMenu;

        /// <summary>
        /// The fill to which the visual crane meter will fill to before animating back down
        /// This as null when treatment allows a direct jump to the desired state
        /// It's specific when treatment says we fill to a certain state, then fill back up to 95% and wait for the response to finish
        /// </summary>
        public int? FillerPercent;
    }
}
