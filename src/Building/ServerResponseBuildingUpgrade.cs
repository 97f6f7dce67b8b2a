/*
 * Server reply to a building upgrade. It carries the new building state, the score, quests, board
 * and shop changes, and a range of optional values. Nullable members may be absent from a reply.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LevelUp.Communication;
using BoardKings.Shop;

namespace BoardKings.Building
{
    public class ServerResponseBuildingUpgrade : BaseServerPlayerResourceResponse
    {
        public BuildingData NewBuildingData { get; set; }

        public byte BuildingIndex { get; set; }

        public List<BuildingUpgradeData> NewQuests { get; set; }

        public List<int> LocalQuestItemTiles { get; set; }

        public int Score { get; set; }

        public BoardData BoardExpansionState { get; set; }

        public int PLevel { get; set; }

        public byte? NewPlayerTilePosition { get; set; }

        public int BoardOwnerScoreDelta { get; set; }

        public PremiumShopData CurrentPremiumShop { get; set; }

        public int? MaxEnergy { get; set; }

        public Dictionary<string, object> AnalyticsProperties { get; set; }

        public bool EndGameReached { get; set; }

        public List<byte> ThemeSelectionList { get; set; }
        public byte? CurrentSkinId { get; set; }
        public bool IsSelectionRefreshable { get; set; }
        public BKResource RefreshPrice { get; set; }
        public int? NextThemeUnlockScore { get; set; }

        public bool RateUsShowPopup { get; set; }
        public bool RateUsSkipThankYou { get; set; }
        public byte RateUsNumberOfStarsForThankYou { get; set; }

        public BKResource? RoundIncome { get; set; }
        public BKResource? MaxRoundIncome { get; set; }
        public byte? LandmarksCap { get; set; }

        public int? NextLandmarksCapScore { get; set; }

        public byte? NumberOfNewBunnies { get; set; }
        public int? NextBunnyScore { get; set; }
        public bool? ShowLandmarkIcon { get; set; }

        public UpgradePerkPopupData UpgradePerkPopupData { get; set; }

        public long? NextCollectionUnixTimestamp { get; set; }

        public int CollectionIntervalInSeconds { get; set; }

        /// <summary>
        /// Without NewBuildingData, only the base text is returned. Otherwise the id, level, cash,
        /// keys and score are appended, for example " BuildingId:3 BuildingLevel:2 ...
        /// PlayerScore:120".
        /// </summary>
        public override string ToString()
        {
            var currentString = base.ToString();
            if (NewBuildingData == null)
                return currentString;

            return currentString + " BuildingId:" + BuildingIndex + " BuildingLevel:" +
                   NewBuildingData.Level + " PlayerCash:" + CurrentResources.Cash.ToString() + " PlayerKeys:" + CurrentResources.Keys.ToString() + " PlayerScore:" + Score;
        }

    }
}
