/*
 * Client events that can be reported; numbering starts at 100, so members run from 100 to 107.
 */
namespace BoardKings.Game {
  public enum ClientReportableEventType {
    LowFPS = 100,
    PreloginDataFailed,
    SocialLoginFailed,
    PushNotificationsFailed,
    FacebookLoginFailed,
    ServerLoginFailed,
    ThemeBundlesLoadingFailed,
    CompletedTournamentForPrizeCollectFetchFailed
  }
}
