/*
 * States a tournament campaign view takes, Completed through Future.
 */
namespace BoardKings.GUI.Trial.Tournament {
  public enum TournamentCampaignViewType {
    Completed,
    PrizeCollect,
    Current,
    Future,
  }
}
