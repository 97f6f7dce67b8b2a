/*
 * Overlay that can be shown and hidden and raises Clicked.
 */
using System;

namespace BoardKings.GUI.Overlay {
  public interface IOverlay {
    event Action Clicked;

    void Show();
    void Hide();
  }
}
