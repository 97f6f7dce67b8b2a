/*
 * Declares a server interface in which each operation is a plain synchronous call: a method takes
 * a typed request object from the communication namespaces imported above and returns the typed
 * response directly, with no promise, callback or signal. The two population hooks at the top are
 * the only void members. One receives a resource request and the other a player resource response,
 * the same base types the bunnies collection method uses. Several members use the base request or
 * response types instead of an operation-specific one.
 */
using BoardKings.Appsflyer.Communication;
using BoardKings.Billing.Communication;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.Communication.Server;
using BoardKings.Gatcha.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Jail;
using BoardKings.Landmarks;
using BoardKings.LevelUp.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.PartyMode.Communication;
using BoardKings.Police.Communication;
using BoardKings.Quests;
using BoardKings.Themes.Communication;
using BoardKings.Tournament.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward.Communication;
using BoardKings.Steal.Communication;
using BoardKings.GameSettings.Communications;
using BoardKings.GUI.Shop.Communication;
using BoardKings.LayoutGame;
using BK.FriendConnector;
using BoardKings.FriendConnector.Communication;
using BoardKings.FriendConnector.Communication.Requests;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.LayoutTransition;
using BoardKings.Themes;
using BoardKings.Layouts;
using Police.Communication;

namespace BoardKings.Game.ServerMock.Server
{
	public interface IMockServer
	{
        /// <summary>
        /// Receives only the request of a population resource claim and returns nothing, so any
        /// effect it has is on state held by the implementer.
        /// </summary>
        void HandlePopulationResourceClaimedPreRequest(BaseServerResourceRequest baseServerResourceRequest);
        /// <summary>
        /// Receives a BaseServerPlayerResourceResponse, the type
        /// MockServerRequestCollectBunniesResources returns for a BaseServerResourceRequest, which
        /// is the type the hook above takes.
        /// </summary>
        void HandlePopulationResourceClaimedPostRequest(BaseServerPlayerResourceResponse baseServerPlayerResourceResponse);
        ServerResponseBuildingUpgrade MockUpgrade(ServerRequestBuildingUpgrade buildingData);
		ServerResponseTwitterRewards MockGetTwitterShareRewards(ServerRequestTwitterRewards request);
		ServerResponseLandingQuestPurchase MockLandingQuestPurchase(ServerRequestLandingQuestPurchase LandingQuestPurchaseData);
		ServerResponseDiceThrow MockThrow(ServerRequestThrowDice requestThrowDice);
		ServerResponseLogin MockLogin(ServerRequestLogin requestLoginData);
		ServerResponseSetAttributionData MockSendAttributionData(ServerRequestSetAttributionData requestAttributionData);
		ServerResponseGoToBoard MockGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard);
		ServeResponsePayJailFine MockPayJailFine(ServerRequestPayJailFine request);
		/// <summary>
		/// Takes and returns the leaderboard base types, so one method accepts every request class
		/// derived from BaseServerRequestLeaderboard, and callers must cast the result to reach
		/// derived fields.
		/// </summary>
		BaseServerResponseLeaderboard MockGetLeaderboard(BaseServerRequestLeaderboard deserializeObject);
		ServerResponseCollectTournamentPrize MockCollectTournamentPrize(ServerRequestCollectTournamentPrize deserializeObject);
		ServerResponseTournamentPrizes MockGetTournamentPrizes(ServerRequestTournamentPrizes deserializeObject);
		ServerResponseBuyGatcha MockBuyGatcha(ServerRequestBuyGatcha request);
		ServerResponseAttackThrowDice MockAttackThrowDice(ServerRequestAttackThrowDice serverRequestAttackThrowDice);
		ServerResponsePurchaseItem MockPurchaseItem(ServerRequestPurchaseItem request);
		ServerResponseVideoReward MockGetVideoRewards(ServerRequestVideoReward request);
		ServerResponsePiggyBankMiniGame MockPiggyBankMiniGame(ServerRequestPiggyBankMiniGame request);
		ServerResponseChangeAppearance MockChangeAppearance(ServerRequestChangeAppearance request);
		ServerResponseSteal MockStealFromKing(ServerRequestSteal request);
		/// <summary>
		/// Unlike its neighbours it takes the plain BaseServerRequest, so the signature carries no
		/// jail-specific input.
		/// </summary>
		ServerResponseCollectJailFine MockCollectJailFine(BaseServerRequest originRequest);
		ServerResponseGatchaState MockGetGatchaState(ServerRequestGatchaState request);
		ServerResponseUpdateSettings MockUpdateSettings(ServerRequestUpdateSettings request);
		ServerResponseStartTransaction MockStartIAPTransaction(ServerRequestStartTransaction request);
		ServerResponseCancelTransaction MockCancelIAPTransaction(ServerRequestCancelTransaction request);
		ServerResponseValidate MockIAPValidate(ServerRequestValidate request);
		ServerResponseInviteAllFriends MockRequestInviteAll(ServerRequestInviteAllFriends request);
		ServerResponseUnlockTheme MockRequestUnlockTheme(ServerRequestUnlockTheme request);
		ServerResponseRefreshThemeSelection MockRequestRefreshThemes(ServerRequestRefreshThemeSelection request);
		ServerResponseApproveFriendRequest MockRequestApproveFriendRequest(ServerRequestApproveFriendRequest request);
		ServerResponseIgnoreFriendRequest MockRequestIgnoreFriendRequest(ServerRequestIgnoreFriendRequest request);
		ServerResponseClaimFriendPrize ClaimFriendPrize(ServerRequestClaimFriendPrize request);
		ServerResponseListFriendshipInvites MockRequestListFriendshipInvites(ServerRequestListFriendshipInvites request);
		ServerResponseListFriends MockRequestListFriends(ServerRequestListFriends request);
		ServerResponseSearchFriend MockServerRequestSearchFriend(ServerRequestSearchFriend request);
		/// <summary>
		/// Takes a ServerRequestInvitePlayer and returns a ServerResponseAddFriend, so the request
		/// and response names differ.
		/// </summary>
		ServerResponseAddFriend MockServerRequestAddFriend(ServerRequestInvitePlayer request);
		ServerResponseBlockPlayer MockServerRequestBlockPlayer(ServerRequestBlockPlayer request);
        BaseServerResponse RegisterPushToken(ServerRequestRegisterPushToken request);
		ServerResponseChooseJailAction MockServerRequestChooseJailAction(ServerRequestChooseJailAction request);
		ServerResponseBuyLandmark MockServerRequestBuyLandmark(ServerRequestBuyLandmark request);
		ServerResponsePlaceLandmark MockServerRequestPlaceLandmark(ServerRequestPlaceLandmark request);
		ServerResponseRemoveLandmark MockServerRequestRemoveLandmark(ServerRequestRemoveLandmark request);
		/// <summary>
		/// Uses the same request and response base types as the two population hooks above.
		/// </summary>
		BaseServerPlayerResourceResponse MockServerRequestCollectBunniesResources(BaseServerResourceRequest request);
		ServerResponseSelectUpgradePerk MockServerRequestSelectUpgradePerk(ServerRequestSelectUpgradePerk request);
		ServerResponseBuyPoliceRefreshOffer MockServerRequestBuyPoliceRefreshOffer(ServerRequestBuyPoliceRefreshOffer request);
        /// <summary>
        /// ILayoutQuestService.RequestBuyQuestItems resolves its promise with this same response
        /// type.
        /// </summary>
        ServerResponseBuyQuestItems RequestBuyQuestItems(ServerRequestBuyQuestItems request);
		/// <summary>
		/// This response type is also the promise result of
		/// ILayoutQuestService.RequestLayoutTransition.
		/// </summary>
		ServerResponseLayoutTransition RequestLayoutTransition(ServerRequestLayoutTransition request);
		/// <summary>
		/// This and the next two members all take BaseServerRequest and return BaseServerResponse,
		/// so their signatures differ only by name.
		/// </summary>
		BaseServerResponse MockServerRequestGetFullUpdate(BaseServerRequest request);
		BaseServerResponse MockServerMarkOffline(BaseServerRequest request);
		BaseServerResponse MockServerRequestGetMissingOpLogs(BaseServerRequest request);
		/// <summary>
		/// Building.Communication is not among the using directives, so both types are reached
		/// through this qualifier, which resolves through the enclosing namespaces.
		/// </summary>
		Building.Communication.ServerResponseStartQuickRecovery MockServerRequestStartQuickRecovery(Building.Communication.ServerRequestStartQuickRecovery request);
		ServerResponseCollectLandmarkReward MockServerRequestCollectLandmarkReward(ServerRequestCollectLandmarkReward request);
		ServerResponseStartParty MockServerStartParty(ServerRequestStartParty request);
		/// <summary>
		/// Returns the same ServerResponseLayoutGameOperation type that ILayoutGameCommunicator
		/// hands to its result callbacks.
		/// </summary>
		ServerResponseLayoutGameOperation MockLayoutGameOperation(ServerRequestLayoutGameOperation request);
		BaseServerResponse MockChangePlayerState(ServerRequestChangePlayerState request);
	}
}
