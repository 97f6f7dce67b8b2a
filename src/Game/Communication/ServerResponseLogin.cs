/*
 * Data the server returns on login, deserialized into one object: session key and timestamp, the
 * board, player data and metadata, remote board details, shop, vending machine, theme, landmark,
 * tournament, challenge, multiplier and layout state, and analytics properties. It adds nothing
 * beyond BaseServerResponse but these members and a ToString summary.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Gatcha;
using BoardKings.LayoutGame;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Multipliers;
using BoardKings.Navigation;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Progression.Communication;
using BoardKings.Quests;
using BoardKings.Shop;
using BoardKings.Challenge.Data;
using BoardKings.Tournament.Data;

namespace BoardKings.Game.Communication
{
	public class ServerResponseLogin : BaseServerResponse
	{
		/// <summary>
		/// Only Quests starts as an empty list, so it can be iterated when the reply leaves it out;
		/// every other collection stays null until set.
		/// </summary>
		public ServerResponseLogin()
			: base()
		{
			Quests = new List<BuildingUpgradeData>();
		}

		public string Key { get; set; }
		public long ServerTimestamp { get; set; }

		public PromotionPopupData[] PromotionalPopups { get; set; }
		public NavigationOffer NavigationOffer { get; set; }
		public InviteMetaData InviteMetaData { get; set; }
		public FriendshipPrizeData FriendshipPrizeData { get; set; }

        /// <summary>
        /// Nullable, so a missing value reads as null and stays distinct from false.
        /// </summary>
        public bool? ShowFriendIcon { get; set; }
        public bool? ShowLandmarkIcon { get; set; }

        /// <summary>
        /// Marked Obsolete, so any use of this public field is flagged at build time.
        /// </summary>
        [Obsolete]
		public DateTime ServerTime;
		public LandingQuest LandingQuest;
		public BoardData Board { get; set; }

		public PlayerData Player { get; set; }
        public PlayerMetaData MetaData { get; set; }
		public EnergySettings CurrentEnergySettings { get; set; }

		public List<BuildingUpgradeData> Quests { get; set; }

		public MinglePlayer RemoteBoardOwner { get; set; }
		public int? RemotePlayerDice { get; set; }

		public List<RemotePathTileData> RemoteBoardTileData { get; set; }

		public List<int> LocalQuestItemTiles { get; set; }
		public List<int> MingleQuestItemTiles { get; set; }

		public int HighestPlayerScore { get; set; }
        public LoginSettingsData CurrentSettings { get; set; }

        public MinglePlayer CarrotKingPlayer { get; set; }
        public int RollsToUnlockKing { get; set; }
        /// <summary>
        /// Json.NET writes and reads byte[] as one Base64 string, unlike the List&lt;byte&gt;
        /// ThemeSelectionList, which is a JSON number array; changing either type changes the
        /// expected wire format.
        /// </summary>
        public byte[] CarrotKingSkins { get; set; }

        /// <summary>
        /// Nullable, so null means the reply carried no login reward value.
        /// </summary>
        public BKResource? LoginRewards { get; set; }
        public int SessionNumber { get; set; }
        public int TravelNumber { get; set; }

        public string ForbiddenWords { get; set; }
        public string NameRegex { get; set; }

        public List<BasePlayer> PlayersInTutorial { get; set; }
        public List<BasePlayer> FriendsLeaderBoard { get; set; }

        public Dictionary<string, BKResource> PassByBonuses { get; set; }
        public PremiumShopData CurrentPremiumShop { get; set; }

        public BoardData OwnedBoard { get; set; }

        /// <summary>
        /// Values are typed object, so their runtime types are whatever the JSON deserializer
        /// produces for each value.
        /// </summary>
        public Dictionary<string, object> AnalyticsProperties { get; set; }
        public Dictionary<string, object> SessionStartAnalyticsProperties { get; set; }

        public int TwitterPopupGemsReward { get; set; }
        public string TwitterPostUrl { get; set; }
        public string TwitterPostText { get; set; }

        public VendingMachineState VendingMachineState { get; set; }
		public bool IsAbleToClickOnVendingMachine { get; set; }
        public bool IsFirstBoxPriceAllowed { get; set; }

        public List<byte> ThemeSelectionList { get; set; }
        public bool IsSelectionRefreshable { get; set; }
        /// <summary>
        /// These nullable thresholds, like NextLandmarksCapScore and NextBunnyScore, read as null
        /// when the reply omits them.
        /// </summary>
        public int? NextThemeUnlockScore { get; set; }
		public BKResource RefreshPrice { get; set; }

        public byte[] IdolsTypeOrder { get; set; }
        public long? RevengeTimeEndTimeStamp { get; set; }

        public BasePlayer FriendRequestPlayer { get; set; }

        public List<string> MyInviters { get; set; }

        public BKResource RoundIncome { get; set; }
        public BKResource MaxRoundIncome { get; set; }

        /// <summary>
        /// A byte, so the cap ranges from 0 to 255.
        /// </summary>
        public byte? LandmarksCap { get; set; }
        public int? NextLandmarksCapScore { get; set; }
        public bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }

        public int? NextBunnyScore { get; set; }
        public BKResource CollectibleBunniesResources { get; set; }

        public UpgradePerkPopupData UpgradePerkPopupData { get; set; }

        public ProgressBarData ProgressBar { get; set; }

        #region Tournaments/Challenges

        public TournamentLoginData TournamentLoginData { get; set; }
        public ChallengeLoginData ChallengeLoginData { get; set; }

        #endregion

        public LayoutGameOperation LayoutGameOperation { get; set; }

        public int RoundsCount { get; set; }
        public int? CopOfferPrice { get; set; }

        public LayoutMap LayoutMap { get; set; }

        public List<MultiplierSetting> AvailableMultiplierSettings { get; set; }
        public int MultiplierId { get; set; }

        public MultiplierOutOfRollsStrategy MultiplierOORStrategy { get; set; }

        public int NumberOfCompletedMiniGames { get; set; }

        /// <summary>
        /// Enum keys are read from JSON property names, so each name must convert to a DistrictType
        /// member.
        /// </summary>
        public Dictionary<DistrictType, string> DistrictNames { get; set; }
        public int CardsIncomeMultiplier { get; set; }

        /// <summary>
        /// Summarises only Key, Board and Player, using their own ToString output.
        /// </summary>
        public override string ToString()
		{
			return "UserId:" + Key +
				" BoardData:" + Board +
				" PlayerData:" + Player;
		}
	}
}
