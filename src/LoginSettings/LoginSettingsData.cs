/*
 * Settings object stored by LoginSettingsModel.Initialize as ILoginSettingsData. The model reads
 * VendingMachineSettings, SaleSettings, PremiumExchangeNodes and the Facebook bonuses from it.
 * Every other member is plain data read elsewhere. Nothing here validates values or fills in
 * defaults, so reference-typed members stay null unless they are set.
 */
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.PartyMode.Communication;
using BoardKings.Police;
using BoardKings.Quests;
using BoardKings.VideoReward;

namespace BoardKings.LoginSettings
{
	public class LoginSettingsData : ILoginSettingsData
	{
		/// <summary>
		/// PassBonuses, LandBonuses and DoubleBonuses are three separate instances of the same
		/// Bonuses shape.
		/// </summary>
		public Bonuses PassBonuses { get; set; }
		
		public Bonuses LandBonuses { get; set; }
		
		public Bonuses DoubleBonuses { get; set; }

		/// <summary>
		/// Must be non-null before LoginSettingsModel.TimeToNextVendingMachineRefresh runs; its
		/// RefreshIntervalInSeconds is the period of that countdown.
		/// </summary>
		public VendingMachineSettings VendingMachineSettings { get; set; }

		public LandmarkSettings LandmarkSettings { get; set; }
		public byte BaseBuildingScore { get; set; }
		public BKResource RemoteBoardCashResources { get; set; }
		/// <summary>
		/// Returned unchanged by LoginSettingsModel.GetFacebookConnectBonuses.
		/// </summary>
		public BKResource FacebookConnectBonuses { get; set; }
		public int MinSuggestedFriendScore { get; set; }
		/// <summary>
		/// Returned unchanged by LoginSettingsModel.GetFacebookInviteBonuses.
		/// </summary>
		public BKResource FacebookInviteBonuses { get; set; }
		public BKResource RemoteBoardKeyResources { get; set; }
		public BKResource RemoteBoardPremiumResources { get; set; }
		public BKResource DamageBuildingBonus { get; set; }
		public BKResource DestroyBuildingBonus { get; set; }		
		public float KingStealPercent { get; set; }
		public float RemoteBoardKeyStealPercent { get; set; }
		public BKResource StartingJailFine { get; set; }
	    public float JailFineReductionRatioForEachRoll { get; set; }
        public float JailFineReceivePercent { get; set; }
        public byte RollsToUnlockCarrotKingMinigame { get; set; }
        /// <summary>
        /// Stored as bytes, so each entry ranges from 0 to 255.
        /// </summary>
        public byte[] EnabledBoardSkins { get; set; }
		public RemoteTilesDistribution RemoteTilesDistribution { get; set; }
	    public BKResource TownHallUpgradeBonus { get; set; }
	    public BKResource PiggyBankUpgradeBonus { get; set; }

	    public int[] TutorialAvailableIdolz { get; set; }

		/// <summary>
		/// These per-level arrays are kept as plain arrays. No bounds check is made here when a
		/// level is used as an index.
		/// </summary>
		public byte[] CopLimitByPoliceLevel { get; set; }
		public int[] RollLimitByTrainLevel { get; set; }
	    
	    public int[] GemLandLimitByTownHallLevel { get; set; }
        public int[] CoinLandLimitByPiggyLevel { get; set; }
	    
        /// <summary>
        /// LoginSettingsModel.GetMissingGems and GetMissingGemsRatio call into this without a null
        /// check, so it must be set before they run.
        /// </summary>
        public PremiumExchangeChart PremiumExchangeNodes { get; set; }

	    public VideoRewardsSettings VideoRewardsSettings { get; set; }
	    public UpgradeWithGemsSettings UpgradeWithGemsSettings { get; set; }
	    public InviteAllRewardSettings InviteAllRewardSettings { get; set; }
	    /// <summary>
	    /// May be null. LoginSettingsModel.TimeToSaleEnd then returns zero, and SaleEndTimestamp
	    /// returns null.
	    /// </summary>
	    public SaleSettings SaleSettings { get; set; }
	    public StoreSettings StoreSettings { get; set; }
	    public BuildingFormula BuildingFormula { get; set; }

	    public long InitialPortalTimerSeconds { get; set; }
	    
	    public BunniesVisualSettings BunniesVisualSettings { get; set; }
	    
		public PoliceRefreshOfferSettings PoliceRefreshOfferSettings { get; set; }

	    public PartySettings PartySettings { get; set; }
	}
}
