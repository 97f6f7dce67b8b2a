/*
 * Declares the client's calls to the game server, most returning a promise typed to a specific
 * server response. Void methods such as RequestThrowDice and RequestGoToBoard give the caller
 * nothing back, leaving ResponseReceived as this interface's one shared channel for responses.
 * HasRequestsInQueue reports whether requests are pending. Two promise libraries appear:
 * unqualified IPromise resolves to RSG through its using directive, while some methods name
 * strange.extensions.promise.api.IPromise in full, so each result must be chained with its own
 * library's API.
 */
using System;
using BoardKings.Appsflyer.Communication;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.FriendConnector;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.GameSettings.Communications;
using BoardKings.Gatcha.Communication;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Shop;
using BoardKings.Player;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Communication;
using MideRel.ServerComms.GameServerComms;
using Police;
using RSG;
using BoardKings.Building;
using Police.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.LevelUp.Communication;
using BoardKings.Billing;
using BoardKings.Billing.Communication;
using BoardKings.Tournament.Communication;
using BoardKings.Inventory;
using BoardKings.Economy;
using BoardKings.Landmarks;
using BoardKings.Steal.Communication;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.PartyMode.Communication;

namespace BoardKings.Game.Communication {
  public interface IGameServerMediatorService {
    /// <summary>
    /// Handlers get the BaseServerResponse type and must check the concrete response type
    /// themselves.
    /// </summary>
    event Action<BaseServerResponse> ResponseReceived;
    bool HasRequestsInQueue { get; }

    void StartResourceClaimedSyncCoroutine();

    strange.extensions.promise.api.IPromise<ServerResponseLogin> RequestLogin(RequestLoginData requestLoginData);
    /// <summary>
    /// selectionIndex and hitPosition are nullable, so an operation can be sent with either left
    /// null.
    /// </summary>
    IPromise<ServerResponseLayoutGameOperation> RequestLayoutGameOperation(LayoutGameType type,
      int? selectionIndex,
      float? hitPosition);
    void SetNextRequestOpLogMetadata(RemotePlayerOplogMetadata remotePlayerOplogMetadata);

    strange.extensions.promise.api.IPromise<ServerResponseSetAttributionData> SendAttributionData(
      string appsflyerId, string rawConversionData);

    IPromise<BaseServerResponse> RegisterPushToken(string pushToken);

    IPromise<BaseServerResponse> SetPlayerResources(PlayerResourcesFieldModel resources);

    IPromise GetTwitterShareRewards();

    /// <summary>
    /// cheatForceReward defaults to false, so ordinary callers can omit it.
    /// </summary>
    strange.extensions.promise.api.IPromise<ServerResponseVideoReward> GetVideoRewards(
      RewardVideoSequenceTriggerType trigger, bool cheatForceReward = false);

    /// <summary>
    /// These request methods return void, so their outcome never reaches the caller as a return
    /// value.
    /// </summary>
    void RequestMissingOpLogs();
    void RequestThrowDice();
    /// <summary>
    /// fillerPercent is optional and null by default; visualPrice is a BKResource passed alongside
    /// the context.
    /// </summary>
    void RequestBuildingUpgrade(BuildingUpgradeRequestContext context, BKResource visualPrice,
                                int? fillerPercent = null);
    IPromise<ServerResponseLandingQuestPurchase> RequestLandingQuestPurchase();

    void RequestGoToBoard(RequestGoToBoardData requestGoToBoardData);
    void RequestAttackThrowDice();
    IPromise<ServerResponseChooseJailAction> RequestChooseJailAction(JailActionType actionType);

    /// <summary>
    /// These two responses come from the BK.FriendConnector namespace, written in full, not from
    /// the imported BoardKings.FriendConnector namespaces.
    /// </summary>
    IPromise<BK.FriendConnector.ServerResponseApproveFriendRequest> ApproveFriendRequest(string playerPublicId);
    IPromise<BK.FriendConnector.ServerResponseIgnoreFriendRequest> IgnoreFriendRequest(string playerPublicId);
    /// <summary>
    /// Friends are added by share code and searched by friend code, while approve, ignore and block
    /// take a player public id string.
    /// </summary>
    IPromise<ServerResponseAddFriend> RequestAddFriend(string friendShareCode);
    IPromise<ServerResponseBlockPlayer> RequestBlockFriend(string playerPublicId);
    IPromise<ServerResponseIgnoreFriend> RequestIgnoreFriend(string playerPublicId);
    IPromise<ServerResponseListFriends> RequestListFriends();
    IPromise<ServerResponseListFriendshipInvites> RequestFriendshipInvites();
    IPromise<ServerResponseSearchFriend> RequestSearchFriend(string friendCode);

    IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems(int expectedPrice);
    IPromise<ServerResponseLayoutTransition> RequestLayoutTransition();

    strange.extensions.promise.api.IPromise<BK.FriendConnector.ServerResponseClaimFriendPrize> RequestClaimFriendPrize(string prizeId);
    /// <summary>
    /// The building index here is a short, unlike the byte building index used by the landmark
    /// methods.
    /// </summary>
    IPromise<ServerResponseStartQuickRecovery> RequestStartQuickRecoveryQuest(
        short buildingIndexToUpgrade);

    /// <summary>
    /// Leaderboard, purchase and piggy bank requests return void like the dice requests.
    /// </summary>
    void RequestLeaderboard(LeaderBoardType leaderBoardType);
    void RequestPurchaseItem(string itemId, PurchaseItemSourceType purchaseSourceType);
    void RequestPiggyBankMiniGameResult(float miniGameResultPct);
    strange.extensions.promise.api.IPromise<ServerResponseSteal> RequestStealFromKing(byte stealIndex);
    strange.extensions.promise.api.IPromise<BoardKings.Police.Communication.ServerResponseCollectJailFine> RequestCollectJailFine();
    strange.extensions.promise.api.IPromise<ServerResponseUpdateSettings> RequestUpdateSettings(bool pushEnabled);

    /// <summary>
    /// Start takes a package ID. Validate takes receipt data, a transaction ID and a receipt
    /// signature. Cancel takes only the transaction ID.
    /// </summary>
    IPromise<ServerResponseStartTransaction> RequestStartIAPTransaction(string jellyPackageID);
    IPromise<ServerResponseValidate> RequestValidateIAPTransaction(string receiptData,
                                                                   string transactionId,
                                                                   string receiptSignature);
    IPromise<ServerResponseCancelTransaction> RequestCancelIAPTransaction(string transactionId);

    IPromise<ServerResponseBuyGatcha> RequestBuyGatcha(string buyToken);
    IPromise<ServerResponseGatchaState> RequestGatchaState();

    /// <summary>
    /// Every appearance field is nullable, so a request may leave any of them null;
    /// allowUsingPremium must always be given.
    /// </summary>
    IPromise<BoardKings.Themes.Communication.ServerResponseChangeAppearance> RequestChangeAppearance(
        int? avatarId, byte? avatarType, int? boardThemeId, int? diceId, bool allowUsingPremium);

    IPromise<BoardKings.Themes.Communication.ServerResponseUnlockTheme> RequestUnlockTheme(int themeId);

    IPromise<BoardKings.Themes.Communication.ServerResponseRefreshThemeSelection> RequestRefreshThemeSelection();

    // landmarks:

    IPromise<ServerResponseBuyLandmark> BuyLandmark(int landmarkId);
    /// <summary>
    /// Placing and removing identify both the landmark id and a byte building index.
    /// </summary>
    IPromise<ServerResponsePlaceLandmark> PlaceLandmark(int landmarkId, byte buildingIndex);
    IPromise<ServerResponseRemoveLandmark> RemoveLandmark(int landmarkId, byte buildingIndex);
    /// <summary>
    /// The collected resources are nullable, so the call can be made with null.
    /// </summary>
    IPromise<ServerResponseCollectLandmarkReward> CollectLandmarkReward(int landmarkId,
      BKResource? collectedLandmarkResources);

    /// <summary>
    /// The type argument selects regular or party resources; the promise carries the
    /// player-resource response base type.
    /// </summary>
    IPromise<BaseServerPlayerResourceResponse> CollectBunniesResources(
      BKResource collectedBunniesResources,
      CollectBunniesResourcesType resourceType);

    //level up:
    IPromise<ServerResponseSelectUpgradePerk> SelectUpgradePerk(string buyToken);

    IPromise<ServerResponseBuyPoliceRefreshOffer> BuyPoliceRefreshOffer(
      int refreshPoliceOfferPrice);

    //tournament:
    IPromise<ServerResponseCollectTournamentPrize> CollectTournamentPrize(string tournamentId);
    /// <summary>
    /// Tournament calls address a tournament by its string id.
    /// </summary>
    IPromise<ServerResponseTournamentLeaderboard> RequestTournamentLeaderboard(
      string tournamentId);
    IPromise<ServerResponseTournamentPrizes> RequestTournamentPrizes(
      string tournamentId);

    /// <summary>
    /// Resolves to the base response type rather than a specific one.
    /// </summary>
    IPromise<BaseServerResponse> RequestFullUpdate();
    /// <summary>
    /// Returns nothing, unlike most requests here.
    /// </summary>
    void NotifyPlayerAsOffline();

    // parties
    IPromise<ServerResponseStartParty> StartParty();
  }
}
