/*
 * Simulates a server round trip inside the client. The constructor strips the query string and
 * base address from the request URL to get an endpoint name, decodes the body, and walks an
 * else-if chain that passes the typed request to the matching IMockServer method. The generic
 * handler deserializes the request and runs resource hooks on the mock server before and after
 * that call. It then stores the serialized response in Text, or a message in Error, and marks the
 * bus done. All of this work runs synchronously in the constructor; callers poll IsDone, which
 * also waits out an optional minimum delay in unscaled time, before reading Text or Error.
 */
using System;
using System.Text;
using BK.FriendConnector;
using BoardKings.Appsflyer.Communication;
using BoardKings.Billing.Communication;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GameSettings.Communications;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Gatcha.Communication;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.LevelUp.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.PartyMode.Communication;
using BoardKings.Quests;
using BoardKings.Steal.Communication;
using BoardKings.Themes.Communication;
using BoardKings.Tournament.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward.Communication;
using BoardKings.Landmarks;
using BoardKings.Police.Communication;
using MideRel.ServerComms.Interfaces;
using Newtonsoft.Json;
using Police.Communication;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Communicator
{
    /// <summary>
    /// Implements IRequestResponseBus so code that polls a request can run against the mock server;
    /// each instance handles the single request given to its constructor.
    /// </summary>
    public class RequestResponseBusMock : IRequestResponseBus
    {
        /// <summary>
        /// Set only by the handler once a matching endpoint was processed, whether that produced
        /// Text or Error; it stays false when no branch matches the endpoint, so IsDone then never
        /// turns true.
        /// </summary>
        private bool _isDone;

        /// <summary>
        /// Seconds of artificial latency, 0 by default; even at 0, unscaled time must move past the
        /// start time before IsDone can report true.
        /// </summary>
        private float _minimumDelay;
        /// <summary>
        /// Time.unscaledTime captured at construction and used as the reference point for the
        /// delay; unscaled time keeps running when Time.timeScale is lowered or set to zero.
        /// </summary>
        private float _requestStartTime;

        /// <summary>
        /// JSON of the mock response; left null when the mock returned null or no endpoint matched.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// Holds a message naming the request type when the mock method returned null; otherwise
        /// null.
        /// </summary>
        public string Error { get; private set; }

        public bool IsDone
        {
            // Both conditions must hold, and the time comparison is strict. Example: started at
            // 10.0 with a delay of 0.5, a handled request reports done only once unscaledTime
            // exceeds 10.5, although its result was already set when the constructor returned.
            get { return _isDone && Time.unscaledTime - _requestStartTime > _minimumDelay; }
        }

        /// <summary>
        /// Branches below are tried in order, and the first whose constant equals the endpoint
        /// runs. Their bodies are empty because the handler does the work; its true return only
        /// ends the chain. If two branches shared a constant, only the earlier one would ever run.
        /// When nothing matches, no field is set.
        /// </summary>
        public RequestResponseBusMock(IMockServer mockServer, string url, byte[] postData, string baseAddress, float minimumDelay = 0f)
        {
            _minimumDelay = minimumDelay;

            // Start time is taken once, here, so the delay counts from when the bus was created
            // rather than from when a caller first polls IsDone.
            _requestStartTime = Time.unscaledTime;

            // Cuts everything from the first '?' onward. The url must contain a '?': with none,
            // IndexOf returns -1 and Remove throws ArgumentOutOfRangeException.
            string endPoint = url.Remove(url.IndexOf('?'));
            // Removes the base address wherever it occurs and trims slashes at both ends so the
            // result can equal an endpoint constant. Example: url "BASE/dice/?t=1" with
            // baseAddress "BASE" gives "BASE/dice/", then "/dice/", then "dice".
            endPoint = endPoint.Replace(baseAddress, string.Empty)
                               .TrimEnd('/')
                               .TrimStart('/');

            // The body is decoded as UTF-8, as the client sends it. A null postData throws here.
            string dataAsJson = Encoding.UTF8.GetString(postData);

            // Login
            if (HandleRequestResponseBusMock<ServerRequestLogin, ServerResponseLogin>(mockServer, endPoint, ServerEndpointsConsts.LOGIN, dataAsJson, mockServer.MockLogin))
            {
            }
                // Dice
            else if (HandleRequestResponseBusMock<ServerRequestThrowDice, ServerResponseDiceThrow>(mockServer, endPoint, ServerEndpointsConsts.THROW_DICE, dataAsJson, mockServer.MockThrow))
            {
            }
            // Attribution
            else if (HandleRequestResponseBusMock<ServerRequestSetAttributionData, ServerResponseSetAttributionData>(mockServer, endPoint, ServerEndpointsConsts.SET_ATTRIBUTION_DATA, dataAsJson, mockServer.MockSendAttributionData))
            {
            }
                // VideoReward
            else if (HandleRequestResponseBusMock<ServerRequestVideoReward, ServerResponseVideoReward>(mockServer, endPoint, ServerEndpointsConsts.CLAIM_VIDEO_REWARD, dataAsJson, mockServer.MockGetVideoRewards))
            {
            }
                // Twitter
            else if (HandleRequestResponseBusMock<ServerRequestTwitterRewards, ServerResponseTwitterRewards>(mockServer, endPoint, ServerEndpointsConsts.CLAIM_TWITTER_REWARD, dataAsJson, mockServer.MockGetTwitterShareRewards))
            {
            }
                // IAP
            else if (HandleRequestResponseBusMock<ServerRequestStartTransaction, ServerResponseStartTransaction>(mockServer, endPoint, ServerEndpointsConsts.IAP_START_TRANSACTION, dataAsJson, mockServer.MockStartIAPTransaction))
            {
            }
            else if (HandleRequestResponseBusMock<ServerRequestCancelTransaction, ServerResponseCancelTransaction>(mockServer, endPoint, ServerEndpointsConsts.IAP_CANCEL_TRANSACTION, dataAsJson, mockServer.MockCancelIAPTransaction))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestValidate, ServerResponseValidate>(mockServer, endPoint, ServerEndpointsConsts.IAP_VALIDATE, dataAsJson, mockServer.MockIAPValidate))
            { }
                // Invite Player
            else if (HandleRequestResponseBusMock<ServerRequestInviteAllFriends, ServerResponseInviteAllFriends>(mockServer, endPoint, ServerEndpointsConsts.INVITE_ALL_FRIENDS, dataAsJson, mockServer.MockRequestInviteAll))
            {
            }
                // Themes
            else if (HandleRequestResponseBusMock<ServerRequestUnlockTheme, ServerResponseUnlockTheme>(mockServer, endPoint, ServerEndpointsConsts.UNLOCK_THEME, dataAsJson, mockServer.MockRequestUnlockTheme))
            {
            }
            else if (HandleRequestResponseBusMock<ServerRequestRefreshThemeSelection, ServerResponseRefreshThemeSelection>(mockServer, endPoint, ServerEndpointsConsts.REFRESH_THEME_SELECTION, dataAsJson, mockServer.MockRequestRefreshThemes))
            {
            }
                // Friends
            else if (HandleRequestResponseBusMock<ServerRequestApproveFriendRequest, ServerResponseApproveFriendRequest>(mockServer, endPoint, ServerEndpointsConsts.APPROVE_FRIEND_REQUEST, dataAsJson, mockServer.MockRequestApproveFriendRequest))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestIgnoreFriendRequest, ServerResponseIgnoreFriendRequest>(mockServer, endPoint, ServerEndpointsConsts.IGNORE_FRIEND_REQUEST, dataAsJson, mockServer.MockRequestIgnoreFriendRequest))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestRegisterPushToken, BaseServerResponse>(mockServer, endPoint, ServerEndpointsConsts.REGISTER_PUSH_TOKEN, dataAsJson, mockServer.RegisterPushToken))
            { }
            else if (HandleRequestResponseBusMock<FriendConnector.Communication.Requests.ServerRequestListFriendshipInvites, FriendConnector.Communication.Responses.ServerResponseListFriendshipInvites>(mockServer, endPoint, ServerEndpointsConsts.LIST_FRIENDSHIP_INVITES, dataAsJson, mockServer.MockRequestListFriendshipInvites))
            { }
            else if (HandleRequestResponseBusMock<FriendConnector.Communication.Requests.ServerRequestListFriends, FriendConnector.Communication.Responses.ServerResponseListFriends>(mockServer, endPoint, ServerEndpointsConsts.LIST_FRIENDS, dataAsJson, mockServer.MockRequestListFriends))
            { }
            else if (HandleRequestResponseBusMock<FriendConnector.Communication.Requests.ServerRequestSearchFriend, FriendConnector.Communication.Responses.ServerResponseSearchFriend>(mockServer, endPoint, ServerEndpointsConsts.SEARCH_FRIEND, dataAsJson, mockServer.MockServerRequestSearchFriend))
            { }
            else if (HandleRequestResponseBusMock<FriendConnector.Communication.Requests.ServerRequestInvitePlayer, FriendConnector.Communication.Responses.ServerResponseAddFriend>(mockServer, endPoint, ServerEndpointsConsts.INVITE_PLAYER, dataAsJson, mockServer.MockServerRequestAddFriend))
            { }
            else  if (HandleRequestResponseBusMock<FriendConnector.Communication.Requests.ServerRequestBlockPlayer, FriendConnector.Communication.Responses.ServerResponseBlockPlayer>(mockServer, endPoint, ServerEndpointsConsts.BLOCK_PLAYER, dataAsJson, mockServer.MockServerRequestBlockPlayer))
            { }
            // Landmarks
            else if (HandleRequestResponseBusMock<ServerRequestBuyLandmark, ServerResponseBuyLandmark>(mockServer, endPoint, ServerEndpointsConsts.BUY_LANDMARK, dataAsJson, mockServer.MockServerRequestBuyLandmark))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestPlaceLandmark, ServerResponsePlaceLandmark>(mockServer, endPoint, ServerEndpointsConsts.PLACE_LANDMARK, dataAsJson, mockServer.MockServerRequestPlaceLandmark))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestRemoveLandmark, ServerResponseRemoveLandmark>(mockServer, endPoint, ServerEndpointsConsts.REMOVE_LANDMARK, dataAsJson, mockServer.MockServerRequestRemoveLandmark))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestCollectLandmarkReward, ServerResponseCollectLandmarkReward>(mockServer, endPoint, ServerEndpointsConsts.COLLECT_LANDMARK_REWARD, dataAsJson, mockServer.MockServerRequestCollectLandmarkReward))
            { }
            else if (HandleRequestResponseBusMock<BaseServerResourceRequest, BaseServerPlayerResourceResponse>(mockServer, endPoint, ServerEndpointsConsts.COLLECT_BUNNIES_RESOURCES, dataAsJson, mockServer.MockServerRequestCollectBunniesResources))
            { }
            // Buildings
            else if (HandleRequestResponseBusMock<ServerRequestBuildingUpgrade, ServerResponseBuildingUpgrade>(mockServer, endPoint, ServerEndpointsConsts.BUILD, dataAsJson, mockServer.MockUpgrade))
            { }
            else if (HandleRequestResponseBusMock<Building.Communication.ServerRequestStartQuickRecovery, Building.Communication.ServerResponseStartQuickRecovery>(mockServer, endPoint, ServerEndpointsConsts.START_QUICK_RECOVERY_QUEST, dataAsJson, mockServer.MockServerRequestStartQuickRecovery))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestLandingQuestPurchase, ServerResponseLandingQuestPurchase>(mockServer, endPoint, ServerEndpointsConsts.BUY_LANDING_QUEST, dataAsJson, mockServer.MockLandingQuestPurchase))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestGoToBoard, ServerResponseGoToBoard>(mockServer, endPoint, ServerEndpointsConsts.GO_TO_OTHER_BOARD, dataAsJson, mockServer.MockGoToBoard))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestAttackThrowDice, ServerResponseAttackThrowDice>(mockServer, endPoint, ServerEndpointsConsts.REMOTE_THROW_DICE, dataAsJson, mockServer.MockAttackThrowDice))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestPayJailFine, ServeResponsePayJailFine>(mockServer, endPoint, ServerEndpointsConsts.PAY_JAIL_FINE, dataAsJson, mockServer.MockPayJailFine))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestBuyGatcha, ServerResponseBuyGatcha>(mockServer, endPoint, ServerEndpointsConsts.BUY_GATCHA, dataAsJson, mockServer.MockBuyGatcha))
            { }
            else if (HandleRequestResponseBusMock<BaseServerRequestLeaderboard, BaseServerResponseLeaderboard>(mockServer, endPoint, ServerEndpointsConsts.LEADERBOARD, dataAsJson, deserializeObject => mockServer.MockGetLeaderboard(deserializeObject)))
            { }           
            else if (HandleRequestResponseBusMock<ServerRequestTournamentPrizes, ServerResponseTournamentPrizes>(mockServer, endPoint, ServerEndpointsConsts.GET_TOURNAMENT_PRIZES, dataAsJson, mockServer.MockGetTournamentPrizes))
            {
            }
            else if (HandleRequestResponseBusMock<ServerRequestCollectTournamentPrize, ServerResponseCollectTournamentPrize>(mockServer, endPoint, ServerEndpointsConsts.COLLECT_TOURNAMENT_PRIZE, dataAsJson, mockServer.MockCollectTournamentPrize))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestPurchaseItem, ServerResponsePurchaseItem>(mockServer, endPoint, ServerEndpointsConsts.PURCHASE_SHOP_ITEM, dataAsJson, mockServer.MockPurchaseItem))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestPiggyBankMiniGame, ServerResponsePiggyBankMiniGame>(mockServer, endPoint, ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT, dataAsJson, mockServer.MockPiggyBankMiniGame))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestChangeAppearance, ServerResponseChangeAppearance>(mockServer, endPoint, ServerEndpointsConsts.CHANGE_APPEARANCE, dataAsJson, mockServer.MockChangeAppearance))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestSteal, ServerResponseSteal>(mockServer, endPoint, ServerEndpointsConsts.CARROT_KING_MINIGAME, dataAsJson, mockServer.MockStealFromKing))
            { }
            else if (HandleRequestResponseBusMock<BaseServerResourceRequest, ServerResponseCollectJailFine>(mockServer, endPoint, ServerEndpointsConsts.COLLECT_JAIL_FINE, dataAsJson, mockServer.MockCollectJailFine))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestChooseJailAction, ServerResponseChooseJailAction>(mockServer, endPoint, ServerEndpointsConsts.CHOOSE_JAIL_ACTION, dataAsJson, mockServer.MockServerRequestChooseJailAction))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestGatchaState, ServerResponseGatchaState>(mockServer, endPoint, ServerEndpointsConsts.GET_GATCHA_STATE, dataAsJson, mockServer.MockGetGatchaState))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestUpdateSettings, ServerResponseUpdateSettings>(mockServer, endPoint, ServerEndpointsConsts.UPDATE_SETTINGS, dataAsJson, mockServer.MockUpdateSettings))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestClaimFriendPrize, ServerResponseClaimFriendPrize>(mockServer, endPoint, ServerEndpointsConsts.CLAIM_FRIEND_PRIZE, dataAsJson, mockServer.ClaimFriendPrize))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestSelectUpgradePerk, ServerResponseSelectUpgradePerk>(mockServer, endPoint, ServerEndpointsConsts.SELECT_PERK, dataAsJson, mockServer.MockServerRequestSelectUpgradePerk))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestBuyPoliceRefreshOffer, ServerResponseBuyPoliceRefreshOffer>(mockServer, endPoint, ServerEndpointsConsts.BUY_POLICE_REFRESH_OFFER, dataAsJson, mockServer.MockServerRequestBuyPoliceRefreshOffer))
            { }
            else if (HandleRequestResponseBusMock<BaseServerRequest, BaseServerResponse>(mockServer, endPoint, ServerEndpointsConsts.GET_FULL_UPDATE, dataAsJson, mockServer.MockServerRequestGetFullUpdate))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestBuyQuestItems, ServerResponseBuyQuestItems>(mockServer, endPoint, ServerEndpointsConsts.BUY_QUEST_ITEMS, dataAsJson, mockServer.RequestBuyQuestItems))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestLayoutTransition, ServerResponseLayoutTransition>(mockServer, endPoint, ServerEndpointsConsts.LAYOUT_TRANSITION, dataAsJson, mockServer.RequestLayoutTransition))
            { }
            else if (HandleRequestResponseBusMock<BaseServerRequest, BaseServerResponse>(mockServer, endPoint, ServerEndpointsConsts.GET_MISSING_OPLOGS, dataAsJson, mockServer.MockServerRequestGetMissingOpLogs))
            { }
            else if (HandleRequestResponseBusMock<BaseServerRequest, BaseServerResponse>(mockServer, endPoint, ServerEndpointsConsts.MARK_PLAYER_OFFLINE, dataAsJson, mockServer.MockServerMarkOffline))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestStartParty, ServerResponseStartParty>(mockServer, endPoint, ServerEndpointsConsts.STARY_PARTY, dataAsJson, mockServer.MockServerStartParty))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestLayoutGameOperation, ServerResponseLayoutGameOperation>(mockServer, endPoint, ServerEndpointsConsts.LAYOUT_GAME_OPERATION, dataAsJson, mockServer.MockLayoutGameOperation))
            { }
            else if (HandleRequestResponseBusMock<ServerRequestChangePlayerState, BaseServerResponse>(mockServer, endPoint, ServerEndpointsConsts.AUTOMATION_SET_PLAYER_STATE, dataAsJson, mockServer.MockChangePlayerState))
            { }
        }

        /// <summary>
        /// Returns false with no side effects when the endpoint differs; otherwise it handles the
        /// request and returns true even when the mock failed, which stops the constructor's chain
        /// at the first match.
        /// </summary>
        private bool HandleRequestResponseBusMock<TRequest,TResponse>(IMockServer mockServer, string endPoint, string serverEndpoint, string jsonData, Func<TRequest, TResponse> mockFunc) 
        {
            // String != is an ordinal, case-sensitive comparison, so a difference in casing means
            // no match.
            if (endPoint != serverEndpoint)
                return false;

            // Newtonsoft.Json builds the typed request from the body; a body of "null" yields a
            // null request, which the type checks below skip and which the mock method receives
            // unchanged.
            var request = JsonConvert.DeserializeObject<TRequest>(jsonData);

            // Requests deriving from BaseServerResourceRequest get a hook on the mock server
            // before the mock method runs; other request types go straight to the mock method.
            var preRequest = request as BaseServerResourceRequest;
            if (preRequest != null)
            {
                // Runs before the mock method, so any state it changes is already in place when
                // the response is built.
                mockServer.HandlePopulationResourceClaimedPreRequest(preRequest);
            }

            // The variable holds the mock method's response. Any non-null value counts as success,
            // and null is treated as failure.
            TResponse theFunction = mockFunc.Invoke(request);
            
            if (theFunction != null)
            {
                // Responses deriving from BaseServerPlayerResourceResponse trigger the post-call
                // hook, which sees the finished response before it is serialized.
                var postRequest = theFunction as BaseServerPlayerResourceResponse;
                if (postRequest != null)
                {
                    mockServer.HandlePopulationResourceClaimedPostRequest(postRequest);
                }
                
                // Serialized with default Newtonsoft settings; Error stays null on this path.
                Text = JsonConvert.SerializeObject(theFunction);
                // Marks the result ready; IsDone still also waits for the minimum delay.
                _isDone = true;
            }
            else
            {
                var requestType = typeof(TRequest);
                // A generic request type reports its open definition name, which carries the arity
                // suffix: a type Foo<int> reports "Foo`1". Other types report their plain name
                // without the namespace.
                var endPointReq = requestType.IsGenericType ? requestType.GetGenericTypeDefinition().Name : requestType.Name;
                Error = "Failed to get mock successful response, Request : " + endPointReq;
                // Done is set on failure too, so a poller stops waiting and can read Error; Text
                // stays null.
                _isDone = true;
            }

            return true;
        }

        /// <summary>
        /// Deserializes jsonData as T1, passes it to theFunc and returns the response as JSON. The
        /// constraints limit it to request types deriving from BaseServerRequest and response types
        /// deriving from BaseServerResponse.
        /// </summary>
        private string GetResponseText<T1,T2>(string endpoint, Func<T1, T2> theFunc, string jsonData) where T1 : BaseServerRequest where T2 : BaseServerResponse
        {
            var request = JsonConvert.DeserializeObject<T1>(jsonData);
            var  response = theFunc.Invoke(request);

            // A null response serializes to the text "null".
            return JsonConvert.SerializeObject(response);
        }

        /// <summary>
        /// Empty because the bus holds no resources to release; IRequestResponseBus requires the
        /// method.
        /// </summary>
        public void Dispose()
        {}
    }
}
