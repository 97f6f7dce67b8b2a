namespace BoardKings.GUI.ResourceChangeIndicator {
  /// <summary>
  /// Resource kinds for change indicators; None (0) shows no icon, the kinds start at 1.
  /// </summary>
  public enum ResourceType {
    None = 0,
    Keys = 1,
    Gems = 2,
    Energy = 3,
    Population = 4,
    Cops = 5,
    TournamentItem = 6,
    Theme = 7,
    Avatar = 8,
    Dice = 9,
    Blank = 10,
    LayoutItem = 11,
    Landmark = 12,
  }
}
