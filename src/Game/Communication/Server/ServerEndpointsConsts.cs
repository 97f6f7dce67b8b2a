/*
 * Names the relative endpoint paths for client requests as literal strings. Plain names sit at the
 * root; others carry a path segment such as Friends/, Landmarks/, Upgrades/, Tournaments/, Jail/,
 * iap/, automation/ or LayoutMiniGame/. The mixed casing is part of each value and is kept as
 * written.
 */
using MideRel.ServerComms.GameServerComms;
using strange.extensions.injector.api;

namespace BoardKings.Game.Communication.Server
{
	/// <summary>
	/// Fields are static readonly rather than const, so other assemblies read each value at run
	/// time instead of copying it in.
	/// </summary>
	public static class ServerEndpointsConsts
	{
		//user commands
		public static readonly string LOGIN = "login";
		/// <summary>
		/// Where a constant's name and its value differ, such as GO_TO_OTHER_BOARD with gotoboard,
		/// search for the value to find what is sent.
		/// </summary>
		public static readonly string THROW_DICE = "throwdice";
		public static readonly string BUILD = "build";
		public static readonly string BUY_LANDING_QUEST = "BuyLandingQuest";
		public static readonly string GO_TO_OTHER_BOARD = "gotoboard";
		public static readonly string REMOTE_THROW_DICE= "throwdiceother";
		public static readonly string PAY_JAIL_FINE = "payjailfine";
		/// <summary>
		/// BUY_GATCHA and GET_GATCHA_STATE below carry VendingMachine values, not gatcha ones.
		/// </summary>
		public static readonly string BUY_GATCHA = "BuyVendingMachineBox";
		public static readonly string LEADERBOARD = "getleaderboard";
		public static readonly string PURCHASE_SHOP_ITEM = "purchaseitembundle";
        public static readonly string CHANGE_APPEARANCE = "setappearance";
        public static readonly string PIGGY_BANK_MINIGAME_RESULT = "piggybankminigame";
        public static readonly string CARROT_KING_MINIGAME = "carrotkingminigame";
        public static readonly string COLLECT_JAIL_FINE = "collectjailfine";
		public static readonly string GET_GATCHA_STATE = "GetVendingMachineState";
		public static readonly string GET_MISSING_OPLOGS = "getmissingoplogs";
	    public static readonly string UPDATE_SETTINGS = "updatesettings";
	    /// <summary>
	    /// The three iap values here and STARY_PARTY further down share the iap/ segment; the slash
	    /// is part of the string.
	    /// </summary>
	    public static readonly string IAP_START_TRANSACTION = "iap/starttransaction";
	    public static readonly string IAP_VALIDATE = "iap/validateandredeem";
	    public static readonly string IAP_CANCEL_TRANSACTION = "iap/canceltransaction";
        public static readonly string SET_ATTRIBUTION_DATA = "setattributiondata";
		public static readonly string INVITE_ALL_FRIENDS = "inviteallplayerreward";
		/// <summary>
		/// ClaimVideoReward, ClaimTwitterReward, UnlockTheme and RefreshThemeSelection use Pascal
		/// case while most neighbours are lower case.
		/// </summary>
		public static readonly string CLAIM_VIDEO_REWARD = "ClaimVideoReward";
		public static readonly string START_QUICK_RECOVERY_QUEST = "startquickrecovery";
		public static readonly string CLAIM_TWITTER_REWARD = "ClaimTwitterReward";
		public static readonly string UNLOCK_THEME = "UnlockTheme";
		public static readonly string REFRESH_THEME_SELECTION = "RefreshThemeSelection";

		//server commands
		public static readonly string IGNORE_FRIEND_REQUEST = "Friends/IgnoreFriendRequest";
        /// <summary>
        /// The Friends/ group: each value is the segment followed by the action name.
        /// </summary>
        public static readonly string APPROVE_FRIEND_REQUEST = "Friends/ApproveFriendRequest";
        public static readonly string REGISTER_PUSH_TOKEN = "RegisterPushToken";
		public static readonly string LIST_FRIENDSHIP_INVITES = "Friends/ListFriendshipInvites";
		public static readonly string LIST_FRIENDS = "Friends/ListFriends";
        public static readonly string SEARCH_FRIEND = "Friends/SearchFriend";
		public static readonly string INVITE_PLAYER = "Friends/InvitePlayer";
		public static readonly string BLOCK_PLAYER = "Friends/BlockPlayer";
        public static readonly string CLAIM_FRIEND_PRIZE = "Friends/ClaimPrize";

        public static readonly string CHOOSE_JAIL_ACTION = "Jail/ChooseJailAction";

        public static readonly string BUY_LANDMARK = "Landmarks/BuyLandmark";
        public static readonly string PLACE_LANDMARK = "Landmarks/PlaceLandmark";
        public static readonly string REMOVE_LANDMARK = "Landmarks/RemoveLandmark";
		/// <summary>
		/// The constant says Reward but the value says CollectLandmarkProduce; search by value.
		/// </summary>
		public static readonly string COLLECT_LANDMARK_REWARD = "Landmarks/CollectLandmarkProduce";

        public static readonly string SELECT_PERK = "Upgrades/SelectUpgradePerk";
		public static readonly string REFRESH_PERK_LIST = "Upgrades/RefreshPerksList";
		/// <summary>
		/// CollectBunniesResources and BuyPoliceRefreshOffer have no path segment although they
		/// follow the Upgrades/ pair.
		/// </summary>
		public static readonly string COLLECT_BUNNIES_RESOURCES = "CollectBunniesResources";
		public static readonly string BUY_POLICE_REFRESH_OFFER = "BuyPoliceRefreshOffer";

        public static readonly string COLLECT_TOURNAMENT_PRIZE = "Tournaments/CollectTournamentPrize";
        public static readonly string GET_TOURNAMENT_PRIZES = "Tournaments/GetTournamentPrizes";
	    /// <summary>
	    /// BUY_QUEST_ITEMS and LAYOUT_TRANSITION also use Upgrades/, while GET_FULL_UPDATE and
	    /// MARK_PLAYER_OFFLINE sit at the root.
	    /// </summary>
	    public static readonly string BUY_QUEST_ITEMS = "Upgrades/BuyQuestItems";
	    public static readonly string GET_FULL_UPDATE = "GetFullUpdate";
        public static readonly string LAYOUT_TRANSITION = "Upgrades/LayoutTransition";
        public static readonly string MARK_PLAYER_OFFLINE = "MarkPlayerOffline";
        public static readonly string STARY_PARTY = "iap/startparty";

        /// <summary>
        /// The automation/ value sits apart from the gameplay groups; LAYOUT_GAME_OPERATION maps to
        /// LayoutMiniGame/Play.
        /// </summary>
        public static readonly string AUTOMATION_SET_PLAYER_STATE = "automation/setplayerstate";
        public static readonly string LAYOUT_GAME_OPERATION = "LayoutMiniGame/Play";
    }
}
