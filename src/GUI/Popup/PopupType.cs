/*
 * Identifies each popup the popup system can show. Values are implicit, starting at 0 with
 * FacebookConnect.
 */
namespace BoardKings.GUI.Popup {
  public enum PopupType {
    FacebookConnect,
    CantConnectFacebook,
    FacebookConnectSuccess,
    BreakingChanges,
    OutOfRolls,
    OutOfCoinsStore,
    OutOfCoins,
    NoConnection,
    ConnectionTimeOut,
    OutOfGems,
    SomethingWrong,
    GatchaComingSoon,
    Welcome,
    Credits,

    /// <summary>
    /// The blank line above does not restart numbering: InviteABuddy is 14, right after Credits at
    /// 13, so inserting a member shifts every later value.
    /// </summary>
    InviteABuddy,
    PermissionNeeded,
    EnterName,
    Promotion,
    VideoCapReached,
    InvitedAllFriends,
    TwitterShare,
    RateUsSorry,
    RateUsStars,
    RateUsThanks,
    SearchInGameFriends,
    FriendshipInvitation,
    PlaceLandmark,
    RevertLandmark,
    BuyOverCap,
    CantPlaceLandmark,
    Exit,
    DeleteFriend,
    Confirm,
    LandmarkInvalid,
    LandmarksComingSoon,
    LandmarksCapUpdate,
    LandmarksUnlocked,
    LandmarksHelp,
    LevelUp,
    OneClickBuyRolls,
    ChargeHelp,
    AfterPurchaseParty,
    FullWallet,
    OutOfResources,
    OutOfResourcesSale,
    PlayerDispute,
    PlayerServerTimeout
  }
}
