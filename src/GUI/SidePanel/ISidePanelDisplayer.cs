/*
 * Side panel displayer that can play a pulse on its invite button.
 */
using strange.extensions.promise.api;
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.SidePanel {
  public interface ISidePanelDisplayer : IDisplayer {
    void PlayInviteButtonPulse();
  }
}
