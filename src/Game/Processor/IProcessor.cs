/*
 * Runs work through Process and reports whether processing is under way.
 */
namespace BoardKings.Game.Processor {
  public interface IProcessor {
    void Process();

    bool IsProcessing { get; }
  }
}
