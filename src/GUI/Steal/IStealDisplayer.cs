/*
 * Steal screen contract. StartSelection takes a byte array and returns an IPromise<int>.
 * ShowResult takes the victims, byte selected and king indexes, and the gained resources. Two
 * flags switch question-mark jiggling and time-out.
 */
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using strange.extensions.promise.api;

namespace BoardKings.GUI.Steal {
  public interface IStealDisplayer : IDisplayer {
    IPromise<int> StartSelection(byte[] themeSelection);
    IPromise ShowResult(MinglePlayer[] victims, byte selectedIndex, byte kingIndex,
                        BKResource gainedResources);
    void Hide();

    bool ShouldJiggleQuestionMarks { get; set; }

    bool ShouldTimeOut { get; set; }
  }
}
