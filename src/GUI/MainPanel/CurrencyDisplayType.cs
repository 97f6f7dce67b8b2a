/*
 * Keys for IMainPanelDisplayer.ShowHideCurrencyDisplay, one per currency display.
 */
namespace BoardKings.GUI.MainPanel {
  public enum CurrencyDisplayType {
    Cash,
    Carrots,
    TutorialBunnies,
    ProgressBar,
    Diamonds,
  }
}
