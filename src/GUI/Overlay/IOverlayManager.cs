/*
 * Show returns a hide token through its out parameter; Hide takes that token back.
 */
using System;

namespace BoardKings.GUI.Overlay {
  public interface IOverlayManager {
    void Show(OverlayType wantedOverlayType, out string hideToken,
              Action onClick = null, bool showLoadingImage = true);
    void Hide(string overlayToken);
  }
}
