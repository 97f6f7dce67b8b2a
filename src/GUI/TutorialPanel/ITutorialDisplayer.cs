/*
 * Tutorial displayer that shows text with an anchor and a duration in seconds, returning a
 * promise.
 */
using BoardKings.Game.DisplayManager;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.GUI.TutorialPanel {
  public interface ITutorialDisplayer: IDisplayer {
    IPromise ShowMessage(string text, TextAnchor alignment, float showTimeSecs);
  }
}
