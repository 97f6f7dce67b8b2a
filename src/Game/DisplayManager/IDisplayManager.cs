/*
 * Registers IDisplayer instances by type and lends them out. BorrowDisplayer and ReturnDisplayer
 * take the same borrower, and UseDisplayer hands the displayer to an action.
 */
namespace BoardKings.Game.DisplayManager {
  public interface IDisplayManager {
    void RegisterDisplayer<T>(T displayer) where T : class, IDisplayer;

	T BorrowDisplayer<T>(IDisplayBorrower borrower) where T : class, IDisplayer;

	void ReturnDisplayer<T>(T displayer, IDisplayBorrower borrower) where T : class, IDisplayer;
  
  void UseDisplayer<T>(IDisplayBorrower borrower, System.Action<T> useAction) where T : class, IDisplayer;
  }
}
