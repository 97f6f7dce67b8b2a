/*
 * Byte-backed codes for server actions: None is 0 and actions run from 100 to 153. Each value is
 * written out, so reordering members changes nothing.
 */
namespace BoardKings.Game.Communication.Server {
  public enum ServerActionType : byte {
    None                       = 0,

    /// <summary>
    /// Action codes start at 100, so 1 to 99 carry no named member.
    /// </summary>
    Login                      = 100,
    ThrowDice                  = 101,
    Build                      = 102,
    GoToOtherBoard             = 103,
    RemoteThrowDice            = 104,
    PayJailFine                = 105,
    BuyGatcha                  = 106,
    Leaderboard                = 107,
    PurchaseShopItem           = 108,
    ChangeAppearance           = 109,
    PiggyBankMiniGameResult    = 110,
    CarrotKingMiniGame         = 111,
    CollectJailFine            = 112,
    GetGatchaState             = 113,
    GetMissingOpLogs           = 114,
    UpdateSettings             = 115,
    IapStartTransaction        = 116,
    IapCancelTransaction       = 117,
    IapValidate                = 118,
    InviteAllFriends           = 119,
    ClaimVideoReward           = 120,
    BuyLandingQuest            = 121,
    RegisterPushToken          = 122,
    ClaimFriendPrize           = 123,
    IgnoreFriendRequest        = 124,
    ApproveFriendRequest       = 125,
    InvitePlayer               = 126,
    SearchPlayer               = 127,
    ChooseJailAction           = 128,
    BuyLandmark                = 129,
    PlaceLandmark              = 130,
    RemoveLandmark             = 131,

    /// <summary>
    /// The blank lines between groups do not affect values, since every value is explicit.
    /// </summary>
    CollectBunniesResources    = 132,
    CollectLandmarkReward      = 133,
    SelectPerk                 = 134,

    RefreshPerkList            = 135,

    BuyPoliceRefreshOffer      = 136,

    CollectTournamentReward    = 137,
    GetTournamentPrizes        = 138,
    GetFullUpdate              = 139,
    SetAttributionData         = 140,
    StartQuickRecoveryQuest    = 141,
    ClaimTwitterReward         = 142,
    UnlockTheme                = 143,
    RefreshThemeSelection      = 144,
    ListFriendshipInvites      = 145,
    ListFriends                = 146,
    BlockPlayer                = 147,
    BuyQuestItems              = 148,
    LayoutTransition           = 149,
    MarkPlayerOffline          = 150,
    StartParty                 = 151,
    LayoutGameOperation        = 152,
    /// <summary>
    /// 153 is the highest code; a byte holds at most 255, so a new action must stay within that
    /// range and reuse no existing number.
    /// </summary>
    AutomationSetPlayerState   = 153,
  };
}
