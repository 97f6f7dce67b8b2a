/*
 * Tournament sub-views: the info view or full results.
 */
namespace BoardKings.GUI.Trial.Tournament {
  public enum TournamentSubViewType {
    Info,
    FullResults,
  }
}
