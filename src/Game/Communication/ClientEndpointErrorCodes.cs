/*
 * Gives each client server endpoint a numeric action code, kept as one static lookup from endpoint
 * name to ServerActionType. The table is built once, when the class is first used. Callers look up
 * an endpoint's code by its endpoint constant, and an endpoint that is not listed has no entry.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication.Server;

namespace BoardKings.Game.Communication
{
	public static class ClientEndpointErrorCodes
	{
		/// <summary>
		/// The 54 entries use every code from 100 to 153 exactly once, but not in numeric order.
		/// For example, the landing-quest purchase takes 121 right after build's 102, and landmark
		/// reward collection takes 133 before bunny collection's 132. The quest-item and
		/// layout-transition entries take 148 and 149 ahead of the full-update entry at 139. The
		/// next unused code is 154, regardless of position in this list. The initializer adds
		/// entries one by one, so a repeated endpoint key throws during type initialization and
		/// leaves the whole class unusable. A repeated code value, by contrast, would not throw.
		/// </summary>
		public static readonly Dictionary<string, ServerActionType> Map = new Dictionary<string, ServerActionType>()
		{
			{ ServerEndpointsConsts.LOGIN, (ServerActionType)100 },
			{ ServerEndpointsConsts.THROW_DICE, (ServerActionType)101 },
			{ ServerEndpointsConsts.BUILD, (ServerActionType)102 },
			{ ServerEndpointsConsts.BUY_LANDING_QUEST, (ServerActionType)121 },
			{ ServerEndpointsConsts.GO_TO_OTHER_BOARD, (ServerActionType)103 },
			{ ServerEndpointsConsts.REMOTE_THROW_DICE, (ServerActionType)104 },
			{ ServerEndpointsConsts.PAY_JAIL_FINE, (ServerActionType)105 },
			{ ServerEndpointsConsts.BUY_GATCHA, (ServerActionType)106 },
			{ ServerEndpointsConsts.LEADERBOARD, (ServerActionType)107 },
			{ ServerEndpointsConsts.PURCHASE_SHOP_ITEM, (ServerActionType)108 },
			{ ServerEndpointsConsts.CHANGE_APPEARANCE, (ServerActionType)109 },
			{ ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT, (ServerActionType)110 },
			{ ServerEndpointsConsts.CARROT_KING_MINIGAME, (ServerActionType)111 },
			{ ServerEndpointsConsts.COLLECT_JAIL_FINE, (ServerActionType)112 },
			{ ServerEndpointsConsts.GET_GATCHA_STATE, (ServerActionType)113 },
			{ ServerEndpointsConsts.GET_MISSING_OPLOGS, (ServerActionType)114 },
			{ ServerEndpointsConsts.UPDATE_SETTINGS, (ServerActionType)115 },
			{ ServerEndpointsConsts.IAP_START_TRANSACTION, (ServerActionType)116 },
			{ ServerEndpointsConsts.IAP_CANCEL_TRANSACTION, (ServerActionType)117 },
			{ ServerEndpointsConsts.IAP_VALIDATE, (ServerActionType)118 },
			{ ServerEndpointsConsts.INVITE_ALL_FRIENDS, (ServerActionType)119 },
			{ ServerEndpointsConsts.CLAIM_VIDEO_REWARD, (ServerActionType)120 },
			{ ServerEndpointsConsts.REGISTER_PUSH_TOKEN, (ServerActionType)122 },
			{ ServerEndpointsConsts.CLAIM_FRIEND_PRIZE, (ServerActionType)123 },
			{ ServerEndpointsConsts.IGNORE_FRIEND_REQUEST, (ServerActionType)124 },
			{ ServerEndpointsConsts.APPROVE_FRIEND_REQUEST, (ServerActionType)125 },
			{ ServerEndpointsConsts.INVITE_PLAYER, (ServerActionType)126 },
			{ ServerEndpointsConsts.SEARCH_FRIEND, (ServerActionType)127 },
			{ ServerEndpointsConsts.CHOOSE_JAIL_ACTION, (ServerActionType)128 },
			{ ServerEndpointsConsts.BUY_LANDMARK, (ServerActionType)129 },
			{ ServerEndpointsConsts.PLACE_LANDMARK, (ServerActionType)130 },
			{ ServerEndpointsConsts.REMOVE_LANDMARK, (ServerActionType)131 },
			{ ServerEndpointsConsts.COLLECT_LANDMARK_REWARD, (ServerActionType)133 },
			{ ServerEndpointsConsts.COLLECT_BUNNIES_RESOURCES, (ServerActionType)132 },
			{ ServerEndpointsConsts.SELECT_PERK, (ServerActionType)134 },
			{ ServerEndpointsConsts.REFRESH_PERK_LIST, (ServerActionType)135 },
			{ ServerEndpointsConsts.BUY_POLICE_REFRESH_OFFER, (ServerActionType)136 },
			{ ServerEndpointsConsts.COLLECT_TOURNAMENT_PRIZE, (ServerActionType)137 },
			{ ServerEndpointsConsts.GET_TOURNAMENT_PRIZES, (ServerActionType)138 },
			{ ServerEndpointsConsts.BUY_QUEST_ITEMS, (ServerActionType)148 },
			{ ServerEndpointsConsts.LAYOUT_TRANSITION, (ServerActionType)149 },
			{ ServerEndpointsConsts.GET_FULL_UPDATE, (ServerActionType)139 },
			{ ServerEndpointsConsts.SET_ATTRIBUTION_DATA, (ServerActionType)140 },
			{ ServerEndpointsConsts.START_QUICK_RECOVERY_QUEST, (ServerActionType)141 },
			{ ServerEndpointsConsts.CLAIM_TWITTER_REWARD, (ServerActionType)142 },
			{ ServerEndpointsConsts.UNLOCK_THEME, (ServerActionType)143 },
			{ ServerEndpointsConsts.REFRESH_THEME_SELECTION, (ServerActionType)144 },
			{ ServerEndpointsConsts.LIST_FRIENDSHIP_INVITES, (ServerActionType)145 },
			{ ServerEndpointsConsts.LIST_FRIENDS, (ServerActionType)146 },
			{ ServerEndpointsConsts.BLOCK_PLAYER, (ServerActionType)147 },
			{ ServerEndpointsConsts.MARK_PLAYER_OFFLINE, (ServerActionType)150 },
			{ ServerEndpointsConsts.STARY_PARTY, (ServerActionType)151 },
			{ ServerEndpointsConsts.LAYOUT_GAME_OPERATION, (ServerActionType)152 },
			{ ServerEndpointsConsts.AUTOMATION_SET_PLAYER_STATE, (ServerActionType)153 }
		};
	}
}
