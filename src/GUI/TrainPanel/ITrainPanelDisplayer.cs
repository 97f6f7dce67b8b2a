/*
 * Train panel displayer whose auto-show state can be switched.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.TrainPanel {
  public interface ITrainPanelDisplayer: IDisplayer {
    void ChangeAutoShowState(bool autoShow);
  }
}
